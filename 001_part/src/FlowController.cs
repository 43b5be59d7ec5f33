/*
 * Animates a flow-map material each frame. Two phase offsets advance with time at speed, wrap at
 * phaseLength, and are packed into _FlowMapOffset. Start caches the material and its _FlowColor
 * before Update uses them. With useSpecial, both offsets move together, alpha follows alphaCurve,
 * and the component disables itself when the phase wraps.
 */
using UnityEngine;

public class FlowController : MonoBehaviour
{
    private void Reset()
    {
        speed = 0.1f;
        phaseLength = 0.5f;
    }
    
    private void Start() 
    {
        material = renderer.material;
        color = material.GetColor("_FlowColor");
    }

    private void Update()
    {
        // Positive speed steps delta1 and derives delta2 from it; otherwise delta2 is stepped and
        // delta1 follows, mirroring the logic for negative speeds.
        if (speed > 0f)
        {
            delta1 += Time.deltaTime * speed;
            if (delta1 > phaseLength || delta1 < -phaseLength)
            {
                delta1 = 0f;
            }
            
            if (useSpecial)
            {
                // This is exactly zero only right after the wrap above, so one cycle plays and
                // then stops.
                if (delta1 == 0f)
                {
                    enabled = false;
                    return;
                }
                
                delta2 = delta1;
                color.a = alphaCurve.Evaluate(delta1);
                
            }
            else
            {
                // Keeps the second phase half a cycle ahead. For example, phaseLength 0.5 and
                // delta1 0.3 give 0.55, which wraps to 0.05.
                delta2 = delta1 + phaseLength * .5f;
                if (delta2 > phaseLength)
                {
                    delta2 = delta2 - phaseLength;
                }
            }
        }
        else
        {
            delta2 += Time.deltaTime * speed;
            if (delta2 > phaseLength || delta2 < -phaseLength)
            {
                delta2 = 0f;
            }
            
            if (useSpecial)
            {
                if (delta2 == 0f)
                {
                    enabled = false;
                    return;
                }
                
                delta1 = delta2;
                // The curve is sampled with the magnitude because delta2 runs negative here.
                color.a = alphaCurve.Evaluate(delta2 < 0f ? delta2 * -1f : delta2);
            }
            else
            {
                delta1 = delta2 - phaseLength * .5f;
                if (delta1 < -phaseLength)
                {
                    delta1 = delta1 + phaseLength;
                }
            }
        }
        
        flowMapOffset.x = delta1;
        flowMapOffset.y = delta2;
        
        if (flowMapOffset.x < 0f)
        {
            // z holds the absolute value of delta1.
            flowMapOffset.z = -flowMapOffset.x;
        }
        else
        {
            flowMapOffset.z = flowMapOffset.x;
        }
        
        material.SetVector("_FlowMapOffset", flowMapOffset);
        // Half the phase length equals the gap kept between the two phases.
        material.SetFloat("_PhaseLength", phaseLength * .5f);
        if (useSpecial)
            material.SetColor("_FlowColor", color);
    }
    
    private Vector4 flowMapOffset;
    private float speed;
    private float phaseLength;
    private float delta1;
    private float delta2;

    private Material material;
    
    private Color color;
    public bool useSpecial;
    public AnimationCurve alphaCurve;

    public FlowController()
    {
        speed = 0.1f;
        phaseLength = 0.5f;
        alphaCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
    }
}
