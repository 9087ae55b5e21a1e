/*
 * Copies the inspector-set textColor onto this renderer's material at Awake.
 */
using UnityEngine;
public class Color3DTextFont : MonoBehaviour {
	public Color textColor;
	
	void Awake () {
		renderer.material.color = textColor;
	}
}
