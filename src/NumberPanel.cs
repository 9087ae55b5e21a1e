/*
 * A panel that pops in to show a number and pops out when hidden, spinning, scaling and fading
 * together over 0.3 seconds. The stored number doubles as state: -1 means hidden. It is set only
 * after the display animation ends, so IsDisplayed stays false while the panel is still appearing.
 */
using UnityEngine;
using System.Collections;

public class NumberPanel : MonoBehaviour
{
    public static readonly float ANIMATION_TIME = 0.3f;
    private static int ROTATION_AMOUNT = 2;

    public tk2dTextMesh textMesh;
    private tk2dSlicedSprite sprite;

    private int number;

    void Awake() {
        number = -1;

        sprite = gameObject.GetComponent<tk2dSlicedSprite>();
        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    public IEnumerator Display(int number) {
        textMesh.text = number.ToString();
        textMesh.Commit();

        // A random delay of up to 0.2 seconds staggers panels shown at the same moment.
        yield return new WaitForSeconds(Random.Range(0f, 0.2f));

        gameObject.SetActive(true);
        yield return StartCoroutine(Animate(true));

        this.number = number;
    }

    private IEnumerator Animate(bool toDisplay) {
        iTween.EaseType easeType = iTween.EaseType.easeOutCirc;
        // All three tweens start at once and are not awaited; the fixed wait below matches their
        // shared time.
        iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0, 0, ROTATION_AMOUNT), "time", ANIMATION_TIME, "easetype",  easeType));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", toDisplay ? Vector3.one : Vector3.zero, "time", ANIMATION_TIME, "easetype", easeType));
        iTween.ValueTo(gameObject, iTween.Hash("from", toDisplay ? 0 : 1, "to", toDisplay ? 1 : 0, "time", ANIMATION_TIME, "easetype", easeType, "onupdate", "OnAlphaUpdate"));

        yield return new WaitForSeconds(ANIMATION_TIME);

        // Only hiding deactivates the object, after the shrink has played.
        if (!toDisplay) {
            gameObject.SetActive(false);
        }
    }

    private void OnAlphaUpdate(float value) {
        Color color = sprite.color;
        color.a = value;
        sprite.color = color;
    }

    public int Number() {
        return number;
    }

    public IEnumerator Hide() {
        yield return StartCoroutine(Animate(false));

        number = -1;
    }

    public bool IsDisplayed() {
        return number != -1;
    }
}
