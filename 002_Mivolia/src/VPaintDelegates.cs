using UnityEngine;

/// <summary>
/// Paint object positional modifier delegate.
/// </summary>
/// <param name="color">The color to modify</param>
/// <param name="distance">The distance from the point of contact.</param>
public delegate Color VPaintObjectPositionalModifier(Color color, float distance);
