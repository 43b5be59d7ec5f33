/*
 * Records which board spot a chip occupies and whether it's placed.
 */
using UnityEngine;

public class playerPosition : MonoBehaviour 
{
	public GameObject boardSpot;
	public bool isPlaced = false;

}
