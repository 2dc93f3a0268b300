/*
 * Declares a flip-direction enum, a parameterless callback delegate and tweenable property names.
 */
using UnityEngine;

public enum FlipMode{ RightToLeft, LeftToRight };

public delegate void Invokable();

public enum LeanProp{
	position, localPosition, x, y, z, localX, localY, localZ, scale, color
}
