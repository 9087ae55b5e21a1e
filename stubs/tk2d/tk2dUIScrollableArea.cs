// Stand-in for the 2D toolkit's scrollable area and mask: they keep the content length and the
// scroll position; nothing is drawn or clipped.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;

	/// <summary>Scroll position, 0 at the top to 1 at the end.</summary>
	public float Value;

	public void SetScrollPercentWithoutEvent(float percent) {
		Value = System.Math.Max(0f, System.Math.Min(1f, percent));
	}
}

public class tk2dUIMask : MonoBehaviour
{
}
