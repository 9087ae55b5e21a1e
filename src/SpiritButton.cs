/*
 * A spirit slot whose gauge runs from 0 to 1. The tap is enabled only when the gauge is full and a
 * spirit is set, and the overlay shows the fill while it is below full. A tap empties the gauge,
 * plays the spirit's clip, shows any accessory for a while, and raises OnClick half a second
 * later. Awake empties the gauge and Start fills it, so a slot begins ready. A monster change
 * hides the accessory for four spirit ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpiritButton : MonoBehaviour
{
    public delegate void OnClickHandler(SpiritButton sender);


    public tk2dSlicedSprite borderSprite;
    public tk2dClippedSprite iconSprite;
    public tk2dSprite accessorySprite;
    public tk2dUIItem uiItem;
    public Overlay overlay;

    Vector3 defaultBorderSpriteScale;
    Vector3 defaultIconSpriteScale;

    private Spirit _spirit;
    public Spirit spirit {
        get {
            return _spirit;
        }
        set {
            _spirit = value;
            // A null spirit disables the collider, greys the border and hides both icon and
            // overlay.
            bool enabled = _spirit != null;
            if (enabled) {
                iconSprite.SetSprite(_spirit.spriteName);
            }
            iconSprite.gameObject.SetActive(enabled);
            ToggleEnabled(enabled);
        }
    }

    private void ToggleEnabled(bool enabled) {
        collider.enabled = enabled;
        borderSprite.color = enabled ? Color.white : Color.gray;
        overlay.gameObject.SetActive(enabled);
    }

    private float _gauge;
    private float gauge {
        get {
            return _gauge;
        } set {
            // The before and after fill states decide the border colour and the pop animation, so
            // only crossing the full mark triggers either.
            bool wasFilled = _gauge >= 1f;

            _gauge = Mathf.Clamp(value, 0f, 1f);

            overlay.progress = _gauge;

            bool isFilled = _gauge >= 1f;
            // The collider follows the fill state, and an empty slot never takes a tap.
            collider.enabled = spirit != null && isFilled;

            // A full gauge hides the overlay, leaving the icon uncovered.
            overlay.gameObject.SetActive(spirit != null && !isFilled);

            // Falling below full greys the border. Reaching full plays a short pop that scales
            // border and icon up by a fifth and back.
            if (wasFilled && !isFilled) {
                borderSprite.color = Color.gray;
            } else if (!wasFilled && isFilled && spirit != null) {
                StartCoroutine(AnimateFilled());
            }
        }
    }

    public event OnClickHandler OnClick;

    private IEnumerator AnimateFilled() {
        yield return StartCoroutine(
                iTweenCoroutinizer.Run(
                    iTween.Hash("from", 1, "to", 1.2f, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnScaleUpdate"),
                    (Hashtable options) => iTween.ValueTo(gameObject, options)
                    )
                );

        yield return StartCoroutine(
                iTweenCoroutinizer.Run(
                    iTween.Hash("from", 1.2f, "to", 1, "time", 0.1f, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnScaleUpdate"),
                    (Hashtable options) => iTween.ValueTo(gameObject, options)
                    )
                );
    }

    void OnScaleUpdate(float v) {
        // Scales from the sizes captured in Awake, so repeated pops do not compound.
        borderSprite.scale = defaultBorderSpriteScale * v;
        iconSprite.scale = defaultIconSpriteScale * v;
    }

    void Awake() {
        HideAccessory();

        defaultBorderSpriteScale = borderSprite.scale;
        defaultIconSpriteScale = iconSprite.scale;

        gauge = 0f;

        uiItem.OnClick += _OnClick;
        GameManager.Instance().DidMonsterChange += DidMonsterChange;
    }

    void Start() {
        gauge = 1f;
    }

    void OnDestroy() {
        uiItem.OnClick -= _OnClick;

        // Unsubscribes only when GameManager.Instance() returns an object.
        if (GameManager.Instance() != null) {
            GameManager.Instance().DidMonsterChange -= DidMonsterChange;
        }
    }

    void Update() {
        if (spirit != null) {
        }
    }

    void _OnClick () {
        // Taps are ignored until the gauge is full and while no monster is alive.
        if (gauge < 1f) return;
        if (!GameManager.Instance().IsMonsterAlive()) return;

        gauge = 0f;

        // With no OnClick subscriber, the gauge is still spent but no sound or effect plays.
        if (OnClick != null) {
            StartCoroutine(PlayAudioToClick());
        }
    }

    IEnumerator PlayAudioToClick() {
        StartCoroutine(AudioManager.PlayClip(spirit.id, false));
        yield return new WaitForSeconds(0.5f);

        if (spirit.accessory != null) {
            StartCoroutine(ShowAccessoryAndTwincleToHide(GameManager.SpiritTime, GameManager.SpiritTwincleTime));
        }

        if (OnClick != null) OnClick(this);
    }

    private IEnumerator ShowAccessoryAndTwincleToHide(float time, float twincle) {
        ShowAccessory();
        // Example: a time of 5 and a twincle of 1 show the accessory steadily for 4 seconds, then
        // blink it for 1 second before hiding it.
        yield return new WaitForSeconds(time - twincle);
        StartCoroutine(StartTwincle());
        yield return new WaitForSeconds(twincle);
        HideAccessory();
    }

    private void ShowAccessory() {
        accessorySprite.SetSprite(spirit.accessory.spriteName);
        accessorySprite.color = spirit.accessory.color;
        accessorySprite.transform.localPosition = new Vector3(spirit.accessory.positionX, spirit.accessory.positionY, accessorySprite.transform.localPosition.z);
        accessorySprite.transform.localRotation = Quaternion.Euler(0, 0, spirit.accessory.rotationZ);
        accessorySprite.gameObject.SetActive(true);
    }

    private void HideAccessory() {
        // Clearing isTwincling also ends any running blink loop at its next step.
        isTwincling = false;
        accessorySprite.gameObject.SetActive(false);
    }

    private bool isTwincling = false;

    private IEnumerator StartTwincle() {
        if (!accessorySprite.gameObject.activeSelf) yield break;
        // The flag keeps a second loop from starting while one is running.
        if (isTwincling) yield break;
        isTwincling = true;

        while (isTwincling) {
            accessorySprite.gameObject.SetActive(!accessorySprite.gameObject.activeSelf);
            yield return new WaitForSeconds(0.3f);
        }
    }

    private void StopTwincle() {
        isTwincling = false;
    }

    private void DidMonsterChange() {
        if (spirit == null) return;

        // Only these four spirit ids lose their accessory when the monster changes; the others
        // keep it until their timer ends.
        switch (spirit.id) {
            case "Attack_Down":
            case "Defense_Down":
            case "Confusion":
            case "Time":
                HideAccessory();
                break;
            default: break;
        };
    }
}
