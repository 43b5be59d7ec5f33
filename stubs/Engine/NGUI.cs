// Stand-in for the NGUI user-interface kit: a plain replacement so the game's scripts run outside the
// engine. Widgets keep their text and alpha; the kit delivers a click as the message OnClick to the
// clicked object, which the host sends here.
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle
    {
        None,
        Uncolored,
        Colored
    }

    /// <summary>Every character is charWidth wide; each line is lineHeight high.</summary>
    public float charWidth = 10f;
    public float lineHeight = 20f;

    /// <summary>With encoding, the colour codes [rrggbb] and [-] print nothing.</summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        if (encoding)
        {
            text = Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", "");
        }
        string[] lines = text.Split('\n');
        int longest = 0;
        foreach (string line in lines)
        {
            longest = Mathf.Max(longest, line.Length);
        }
        return new Vector2(longest * charWidth, lines.Length * lineHeight);
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont font;
    public bool supportEncoding = true;
    public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.Uncolored;
    public int lineWidth;

    /// <summary>
    /// The text as the label prints it: a line wider than lineWidth over the x scale breaks at its
    /// last space, so words stay whole.
    /// </summary>
    public string processedText
    {
        get
        {
            if (font == null || lineWidth <= 0)
            {
                return text;
            }
            StringBuilder printed = new StringBuilder();
            int lineStart = 0, lastSpace = -1;
            foreach (char c in text)
            {
                printed.Append(c);
                if (c == '\n')
                {
                    lineStart = printed.Length;
                    lastSpace = -1;
                }
                else if (c == ' ')
                {
                    lastSpace = printed.Length - 1;
                }
                else if (lastSpace >= 0 && font.CalculatePrintedSize(printed.ToString(lineStart, printed.Length - lineStart), supportEncoding, symbolStyle).x * cachedTransform.localScale.x > lineWidth)
                {
                    printed[lastSpace] = '\n';
                    lineStart = lastSpace + 1;
                    lastSpace = -1;
                }
            }
            return printed.ToString();
        }
    }
}

public class UISprite : UIWidget
{
}

public class UISlicedSprite : UISprite
{
}

public class UIButton : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
    public float sliderValue;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UICheckbox : MonoBehaviour
{
    public bool isChecked;
}

public class UIScrollBar : MonoBehaviour
{
    public float alpha = 1f;
    public float scrollValue;
    public float barSize = 1f;
}

public class UIDraggablePanel : MonoBehaviour
{
    public UIScrollBar verticalScrollBar;
    /// <summary>How far one unit of scroll moves the bar.</summary>
    public float scrollWheelFactor = 0.25f;

    public void Scroll(float delta)
    {
        if (verticalScrollBar != null)
        {
            verticalScrollBar.scrollValue = Mathf.Clamp01(verticalScrollBar.scrollValue - delta * scrollWheelFactor);
        }
    }
}
