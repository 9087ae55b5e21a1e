/*
 * General message alert with a title, a message and an OK button. Setting title shrinks long
 * titles to fit, and setting message resizes the panel and moves its parts around the text. The OK
 * action runs after the alert closes, and didDismiss is called once the hide finishes.
 */
using UnityEngine;
using System;

public class MessageAlertViewController : BaseAlertViewController {
	public tk2dSlicedSprite bgSprite;
	public Transform headerView;
	public tk2dTextMesh titleTextMesh;
	public tk2dTextMesh messageTextMesh;
	public tk2dSlicedSprite messageBgSprite;
	public tk2dUIItem okButton;
	
	public Action onOkButtonClick;
	public Action didDismiss;

	protected override void Awake() {
		base.Awake();
		okButton.OnClick += _OnOkButtonClick;
		DidDismiss += _DidDismiss;
	}

	private void OnDestroy() {
		okButton.OnClick -= _OnOkButtonClick;
		DidDismiss -= _DidDismiss;
	}

	protected override void OnCancelClick() {
		// Clearing the OK action means closing through cancel never runs it.
		onOkButtonClick = null;
		base.OnCancelClick();
	}

	private void _OnOkButtonClick() {
		// The action is copied and cleared before dismissing, so a second tap during the hide
		// finds nothing and the action runs at most once.
		Action saved = this.onOkButtonClick;
		onOkButtonClick = null;
		StartCoroutine(WaitToDismiss(delegate() {
			if (saved != null) {
				saved();
			}
		}));
	}

	private void _DidDismiss() {
		if (didDismiss != null) {
			didDismiss();
		}
		// Cleared after use, so one caller's handler doesn't carry over to the next message.
		didDismiss = null;
	}

	public string title {
		set {
			titleTextMesh.text = value;
			// Titles over 12 characters shrink in width only, e.g. 20 characters gives 1.54 - 0.9
			// = 0.64, with 0.1 as the floor from about 32 characters on.
			float scale = value.Length > 12 ? Mathf.Max(value.Length * -0.045f + 1.54f, 0.1f) : 1f;
			titleTextMesh.scale = new Vector3(scale, 1, 1);
			titleTextMesh.Commit();
		}
	}

	public string message {
		set {
			messageTextMesh.text = value;
			messageTextMesh.Commit();
			Vector2 size = messageTextMesh.GetMeshDimensionsForString(messageTextMesh.FormattedText);
			float height = Mathf.Abs(size.y);
			float messagePadding = 4;
			float initialMessageBgHeight = 130;
			// The message background is at least 130 high; e.g. text 200 high gives 208, so delta
			// is 39, the panel becomes 458 high, the header moves to 39, the text to 609 and OK to
			// 331.
			float messageBgHeight = Mathf.Max(initialMessageBgHeight, height + (messagePadding * 2));
			messageBgSprite.dimensions = new Vector2(messageBgSprite.dimensions.x, messageBgHeight);
			float delta = (messageBgHeight - initialMessageBgHeight) / 2f;
			bgSprite.dimensions = new Vector2(bgSprite.dimensions.x, 380f + delta * 2f);
			SetLocalPositionY(headerView, delta);
			SetLocalPositionY(messageTextMesh, 570f + delta);
			SetLocalPositionY(okButton, 370f - delta);
		}
	}

	private void SetLocalPositionY(Component obj, float y) {
		Vector3 position = obj.transform.localPosition;
		position.y = y;
		obj.transform.localPosition = position;
	}
}
