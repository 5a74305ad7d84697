using UnityEngine;

namespace GestureRecognizer
{
	/// <summary>
	/// The type of the boundary which limits the tracking area.
	/// <para/>• None - No limit at all. Defaults.
	/// <para/>• RectBoundsIgnore - Resets the gesture if something is outside of the tracking area.
	/// <para/>• RectBoundsClamp - Clamps the tracking to inside of the tracking area.
	/// </summary>
	public enum GestureLimitType
	{
		/// <summary>
		/// None is the first member, so an unset GestureLimitType field defaults to it.
		/// </summary>
		None,
		RectBoundsIgnore,
		RectBoundsClamp
	}
}
