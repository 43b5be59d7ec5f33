using UnityEngine;

/// <summary>
/// Component that only carries an effect reference set in the inspector.
/// </summary>
public class SurfaceParticleEffect : MonoBehaviour 
{
	public GameObject effect;
	
	// Use this for initialization
	private void Start () 
	{
		
	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}
}
