/*
 * Enums listing colour adjustment kinds and blend modes for VPaint.
 */
namespace Mivolia.VPaint
{
	public enum VPaintActionType
	{
		HueShift,
		Saturation,
		Brightness,
		OpacityAdjustment,
		Contrast,
		TintColor
	}	

	public enum VPaintBlendMode
	{
		Opaque,
		Additive,
		Multiply,
		Overlay
	}
}
