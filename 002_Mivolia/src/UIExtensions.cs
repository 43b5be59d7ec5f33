/*
 * Extension methods that change one channel of a Color or one axis of sizeDelta and then write the
 * whole value back. color and sizeDelta are struct properties, so they can't be changed in place.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alpha and size helpers for UI graphics and rect transforms.
/// </summary>
public static class UIExtensions
{
    public static void SetAlpha(this Text text, float alpha)
    {
        Color color = text.color;
        color.a = alpha;
        text.color = color;
    }

    public static float GetAlpha(this Image image)
    {
        return image.color.a;
    }

    public static void SetAlpha(this Image image, float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    /// <summary>
    /// Width and height here are sizeDelta. This equals the rect's real size only when its anchors
    /// meet; with stretched anchors it is the size beyond the anchor span.
    /// </summary>
    public static float GetWidth(this RectTransform rectTransform)
    {
        return rectTransform.sizeDelta.x;
    }

    public static float GetHeight(this RectTransform rectTransform)
    {
        return rectTransform.sizeDelta.y;
    }

    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
    }
}
