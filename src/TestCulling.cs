/*
 * Hides child renderers at start, shows them when a collider enters this trigger, and hides them
 * when one exits, logging each collider.
 */
using UnityEngine;

public class TestCulling : MonoBehaviour
{
	
	void Awake()
	{
		ToggleRenderer(false);
	}
	
	void OnTriggerEnter(Collider other)
	{
		Debug.LogWarning(other);
		ToggleRenderer(true);
	}

	void OnTriggerExit(Collider other)
	{
		Debug.LogWarning(other);
		ToggleRenderer(false);
	}

	private void ToggleRenderer(bool enabled)
	{
		var renderers = GetComponentsInChildren<Renderer>();
		foreach(var r in renderers)
			r.enabled = enabled;
	}
}
