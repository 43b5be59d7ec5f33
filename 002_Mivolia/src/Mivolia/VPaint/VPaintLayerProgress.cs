/*
 * Progress value and message paired with a VPaintLayer result.
 */
namespace Mivolia.VPaint
{
	public struct VPaintLayerProgress
	{
		public float progress;
		public string message;
		public VPaintLayer result;
	}
}
