// Stand-in for the engine's immediate-mode GUI: a plain replacement so the game's scripts run
// outside the engine. Nothing is drawn; what a frame drew is kept in GUI.drawn for the host, and
// text controls take Input.inputString while they hold the keyboard focus.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct GUIDrawing
    {
        public Texture texture;
        public string text;
        public Rect rect;
        public Color color;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    [Serializable]
    public class GUIStyle
    {
        public int fontSize = 16;

        /// <summary>A line per 8 pixels of width of text, or per '\n', fontSize high.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            int perLine = Math.Max(1, (int)(width / 8f));
            int lines = 0;
            foreach (string line in (content.text ?? "").Split('\n'))
            {
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            }
            return lines * fontSize;
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        /// <summary>What the last frame drew, in order.</summary>
        public static readonly List<GUIDrawing> drawn = new List<GUIDrawing>();
        private static readonly Stack<Vector2> offsets = new Stack<Vector2>();
        private static string nextControlName;
        private static string focusName;
        private static int controlCount;
        internal static readonly Dictionary<string, int> names = new Dictionary<string, int>();

        internal static void BeginFrame()
        {
            drawn.Clear();
            offsets.Clear();
            names.Clear();
            controlCount = 0;
            nextControlName = null;
            color = Color.white;
            backgroundColor = Color.white;
            Event.current = Event.FromInput();
        }

        internal static void Reset()
        {
            BeginFrame();
            focusName = null;
            GUIUtility.keyboardControl = 0;
            GUIUtility.states.Clear();
        }

        private static Rect Place(Rect position)
        {
            Vector2 offset = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
            return new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            drawn.Add(new GUIDrawing { texture = image, rect = Place(position), color = color });
        }

        public static void Label(Rect position, string text)
        {
            Label(position, text, null);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            // The style is ignored and nothing is rendered; Unity draws the text in the given
            // style, while here the label is only added to drawn with the current GUI.color.
            drawn.Add(new GUIDrawing { text = text, rect = Place(position), color = color });
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            // The style argument is ignored here for both text controls, while Unity uses it to
            // lay out and draw the field.
            return TextControl(position, text, false);
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            return TextControl(position, text, true);
        }

        // A control takes the focus when named by FocusControl or pressed with the mouse; while it
        // has it, the frame's typed text goes in (backspace deletes, a new line only in an area).
        private static string TextControl(Rect position, string text, bool multiline)
        {
            int id = ++controlCount;
            Rect placed = Place(position);
            if (nextControlName != null)
            {
                names[nextControlName] = id;
                if (nextControlName == focusName)
                {
                    GUIUtility.keyboardControl = id;
                }
                nextControlName = null;
            }
            Vector3 mouse = Input.mousePosition;
            if (Input.GetMouseButtonDown(0) && placed.Contains(new Vector2(mouse.x, Screen.height - mouse.y)))
            {
                GUIUtility.keyboardControl = id;
                focusName = null;
            }
            text = text ?? "";
            if (GUIUtility.keyboardControl == id)
            {
                foreach (char c in Input.inputString)
                {
                    if (c == '\b')
                    {
                        text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                    }
                    else if (c == '\n' || c == '\r')
                    {
                        text = multiline ? text + "\n" : text;
                    }
                    else
                    {
                        text += c;
                    }
                }
                TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
                // The cursor and selection are forced to the end of the text on every focused
                // frame, while Unity's TextEditor keeps them where the user left them.
                editor.pos = editor.selectPos = text.Length;
            }
            drawn.Add(new GUIDrawing { text = text, rect = placed, color = color });
            return text;
        }

        public static void SetNextControlName(string name)
        {
            nextControlName = name;
        }

        public static void FocusControl(string name)
        {
            focusName = name;
            int id;
            if (names.TryGetValue(name, out id))
            {
                GUIUtility.keyboardControl = id;
            }
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Rect placed = Place(position);
            offsets.Push(new Vector2(placed.x - scrollPosition.x, placed.y - scrollPosition.y));
            // The scroll position always comes back unchanged and the content is not clipped,
            // while in Unity the scrollbars and the mouse wheel move it.
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            offsets.Pop();
        }
    }

    public static class GUIUtility
    {
        public static int keyboardControl;
        internal static readonly Dictionary<KeyValuePair<Type, int>, object> states = new Dictionary<KeyValuePair<Type, int>, object>();

        public static object GetStateObject(Type type, int controlID)
        {
            KeyValuePair<Type, int> key = new KeyValuePair<Type, int>(type, controlID);
            object state;
            if (!states.TryGetValue(key, out state))
            {
                state = Activator.CreateInstance(type);
                TextEditor editor = state as TextEditor;
                if (editor != null)
                {
                    editor.controlID = controlID;
                }
                states[key] = state;
            }
            return state;
        }
    }

    public class TextEditor
    {
        public int controlID;
        public int pos;
        public int selectPos;
    }

    public enum EventType
    {
        KeyDown,
        Repaint
    }

    public class Event
    {
        public EventType type = EventType.Repaint;
        public KeyCode keyCode;

        public static Event current { get; internal set; }

        // A key that went down this frame, or a repaint.
        internal static Event FromInput()
        {
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>())
            {
                if (key != KeyCode.None && key < KeyCode.Mouse0 && Input.GetKeyDown(key))
                {
                    return new Event { type = EventType.KeyDown, keyCode = key };
                }
            }
            return new Event();
        }

        public static Event KeyboardEvent(string key)
        {
            KeyCode code;
            // Only a bare KeyCode name or number parses, ignoring case, and anything else gives
            // KeyCode.None; Unity also reads modifier prefixes and other key names.
            Enum.TryParse(key, true, out code);
            return new Event { type = EventType.KeyDown, keyCode = code };
        }

        public override bool Equals(object other)
        {
            Event e = other as Event;
            return e != null && e.type == type && (type != EventType.KeyDown || e.keyCode == keyCode);
        }

        public override int GetHashCode()
        {
            return (int)type * 1000 + (int)keyCode;
        }
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Gizmo calls draw nothing here, while Unity draws them in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
