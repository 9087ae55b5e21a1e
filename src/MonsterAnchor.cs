/*
 * Holds the monster on screen and drives its attack timer. Unless paused, Update adds attackSpeed
 * times the frame time to a gauge. When the gauge reaches 100, it resets to zero and asks
 * GameManager for a normal or a confused attack. SetMonster swaps the monster and pauses the
 * timer, so a caller must clear paused to start it. The coroutines animate the sprite: appearing,
 * blinking on damage, fading on death and lunging to attack.
 */
using UnityEngine;
using System.Collections;

public class MonsterAnchor : MonoBehaviour
{
    public tk2dSprite sprite;
    public tk2dSpriteCollection spriteCollection;

    private Monster _monster;
    public Monster monster {
        get { return _monster; }
    }

    public bool paused = false;
    /// <summary>
    /// Runs from 0 up to 100. Every write goes through attackGauge, which fires the attack and
    /// updates the enemy bar.
    /// </summary>
    private float _attackGauge;

    public void SetMonster(Dungeon dungeon, Monster monster) {
        // Setting the same monster again leaves the gauge and pause state untouched.
        if (_monster == monster) return;

        _monster = monster;
        // Goes through the setter, so the enemy bar is reset to zero as well.
        attackGauge = 0f;
        paused = true;
        if (_monster != null) {
            sprite.SetSprite(dungeon.spriteCollectionData, _monster.spriteName);
        }
    }

    private float attackGauge {
        get {
            return _attackGauge;
        } set {
            _attackGauge = value;
            // An overshoot is dropped, not carried: with the gauge at 95 and an add of 10, it
            // becomes 0, not 5.
            if (_attackGauge >= 100f) {
                _attackGauge = 0f;
                if (monster != null) {
                    // Any positive confusionRate routes through the coroutine version; otherwise
                    // the attack is immediate.
                    if (monster.confusionRate > 0f) {
                        StartCoroutine(GameManager.Instance().AttackFromMonsterInConfusion(monster));
                    } else {
                        GameManager.Instance().AttackFromMonster(monster);
                    }
                }
            }
            GameManager.Instance().UpdateEnemyAttackBar(_attackGauge);
        }
    }

    void Awake() {
        paused = true;
        sprite.gameObject.SetActive(false);
    }

    void Update() {
        if (paused || monster == null || !monster.IsAlive()) return;

        // Example: attackSpeed 20 at 60 frames a second adds about 0.33 per frame, so an attack
        // fires after five seconds.
        attackGauge += monster.attackSpeed * Time.deltaTime;
    }

    public IEnumerator DisplayMonster() {
        // Refills hp and resets alpha and scale before growing to 0.5, so a reused anchor starts
        // from the same look.
        monster.hp = monster.maxHp;
        sprite.gameObject.SetActive(true);
        UpdateAlpha(1f);
        transform.localScale = Vector3.zero;

        yield return StartCoroutine(
            iTweenCoroutinizer.Run(
                iTween.Hash(
                    "scale", new Vector3(0.5f, 0.5f, 0.5f),
                    "time", 0.3f,
                    "easetype", iTween.EaseType.easeOutBack
                ),
                (Hashtable options) => iTween.ScaleTo(gameObject, options)
            )
        );

    }

    public void TakeDamage(int damage) {
        monster.hp -= damage;
        StartCoroutine(Blink());
    }

    private IEnumerator Blink() {
        int count = 3;
        float time = 0.025f;
        for (int i = 0; i < count; i++) {
            yield return StartCoroutine(
                iTweenCoroutinizer.Run(
                    iTween.Hash("time", time, "easetype", iTween.EaseType.linear, "from", 1, "to", 0, "onupdate", "UpdateAlpha"),
                    (Hashtable options) => iTween.ValueTo(gameObject, options)
                )
            );

            yield return StartCoroutine(
                iTweenCoroutinizer.Run(
                    iTween.Hash("time", time, "easetype", iTween.EaseType.linear, "from", 0, "to", 1, "onupdate", "UpdateAlpha"),
                    (Hashtable options) => iTween.ValueTo(gameObject, options)
                )
            );
        }
    }

    public void IncreaseAttackGauge(float value) {
        attackGauge += value;
    }

    /// <summary>
    /// The fade runs alongside the particle coroutine. Only the particles are awaited before the
    /// sprite is hidden.
    /// </summary>
    public IEnumerator Vanish() {
        StartCoroutine(AudioManager.PlayClip("monsterDestroy", false));
        StartCoroutine(
            iTweenCoroutinizer.Run(
                iTween.Hash("time", 1f, "easetype", iTween.EaseType.linear, "from", 1, "to", 0, "onupdate", "UpdateAlpha"),
                (Hashtable options) => iTween.ValueTo(gameObject, options)
            )
        );
        yield return StartCoroutine(GameManager.Instance().PlayDestroyParticle());
        sprite.gameObject.SetActive(false);
    }



    private void UpdateAlpha(float v) {
        Color color = sprite.color;
        color.a = v;
        sprite.color = color;
    }

    public IEnumerator AnimateAttack() {
        float time = 0.125f;
        sprite.transform.localPosition = Vector3.zero;
        yield return StartCoroutine(
            iTweenCoroutinizer.Run(
                iTween.Hash("time", time, "easetype", iTween.EaseType.easeInQuad, "z", 10f, "islocal", true),
                (Hashtable options) => iTween.MoveTo(sprite.gameObject, options)
            )
        );
        yield return StartCoroutine(
            iTweenCoroutinizer.Run(
                iTween.Hash("time", time, "easetype", iTween.EaseType.easeOutQuad, "z", 0f, "islocal", true),
                (Hashtable options) => iTween.MoveTo(sprite.gameObject, options)
            )
        );
        sprite.transform.localPosition = Vector3.zero;
    }
}
