/*
 * Shows a dialogue box that types its text one character at a time. Message and Speak activate the
 * object, run DoDisplay and deactivate it again. DoDisplay sizes the box for the full text, scales
 * it open and reveals characters by raising maxChars, playing a voice clip per visible character.
 * A first click sets the shared clicked flag and skips the remaining delays. A second click closes
 * the box.
 */
using UnityEngine;
using System.Collections;

public class CharacterLines : MonoBehaviour {
	public tk2dSlicedSprite bgSprite;
	public tk2dTextMesh textMesh;
	public tk2dTextMesh arrowTextMesh;
	private tk2dUIItem uiItem;
	/// <summary>
	/// Set by OnClick and cleared by DoDisplay, so a click counts only for the current wait.
	/// </summary>
	private bool clicked;
	private Vector3 defaultPosition;

	void Awake () {
		defaultPosition = transform.position;
		clicked = false;
		uiItem = GetComponent<tk2dUIItem> ();
		uiItem.OnClick += OnClick;
	}

	void OnDestroy () {
		uiItem.OnClick -= OnClick;
	}

	public IEnumerator Message (string message) {
		gameObject.SetActive (true);
		// The overload with an offset deactivates the object itself once the display ends.
		yield return StartCoroutine (Message (message, 0f));
	}

	public IEnumerator Message (string message, float offsetY) {
		gameObject.SetActive (true);
		yield return StartCoroutine (DoDisplay (message, 0, 0, offsetY));
		gameObject.SetActive (false);
	}

	public IEnumerator Speak (string name, string lines) {
		bool isJa = Utils.IsLanguageJa ();
		// For name "A" outside Japanese, the prefix is "A: " (length 3) with no suffix. In
		// Japanese it is "A「" (length 2) with "」" (length 1). The prefix shows at once, and the
		// suffix appears only with the final commit.
		string prefix = name + (isJa ? "「" : ": ");
		string suffix = isJa ? "」" : string.Empty;
		string text = prefix + lines + suffix;
		gameObject.SetActive (true);
		yield return StartCoroutine (DoDisplay (text, prefix.Length, suffix.Length, 0f));
		gameObject.SetActive (false);
	}

	IEnumerator DoDisplay (string text, int prefixLength, int suffixLength, float offsetY) {
		clicked = false;
		// 文字数
		UpdateText (text);
		// ボックスのサイズを修正
		FixDimensions ();

		// クリア
		UpdateText (string.Empty);
		// 初期位置にセット
		transform.localScale = new Vector3 (1f, 0f, 1f);
		arrowTextMesh.gameObject.SetActive (false);
		transform.position = new Vector3 (defaultPosition.x, defaultPosition.y + offsetY, defaultPosition.z);

		yield return StartCoroutine (ToggleVisibility (true));

		// The name prefix is visible as soon as the scale-in finishes, before any typing delay.
		textMesh.maxChars = prefixLength;
		UpdateText (text);

		float interval = Utils.IsLanguageJa () ? 0.075f : 0.04f;
		for (int i = prefixLength; i < (text.Length - suffixLength); i++) {
			var c = text [i].ToString ();
			// After a click, every remaining character commits in the same frame without waiting
			// or sound.
			if (!clicked) {
				yield return new WaitForSeconds (interval);
				// Both the ASCII space and the full-width space stay silent.
				if (!" ".Equals (c) && !"　".Equals (c)) {
					StartCoroutine (AudioManager.PlayClip ("voice", false));
				}
			}
			textMesh.maxChars = i + 1;
			textMesh.Commit ();
		}

		textMesh.maxChars = text.Length;
		textMesh.Commit ();
		// Clearing here means the click that skipped the typing does not also close the box, so a
		// fresh click is needed.
		clicked = false;
		arrowTextMesh.gameObject.SetActive (true);

		while (!clicked) {
			yield return null;
		}

		yield return StartCoroutine (ToggleVisibility (false));
	}

	void UpdateText (string text) {
		textMesh.text = text;
		textMesh.Commit ();
	}
	
	void FixDimensions () {
		Vector2 size = textMesh.GetMeshDimensionsForString (textMesh.FormattedText);
		float height = Mathf.Abs (size.y);
		float padding = 4;

		float minHeight = 200;
		// If the text height is 180, realHeight is max(200, 234) = 234 and diff is 17. The text
		// then sits at y 108 and the arrow at -87, each moved outward by half the extra height.
		float realHeight = Mathf.Max (minHeight, height + padding + 50);
		Debug.Log (realHeight);
		bgSprite.dimensions = new Vector2 (bgSprite.dimensions.x, realHeight);
		float diff = (realHeight - minHeight) / 2;
		Debug.Log (diff);
		SetLocalPositionY (textMesh, 45 + 45 + 1 + diff);
		SetLocalPositionY (arrowTextMesh, -70 - diff);
	}

	void SetLocalPositionY (Component obj, float y) {
		var p = obj.transform.localPosition;
		p.y = y;
		obj.transform.localPosition = p;
	}

	void OnClick () {
		clicked = true;
	}

	IEnumerator ToggleVisibility (bool toShow) {
		// Forcing the start scale means the tween always runs the full range from 0 to 1 or from 1
		// to 0.
		transform.localScale = new Vector3 (1f, toShow ? 0 : 1, 1f);
		yield return StartCoroutine (iTweenCoroutinizer.Run (iTween.Hash (
			"time", 0.25f,
			"y", toShow ? 1 : 0,
			"islocal", true,
			"easetype", toShow ? iTween.EaseType.easeOutQuad : iTween.EaseType.easeInQuad
		), (options) => {
			iTween.ScaleTo (gameObject, options);
		}));
		// Snaps to the exact final scale once the tween has ended.
		transform.localScale = new Vector3 (1f, toShow ? 1 : 0, 1f);
	}
}
