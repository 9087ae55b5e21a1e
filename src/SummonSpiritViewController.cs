/*
 * Presents a newly summoned spirit. Setting spirit fills in the name, title, rarity, level and
 * description, and hides the sprite and the extra objects. Once the view is presented,
 * DisplaySpirit plays a timed run of circle, sparkle and smoke particles, scales the sprite in,
 * starts its idle motion and reveals the hidden objects. DidDisplaySpirit fires at the end and is
 * then cleared, so its listeners run for a single reveal.
 */
using UnityEngine;
using System.Collections;

public class SummonSpiritViewController : BaseViewController
{
    public tk2dSprite sprite;
    public tk2dTextMesh nameTextMesh;
    public tk2dTextMesh titleTextMesh;
    public tk2dTextMesh rarityTextMesh;
    public tk2dTextMesh rarityStarTextMesh;
    public tk2dTextMesh descriptionTextMesh;
    public tk2dTextMesh levelTextMesh;
    public ParticleSystem[] sparklingParticles;
    public ParticleSystem[] smokeParticles;
    public ParticleSystem[] largeSparklingParticles;
    public ParticleSystem[] baseCircleParticles;
    public ParticleSystem[] additionalCircleParticles;
    public ParticleSystem smokeParticle;
    public GameObject[] hiddenObjects;
    public tk2dUIItem okButton;

    public event System.Action DidDisplaySpirit;

    private Spirit _spirit;
    public Spirit spirit {
        set {
            _spirit = value;
            UpdateUI();
        }
    }

    private Vector3 originalSpritePosition;

    private void UpdateUI() {
        // Zero scale keeps the sprite invisible until the reveal scales it back to one.
        sprite.transform.localScale = Vector3.zero;
        sprite.SetSprite(_spirit.spriteName);

        nameTextMesh.text = _spirit.name;
        nameTextMesh.Commit();

        titleTextMesh.text = _spirit.title;
        titleTextMesh.Commit();

        rarityTextMesh.text = _spirit.rarityString;
        rarityTextMesh.Commit();

        rarityStarTextMesh.text = _spirit.rarityStar;
        rarityStarTextMesh.Commit();

        int level = GameData.Instance.CountSpirit(_spirit);
        string format = Utils.Translate("Format.SummonsDescription");
        string level_desc = string.Format("(Lv. {0})", level);

        // The translated format gets the name plus the level tag as its one argument, such as
        // Name(Lv. 2). An exclamation mark, a blank line and the description follow.
        descriptionTextMesh.text = string.Format(format, _spirit.name + level_desc) + "!" + "\n\n" + _spirit.description;
        descriptionTextMesh.Commit();

        levelTextMesh.text = "Lv. " + level;
        levelTextMesh.Commit();

        ToggleHiddenObjects(false);
        ToggleSpiritAnimation(false);
    }

    private void ToggleSpiritAnimation(bool enabled) {
        if (enabled) {
            // A new AnimateSpirit is added on each reveal and given fixed motion values. The other
            // branch removes it and restores the pose saved in Awake.
            AnimateSpirit animateSpirit = sprite.gameObject.AddComponent(typeof(AnimateSpirit)) as AnimateSpirit;
            animateSpirit.randomDelay = false;
            animateSpirit.autoScale = false;
            animateSpirit.move = 25;
            animateSpirit.rotation = 5;
        } else {
            AnimateSpirit animateSpirit = sprite.GetComponent<AnimateSpirit>();
            if (animateSpirit != null) {
                animateSpirit.Remove();
            }
            // Resets whatever the idle motion moved, so the next reveal starts from the saved
            // pose.
            sprite.transform.localPosition = originalSpritePosition;
            sprite.transform.localRotation = Quaternion.identity;
        }
    }

    private void ToggleHiddenObjects(bool toShow) {
        foreach (GameObject hiddenObject in hiddenObjects) {
            hiddenObject.SetActive(toShow);
        }
    }

    protected override void Awake() {
        base.Awake();

        // Saved once, before any animation, as the rest position to return to.
        originalSpritePosition = sprite.transform.localPosition;

        okButton.OnClick += OnOkButtonClick;
    }

    void OnDestroy() {
        okButton.OnClick -= OnOkButtonClick;
    }

    private void OnOkButtonClick() {
        DismissView();
    }

    protected override void DidPresent() {
        base.DidPresent();

        StartCoroutine(DisplaySpirit());
    }

    /// <summary>
    /// Timeline in seconds: circles start at 0 and more circles at 1. Large sparkles run from 2 to
    /// 3 and smoke from 3 to 5. At 5 the sprite scales in and the smoke burst starts. Everything
    /// stops at 6, and the hidden objects appear at 7.
    /// </summary>
    IEnumerator DisplaySpirit() {
        StartCoroutine(AudioManager.PlayClip("callSpirit", true));

        ToggleParticles(baseCircleParticles, true);
        yield return new WaitForSeconds(1f);

        ToggleParticles(additionalCircleParticles, true);
        yield return new WaitForSeconds(1f);

        ToggleParticles(largeSparklingParticles, true);
        yield return new WaitForSeconds(1f);

        ToggleParticles(largeSparklingParticles, false);

        smokeParticle.Play();
        yield return new WaitForSeconds(2f);
        smokeParticle.Stop();

        // Not awaited: the one-second bounce overlaps the smoke burst that follows.
        StartCoroutine(
            iTweenCoroutinizer.Run(
                iTween.Hash("time", 1f, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutBounce),
                (Hashtable options) => iTween.ScaleTo(sprite.gameObject, options)
            )
        );

        ToggleParticles(smokeParticles, true);
        yield return new WaitForSeconds(1f);

        ToggleParticles(smokeParticles, false);
        ToggleParticles(baseCircleParticles, false);
        ToggleParticles(additionalCircleParticles, false);

        ToggleSpiritAnimation(true);

        yield return new WaitForSeconds(1f);

        ToggleHiddenObjects(true);

        if (DidDisplaySpirit != null) {
            DidDisplaySpirit();
            // Cleared after firing, so a later presentation does not repeat the earlier handlers.
            DidDisplaySpirit = null;
        }
    }

    void ToggleParticles(ParticleSystem[] particles, bool toPlay) {
        foreach (ParticleSystem particle in particles) {
            if (toPlay) {
                particle.Play();
            } else {
                particle.Stop();
            }
        }
    }
}
