/*
 * Holds an inspector-set array of other BratNodeV2 objects this node connects to.
 */
using UnityEngine;

public class BratNodeV2 : MonoBehaviour
{
	public BratNodeV2[] connectingNodes;
}
