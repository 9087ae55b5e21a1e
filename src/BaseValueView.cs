/*
 * Shows a number popup on a background sprite that fades out, then hides the popup and puts its
 * transform back. Subclasses start DisplayValue as a coroutine and may override Animate to add
 * motion before the shared fade. The stored position and scales let a new call stop a running
 * animation and start again from the starting transform.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseValueView : MonoBehaviour {
    public tk2dSprite bgSprite;
    public tk2dTextMesh valueTextMesh;

    private Vector3 originalPosition;
    private Vector3 originalScale;
    private Vector3 originalTextScale;
    private bool animating = false;

    /// <summary>
    /// The starting values are captured before any tween moves the object, so ResetTransform
    /// returns to the values set in the scene.
    /// </summary>
    void Awake() {
        gameObject.SetActive(false);
        originalPosition = transform.position;
        originalScale = transform.localScale;
        originalTextScale = valueTextMesh.transform.localScale;
        animating = false;
    }
    
    protected IEnumerator DisplayValue(int v) {
        gameObject.SetActive(true);

        // A second call during an animation stops the tweens on both objects and restores the
        // transform. Scale-from and move-from tweens then start from the original values rather
        // than from a mid-tween state.
        if (animating) {
            iTween.Stop(gameObject);
            iTween.Stop(valueTextMesh.gameObject);
            ResetTransform();
        }

        // Negative values are shown as a miss text, while zero still shows "0".
        if (v >= 0) {
            valueTextMesh.text = v.ToString();
        } else {
            valueTextMesh.text = "Miss!";
        }
        valueTextMesh.Commit();

        animating = true;
        yield return StartCoroutine(Animate());
        gameObject.SetActive(false);
        ResetTransform();
        animating = false;
    }

    private void ResetTransform() {
        UpdateBackgroundAlpha(1);
        transform.position = originalPosition;
        transform.localScale = originalScale;
        valueTextMesh.transform.localScale = originalTextScale;
    }

    protected virtual IEnumerator Animate() {
        yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
            "from"    , 1f                   ,
            "to"      , 0f                   ,
            "time"    , 1.0f                 ,
            "easetype", iTween.EaseType.linear  ,
            "onupdate", "OnDamageHideUpdate"
        ), (options) => { iTween.ValueTo(gameObject, options); }));
    }

    private void OnDamageHideUpdate(float value) {
        UpdateBackgroundAlpha(value);
    }

    protected void UpdateBackgroundAlpha(float alpha) {
        Color color = bgSprite.color;
        color.a = alpha;
        bgSprite.color = color;
    }
}
