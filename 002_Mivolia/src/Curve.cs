/// <summary>
/// Tween curve identifiers.
/// </summary>

public enum Curve
{
	/// <summary>
	/// Identifies the shape used to ease a tween.
	/// </summary>
	Linear,
	Exponential,
	EaseInEaseOut,
	Bell
}
