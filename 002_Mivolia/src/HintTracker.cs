/*
 * Fades the tracker image toward the hint's alpha while the target is visible, and toward zero
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintTracker : Tracker
{
    public Image image;
    private float alpha = 0f;
    private float absoluteMaxAlpha;
    private float maxAlpha = 1f;
    public float fadeRate = 3f;

    public override float Alpha
    {
        get
        {
            return maxAlpha;
        }
        set
        {
            maxAlpha = value;
        }
    }

    protected override void Start()
    {
        base.Start();
        // The image's alpha from the editor is kept as the ceiling. With 0.8 there and a hint
        // alpha of 0.5, the image aims for 0.4.
        absoluteMaxAlpha = image.GetAlpha();
    }

    protected override void Update()
    {
        base.Update();
        float desiredAlpha = isVisible ? maxAlpha * absoluteMaxAlpha : 0f;
        // Moves at fadeRate per second, so with the default of 3 a full fade takes about a third
        // of a second.
        alpha = Mathf.MoveTowards(alpha, desiredAlpha, fadeRate * Time.deltaTime);
        image.SetAlpha(alpha);
    }
}
