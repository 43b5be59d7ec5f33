namespace Mivolia.VPaint
{
	/// <summary>
	/// A layer of vpaint colours.
	/// </summary>
	public class VPaintLayer
	{
	}
}
