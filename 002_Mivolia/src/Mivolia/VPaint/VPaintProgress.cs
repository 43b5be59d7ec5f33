/*
 * Holds a progress value together with a status message.
 */
namespace Mivolia.VPaint
{
	public struct VPaintProgress
	{
		public float progress;
		public string message;
	}
}
