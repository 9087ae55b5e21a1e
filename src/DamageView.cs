/*
 * A damage popup that bounces in from 1.5 times the box scale and twice the text scale, rises from
 * 50 units below, shakes, and then runs the base fade. The two scale tweens are not awaited, so
 * they overlap the 0.2-second rise. The shake and the fade run in order after the rise.
 */
using UnityEngine;
using System.Collections;

public class DamageView : BaseValueView {
    public IEnumerator DisplayDamage(int v) {
        gameObject.SetActive(true);
        yield return StartCoroutine(DisplayValue(v));
    }

    protected override IEnumerator Animate() {
        StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
            "time"    , 0.5f,
            "scale"   , transform.localScale * 1.5f,
            "easetype", iTween.EaseType.easeOutBounce
        ), (options) => { iTween.ScaleFrom(gameObject, options); }));

        StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
            "time"    , 0.5f,
            "scale"   , valueTextMesh.transform.localScale * 2,
            "easetype", iTween.EaseType.easeOutBounce
        ), (options) => { iTween.ScaleFrom(valueTextMesh.gameObject, options); }));

        yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
            "time"    , 0.2f                               ,
            "y"       , transform.position.y - 50f         ,
            "easetype", iTween.EaseType.linear
        ), (options) => { iTween.MoveFrom(gameObject, options); }));

        yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
            "time"    , 0.5f                               ,
            "amount"  , new Vector3(10, 10, 10)            ,
            "easetype", iTween.EaseType.linear
        ), (options) => { iTween.ShakePosition(gameObject, options); }));

        // The base fade runs last and takes the background alpha from 1 to 0 over one second.
        yield return StartCoroutine(base.Animate());
    }
}
