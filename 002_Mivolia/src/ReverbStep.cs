/*
 * Copies a set of reverb settings from the inspector onto the target AudioReverbFilter when the
 * step starts. The step reports done on its first update, so nothing changes after that until
 * another step touches the filter. The preset is assigned first, and every individual value is
 * written after it.
 */
using UnityEngine;

public class ReverbStep : Step 
{
	public AudioReverbFilter reverb;
	public AudioReverbPreset reverbPreset;
	public float dryLevel;
	public float room;
	public float roomHF;
	public float roomLF;
	public float decayTime;
	public float decayHFRatio;
	public float reflectionsLevel;
	public float reflectionsDelay;
	public float reverbLevel;
	public float reverbDelay;
	public float hfReference;
	public float lfReference;
	public float diffusion;
	public float density;
	
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}
	
	// Steps
	public override void StartStep()
	{
		this.reverb.reverbPreset = this.reverbPreset;
		this.reverb.dryLevel = this.dryLevel;
		this.reverb.room = this.room;
		this.reverb.roomHF = this.roomHF;
		this.reverb.roomLF = this.roomLF;
		this.reverb.decayTime = this.decayTime;
		this.reverb.decayHFRatio = this.decayHFRatio;
		this.reverb.reflectionsLevel = this.reflectionsLevel;
		this.reverb.reflectionsDelay = this.reflectionsDelay;
		this.reverb.reverbLevel = this.reverbLevel;
		this.reverb.reverbDelay = this.reverbDelay;
		this.reverb.hfReference = this.hfReference;
		// Maps the step's lfReference field onto the filter's lFReference property.
		this.reverb.lFReference = this.lfReference;
		this.reverb.diffusion = this.diffusion;
		this.reverb.density = this.density; 
	}
	
	/// <summary>
	/// Nothing is animated here, so the step finishes on the first update call.
	/// </summary>
	public override bool UpdateStep()
	{
		return true;
	}

	public override void FinishStep()
	{
	}
}
