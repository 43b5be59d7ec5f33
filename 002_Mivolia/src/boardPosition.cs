/*
 * Plain data holder: two integers, a used flag, a "V" string, four directional neighbours, an
 * adjacent array and one GameObject.
 */
using UnityEngine;

public class boardPosition : MonoBehaviour {
	public int array1;
	public int array2;
	public bool isUsed;
	public string Vacancy = "V";
	public GameObject north;
	public GameObject east;
	public GameObject south;
	public GameObject west;
	public GameObject[] adjacent;
	public GameObject nGUIQuestion;
}
