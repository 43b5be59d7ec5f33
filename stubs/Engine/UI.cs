// Stand-in for the engine's UI kit (UnityEngine.UI) and RectTransform: a plain replacement so the
// game's scripts run outside the engine. Nothing is drawn; graphics keep their colour and size.
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        /// <summary>The rectangle's width and height.</summary>
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";

        /// <summary>The unwrapped text's width: 10 per character of its longest line.</summary>
        public float preferredWidth
        {
            get { return text.Split('\n').Max(line => line.Length) * 10f; }
        }

        /// <summary>The text's height: 20 per line.</summary>
        public float preferredHeight
        {
            get { return text.Split('\n').Length * 20f; }
        }
    }

    public class Image : Graphic
    {
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
