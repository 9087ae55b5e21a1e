/*
 * Shows the object, rocks it twice between 0 and 30 degrees around z with paired RotateTo tweens
 * of 0.25 seconds each, then hides it. Each step waits on its iTweenCoroutinizer.Run coroutine
 * before the next step starts.
 */
using UnityEngine;
using System.Collections;

public class ConfusionAnimation : MonoBehaviour
{
    public IEnumerator Animate() {
        gameObject.SetActive(true);
        transform.localRotation = Quaternion.identity;
        float time = 0.25f;
        int total = 2;
        for (int i = 0; i < total; i++) {
            yield return StartCoroutine(
                iTweenCoroutinizer.Run(
                    iTween.Hash("z", 30f, "time", time, "easetype", iTween.EaseType.easeInOutCirc),
                    (Hashtable options) => iTween.RotateTo(gameObject, options)
                )
            );
            yield return StartCoroutine(
                iTweenCoroutinizer.Run(
                    iTween.Hash("z", 0f, "time", time, "easetype", iTween.EaseType.easeInOutCirc),
                    (Hashtable options) => iTween.RotateTo(gameObject, options)
                )
            );
        }
        gameObject.SetActive(false);
    }
}
