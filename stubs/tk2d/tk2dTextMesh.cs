// Stand-in for the 2D toolkit's text mesh: keeps the text and its look; the visible text is the
// text cut to maxChars, measured with a fixed placeholder font.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	/// <summary>Placeholder font: every character is this wide and every line this high, at scale 1.</summary>
	public const float CharWidth = 16f, LineHeight = 32f;

	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = new Vector3(1f, 1f, 1f);
	public int maxChars = 65535;

	/// <summary>The text as shown: at most maxChars characters.</summary>
	public string FormattedText {
		get {
			string s = text ?? "";
			int max = Mathf.Max(0, maxChars);
			return s.Length > max ? s.Substring(0, max) : s;
		}
	}

	/// <summary>Nothing to rebuild: the stand-in has no mesh.</summary>
	public void Commit() {
	}

	/// <summary>Width from the longest line, height from the line count, both times the scale.</summary>
	public Vector2 GetMeshDimensionsForString(string str) {
		string[] lines = (str ?? "").Split('\n');
		int longest = 0;
		foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
		return new Vector2(longest * CharWidth * scale.x, lines.Length * LineHeight * scale.y);
	}
}
