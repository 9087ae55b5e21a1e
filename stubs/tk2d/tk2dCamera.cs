// Stand-in for the 2D toolkit's camera: a fixed 640 x 960 layout seen whole on the screen.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public Vector2 forceResolution = new Vector2(640f, 960f);

	/// <summary>The visible area in layout units: the whole forced resolution, from the origin.</summary>
	public Rect ScreenExtents {
		get { return new Rect(0f, 0f, forceResolution.x, forceResolution.y); }
	}
}
