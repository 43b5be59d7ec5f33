/*
 * On click, code 1 loads level nextLevel by index, 4 loads the level named waxtablet, and 2 and 3
 * swap the credit and main panels; other codes do nothing.
 */
using UnityEngine;

public class mainMenu : MonoBehaviour {

	public GameObject mainOnly;
	public GameObject creditOnly;

	public int whichButton = 1;
	public int nextLevel = 1;
	public string waxtablet = "";

	void OnClick(){
		switch(whichButton){
			case 1:
				Application.LoadLevel(nextLevel);
				break;
			case 2:
				creditOnly.SetActive(true);
				mainOnly.SetActive(false);
				break;
			case 3:
				mainOnly.SetActive(true);
				creditOnly.SetActive(false);
				break;
			case 4:
				Application.LoadLevel(waxtablet);
				break;
		}
		
	}

}
