/*
 * A heal popup that grows from half size while rising from 50 units below, then runs the base
 * fade. The scale tween is not awaited, so it overlaps the 0.2-second rise.
 */
using UnityEngine;
using System.Collections;

public class HealView : BaseValueView {
    public IEnumerator DisplayHeal(int v) {
        gameObject.SetActive(true);
        yield return StartCoroutine(DisplayValue(v));
    }

    protected override IEnumerator Animate() {
        StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
            "time"    , 0.5f,
            "scale"   , transform.localScale * 0.5f,
            "easetype", iTween.EaseType.easeOutQuad
        ), (options) => { iTween.ScaleFrom(gameObject, options); }));

        yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
            "time"    , 0.2f                               ,
            "y"       , transform.position.y - 50f         ,
            "easetype", iTween.EaseType.linear
        ), (options) => { iTween.MoveFrom(gameObject, options); }));
        // After the rise, the base fade takes the background alpha from 1 to 0 over one second.
        yield return StartCoroutine(base.Animate());
    }
}
