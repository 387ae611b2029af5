/*
 * Defines integer-backed enums for mouse button state, validation severity, vertical text
 * alignment, word prioritization, color tween channels and color tint blending; the file holds
 * only these values, with no logic.
 */
using UnityEngine;

namespace Telnotra
{
	public enum MouseState
	{
		None = 0,
		LeftButtonDown = 1,
		LeftButtonHeld = 2,
		RightButtonDown = 3,
		RightButtonHeld = 4
	}

	public enum ValidationStatus
	{
		None = 0,
		Okay = 1,
		Info = 2,
		Warning = 3,
		Error = 4
	}

	public enum VerticalTextAligment
	{
		Top = 0,
		Middle = 1,
		Bottom = 2
	}

	public enum WordPrioritization
	{
		Default = 0,
		LongestNGram = 1
	}
}

namespace Telnotra.ColorTween
{
	public enum Mode
	{
		All = 0,
		RGB = 1,
		Alpha = 2
	}
}

namespace Telnotra.UI
{
	public enum ColorTintMode
	{
		Multiplicative = 0,
		Constant = 1,
		Additive = 2
	}
}
