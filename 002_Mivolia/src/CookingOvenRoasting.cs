/*
 * Cooks a placed ingredient by raising a shader blend over time, then turns it into a new named
 * ingredient that can be taken again.
 */
using UnityEngine;

public class CookingOvenRoasting : MonoBehaviour
{
    public bool shldCook;
    float blend;
    public GameObject replacement;
    public string resultantName;
    public string resultantLabelName;
    CookingIngredient ingredient;
    public float cookRate = .15f;
    public ParticleSystem effect;
    public ParticleSystem startEffect;
    public Renderer cookRenderer;
    // Use this for initialization
    void Start()
    {
        ingredient = this.GetComponent<CookingIngredient>();
        if (cookRenderer == null)
            cookRenderer= this.renderer;
    }

    // Update is called once per frame
    void Update()
    {
        if (shldCook)
        {
            // At the default cookRate of 0.15 per second, blend reaches 1 after about 6.7 s.
            blend += cookRate * Time.deltaTime;
            cookRenderer.material.SetFloat("_Blend", blend);
            if (blend >= 1)
            {
                shldCook = false;
                ingredient.name = resultantName;
                if (resultantLabelName == string.Empty)
                    resultantLabelName = resultantName;
                ingredient.labelName = resultantLabelName;
                if (startEffect)
                    startEffect.gameObject.SetActive(false);
                if(effect)
                effect.Play();
                // Retagging, Init and resetMarkers let the cooked item be taken again and claim a
                // free marker under its new name, and Init makes its current spot its home.
                // Disabling the component ends cooking for good.
                this.gameObject.tag = "cookitem";
                ingredient.Init();
                ingredient.resetMarkers();
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// Received through the marker's BroadcastMessage when the raw item lands on it.
    /// </summary>
    void startCooking()
    {
        UnityEngine.Debug.Log("Cooking Oven Roasting");

        if (startEffect)
            startEffect.Play();      
        shldCook = true;
    }
}
