using UnityEngine;

namespace Mivolia.VPaint
{
	/// <summary>
	/// Object that vpaint colours.
	/// </summary>
	public class VPaintObject : MonoBehaviour
	{
	}
}
