/*
 * Shows asset streaming progress on a slider; once streaming completes and the next level is
 * streamable, it reveals a key prompt, and the key press starts a three-second fade to black after
 * which that level loads.
 */
using UnityEngine;

public class loadNewLevel : MonoBehaviour
{
	void Start ()
	{
        // If this flag is set beforehand, the next level loads at once.
        if (isLoadingNextLevel) {
            Debug.Log("load next level");
            Application.LoadLevel(this.nextLevel);

        }
	    asm = GameObject.FindWithTag("assManager").GetComponent<AssetStreamerManager>();
		slider = this.gameObject.GetComponent<UISlider>();
		
        if(loadNextLevelLabel){
            loadNextLevelLabel.alpha = 0.0f;
            loadNextLevelLabel.text = "Press "+loadNextLevelKeyCode.ToString()+" to play!";
        }
	}
	
    public bool isLoadingNextLevel;

    public UILabel loadNextLevelLabel;
    public KeyCode loadNextLevelKeyCode = KeyCode.E;
    
    public AssetStreamerManager asm; 
    private UISlider slider;
    
    private float fadeTime = 3.0f;
    public Texture2D blank;
    
    public int nextLevel = 2;
    public float extraWaitTime = 5.0f;
    
    void Update ()
	{	
        // Progress below 1 means streaming is still under way.
        if (asm.Progress() < 1)
        {
            slider.sliderValue = asm.Progress();
            Debug.Log(asm.Progress());
        }
        else {

            if (Application.CanStreamedLevelBeLoaded(this.nextLevel))
            {
                if (loadNextLevelLabel)
                {
                    loadNextLevelLabel.alpha = 1.0f;
                }

                if (Input.GetKeyDown(loadNextLevelKeyCode))
                {
                    isLoadingNextLevel = true;
                }
            }
        }
		
		if(isLoadingNextLevel)
		{
			// fadeTime counts down from 3, and the level loads once it goes below zero.
			fadeTime -= Time.deltaTime;
			if(fadeTime < 0)
			{
				Application.LoadLevel(this.nextLevel);
			}
		}
    }
    
	void OnGUI () 
    {
        if(isLoadingNextLevel) {
            // Alpha is 1 - fadeTime/3, so at a fadeTime of 1.5 the overlay is half opaque.
            GUI.color = new Color(0.0f, 0.0f, 0.0f, 1.0f -(fadeTime / 3.0f));
            GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), blank);
        }
    }
}
