// Stand-in for the tween library's path component: a named list of points, found by name while
// its object is enabled.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	private static readonly List<iTweenPath> enabledPaths = new List<iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable() {
		enabledPaths.Add(this);
	}

	void OnDisable() {
		enabledPaths.Remove(this);
	}

	/// <summary>The points of the enabled path of that name (case ignored), or null with an error.</summary>
	public static Vector3[] GetPath(string requestedName) {
		foreach (iTweenPath path in enabledPaths) {
			if (string.Equals(path.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase)) return path.nodes.ToArray();
		}
		Debug.LogError("No iTweenPath named " + requestedName);
		return null;
	}
}
