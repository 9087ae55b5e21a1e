/*
 * Alert that plays either a named character's lines or a plain message once its slide-in ends,
 * then dismisses itself and runs the content's callback. Content must be set before Show, since
 * speaking starts once the alert is visible.
 */
using UnityEngine;
using System.Collections;
using System;

public class LinesAlertViewController : BaseAlertViewController {
	public class Content {
		public string name;
		public string lines;
		public string message;
		public Action callback;

		/// <summary>
		/// Leaving message null selects the named speech path in Speak.
		/// </summary>
		public Content(string name, string lines, Action callback) {
			this.name = name;
			this.lines = lines;
			this.message = null;
			this.callback = callback;
		}

		/// <summary>
		/// A non-null message selects the plain message path in Speak, whatever name and lines
		/// hold.
		/// </summary>
		public Content(string message, Action callback) {
			this.name = null;
			this.lines = null;
			this.message = message;
			this.callback = callback;
		}
	}

	public CharacterLines characterLines;
	public Content content;

	protected override void Awake() {
		base.Awake();
		characterLines.gameObject.SetActive(false);
	}

	/// <summary>
	/// Both showing and hiding pass through here, so speech starts only after a slide-in.
	/// </summary>
	protected override IEnumerator ToggleVisibility(bool toVisible) {
		yield return StartCoroutine(base.ToggleVisibility(toVisible));
		if (toVisible) {
			StartCoroutine(Speak());
		}
	}

	private IEnumerator Speak() {
		if (content == null) {
			Debug.LogError("No Content");
			yield break;
		}
		if (content.message == null) {
			yield return StartCoroutine(characterLines.Speak(content.name, content.lines));
		}
		else {
			yield return StartCoroutine(characterLines.Message(content.message));
		}
		// The alert closes itself, and the callback runs only after the alert is off.
		yield return StartCoroutine(WaitToDismiss(content.callback));
	}
}
