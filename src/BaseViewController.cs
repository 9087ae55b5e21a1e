/*
 * Presents and dismisses full-screen views by sliding them vertically with iTween, and keeps one
 * static record of which controller is on screen. PresentView slides the target up from
 * hiddenPosition to the origin and then deactivates the caller. The target's cancel button calls
 * DismissView, which shows the remembered presenting controller again and slides itself back down.
 * Subclasses hook WillPresent, DidPresent, WillDismiss and DidDismiss. The DidShow and DidHide
 * events fire once per transition and are then cleared, so listeners must subscribe again for each
 * one.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseViewController : MonoBehaviour {

    /// <summary>
    /// Shared by every controller: the main controller's Awake sets it, and both transitions set it
    /// as soon as they start, before the animation ends.
    /// </summary>
    protected static BaseViewController presentedViewController;

    /// <summary>
    /// Off-screen start and end point of the slide; only y is tweened, so z stays at -30 during the
    /// animation.
    /// </summary>
    static Vector3 hiddenPosition = new Vector3(0, -930, -30);
    static float animationTime = 0.5f;

    public tk2dUIItem cancelButton;

    BaseViewController presentingViewController;

    public event System.Action DidShow;
    public event System.Action DidHide;

    bool IsMainViewController() {
        return GetType() == typeof(MainViewController);
    }
    public static BaseViewController PresentedViewController() {
        return presentedViewController;
    }
    protected virtual void Awake() {
        if(IsMainViewController()) {
            gameObject.SetActive(true);
            gameObject.transform.position = Vector3.zero;
            presentedViewController = this;
        } else  {
            cancelButton.OnClick += OnCancelClick;
            if(Debug.isDebugBuild && !Utils.HasChild(gameObject, cancelButton.gameObject)) {
                Debug.LogError("Cancel Button is Not Child!: " + GetType());
            }
            gameObject.SetActive(false);
        }
    }
    void OnCancelClick() {
        DismissView();
    }
    public void PresentView(BaseViewController viewController) {
        StartCoroutine(DoPresentView(viewController));
    }
    IEnumerator DoPresentView(BaseViewController viewController) {
        WillDismiss();
        
        viewController.WillPresent();
        viewController.transform.position = hiddenPosition;
        viewController.gameObject.SetActive(true);
        
        viewController.presentingViewController = this;
        presentedViewController = viewController;

        yield return StartCoroutine(
            iTweenCoroutinizer.Run(
                iTween.Hash(
                    "y", 0,
                    "time", animationTime,
                    "easetype", iTween.EaseType.easeOutBack
                ),
                delegate(Hashtable options) {
                    iTween.MoveTo(viewController.gameObject, options);
                }
            )
        );
        
        // Snaps to the exact origin, which also resets z from -30 to 0 because the tween moved y
        // only.
        viewController.transform.position = Vector3.zero;

        viewController.DidPresent();
        DidDismiss();
        
        gameObject.SetActive(false);
    }
    protected virtual void WillPresent() {

    }
	protected virtual void DidPresent() {
        // Handlers run once and are then dropped, so a subscription covers only the next
        // presentation.
        if(DidShow != null) {
            DidShow();
            DidShow = null;
        }
	}
    protected void DismissView() {
        StartCoroutine(DoDismissView());
    }
    /// <summary>
    /// Needs a presenting controller recorded by an earlier PresentView. That controller is put
    /// back at the origin and activated before the slide, so it is already showing while this view
    /// slides away.
    /// </summary>
    IEnumerator DoDismissView() {
        WillDismiss();

        BaseViewController vcToPresent = presentingViewController;
        vcToPresent.WillPresent();
        vcToPresent.transform.position = Vector3.zero;
        vcToPresent.gameObject.SetActive(true);

        presentedViewController = vcToPresent;

        gameObject.transform.position = new Vector3(0, 0, hiddenPosition.z);

        yield return StartCoroutine(
            iTweenCoroutinizer.Run(
                iTween.Hash(
                    "y", hiddenPosition.y,
                    "time", animationTime,
                    "easetype", iTween.EaseType.easeInBack
                ),
                delegate(Hashtable options) {
                    iTween.MoveTo(gameObject, options);
                })
        );
        
        vcToPresent.DidPresent();
        gameObject.transform.position = hiddenPosition;
        presentingViewController = this;

        DidDismiss();
        
        gameObject.SetActive(false);
    }
    protected virtual void WillDismiss() {
        
    }
	protected virtual void DidDismiss() {
        if(DidHide != null) {
            DidHide();
            DidHide = null;
        }
	}
    public void ShowAlertView(BaseAlertViewController alertViewController) {
        alertViewController.gameObject.SetActive(true);
        alertViewController.Show(this);
    }
}
