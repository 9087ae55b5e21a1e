/*
 * Base for modal alerts that slide in from below while a shared background dims behind them. Show
 * turns the alert and background on and animates in. Dismiss, or WaitToDismiss with a callback,
 * animates out, turns both off and then runs the callback. DidShow and DidDismiss are cleared
 * after they fire, so each handler added runs at most once, while WillDismiss is kept.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class BaseAlertViewController : MonoBehaviour {
	private static float animationTime = 0.5f;
	private static float backgroundAlpha = 0.7f;
	private static float hiddenPositionY = -930;

	public tk2dUIItem cancelButton; // Optional

	private BaseViewController _presentingViewController;
	public BaseViewController presentingViewController {
		get {
			return _presentingViewController;
		}
	}

	public event Action DidShow;
	public event Action WillDismiss;
	public event Action DidDismiss;

	private GameObject backgroundView {
		get {
			return MainUIManager.Instance().alertBackgroundView;
		}
	}
	
	protected virtual void Awake() {
		if (cancelButton != null) {
			cancelButton.OnClick += OnCancelClick;
		}
		// Alerts start hidden and only appear through Show.
		this.gameObject.SetActive(false);
	}
	
	private void OnDestroy() {
		if (cancelButton != null) {
			cancelButton.OnClick -= OnCancelClick;
		}
	}

	protected virtual void OnCancelClick() {
		Dismiss();
	}

	public void Show(BaseViewController vc) {
		this.gameObject.SetActive(true);
		backgroundView.SetActive(true);
		// The background begins fully transparent so the fade in ToggleVisibility starts from
		// nothing.
		OnUpdateBackgroundAlpha(0);
		
		_presentingViewController = vc;
		StartCoroutine(ToggleVisibility(true));
	}

	public void Dismiss() {
		StartCoroutine(WaitToDismiss(null));
	}

	/// <summary>
	/// Order matters here: the callback runs only after the alert and background are off, so it can
	/// open another alert, as the lack-of-gem flow does.
	/// </summary>
	public IEnumerator WaitToDismiss(Action callback) {
		if (WillDismiss != null) {
			WillDismiss();
		}
		yield return StartCoroutine(ToggleVisibility(false));
		_presentingViewController = null;
		backgroundView.SetActive(false);
		this.gameObject.SetActive(false);
		if (callback != null) {
			callback();
		}
	}
	
	protected virtual IEnumerator ToggleVisibility(bool toVisible) {
		// Snaps to the starting end of the slide, -930 when showing and 0 when hiding, then tweens
		// to the other end.
		transform.position = new Vector3(0, toVisible ? hiddenPositionY : 0, 0);
		iTween.MoveTo(gameObject, iTween.Hash(
			"y", toVisible ? 0 : hiddenPositionY,
			"time", animationTime,
			"easetype", toVisible ? iTween.EaseType.easeOutBack : iTween.EaseType.easeInBack
		));
		// The move tween is not awaited; both tweens last animationTime, so waiting for the fade
		// is enough before firing the events below.
		yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
			"from", toVisible ? 0 : backgroundAlpha,
			"to", toVisible ? backgroundAlpha : 0,
			"time", animationTime,
			"easetype", iTween.EaseType.easeOutCubic,
			"onupdatetarget", gameObject,
			"onupdate", "OnUpdateBackgroundAlpha"),
			delegate(Hashtable options) {
				iTween.ValueTo(gameObject, options);
			}
		));
		if (toVisible) {
			if (DidShow != null) {
				DidShow();
				DidShow = null;
			}
		}
		else {
			if (DidDismiss != null) {
				DidDismiss();
				DidDismiss = null;
			}
		}
	}
	
	/// <summary>
	/// iTween calls this by the name given in "onupdate", so renaming it breaks the fade.
	/// </summary>
	private void OnUpdateBackgroundAlpha(float value) {
		tk2dSlicedSprite sprite = backgroundView.GetComponent<tk2dSlicedSprite>();
		Color color = sprite.color;
		color.a = value;
		sprite.color = color;
	}
}
