/*
 * Holds the player's combat state as a single live instance, seeded in Awake from GameData. Damage
 * in both directions goes through CalculateDamage. Every HP change passes through the hp setter,
 * which clamps the value, raises DidHpChange and starts game over at zero. Timed buffs are
 * coroutines that later subtract exactly what their clamp accepted.
 */
using System.Collections;
using UnityEngine;

public class Hero : MonoBehaviour
{
	private static Hero instance;

	public delegate void DidHpChangeHandler(bool isDamage);
	public event DidHpChangeHandler DidHpChange;

	private int _maxHp;
	private int _hp;
	private int _attack;
	private int _temporaryAttack;
	private int _defense;
	private int _temporaryDefense;
	private Weapon _weapon;
	private float _evadeRate;

	public int maxHp {
		get {
			return _maxHp;
		}
	}
	
	public int hp {
		get {
			return _hp;
		}
		private set {
			var oldValue = _hp;
			_hp = Mathf.Clamp(value, 0, maxHp);
			// Fires on every assignment, even when HP is unchanged; isDamage is true only if HP
			// went down.
			if (DidHpChange != null) DidHpChange(_hp < oldValue);
			if (hp == 0) StartCoroutine(GameManager.Instance().GameOver());
		}
	}

	public float hpRatio {
		get {
			return (float)hp / maxHp;
		}
	}

	public int attack {
		get {
			return _attack + temporaryAttack;
		}
	}

	private int temporaryAttack {
		get {
			return _temporaryAttack;
		}
		set {
			_temporaryAttack = Mathf.Clamp(value, -_attack, attack);
		}
	}

	public int defense {
		get {
			return _defense + temporaryDefense;
		}
	}
	
	private int temporaryDefense {
		get {
			return _temporaryDefense;
		}
		set {
			_temporaryDefense = Mathf.Clamp(value, -_defense, defense);
		}
	}

	public Weapon weapon {
		get {
			return _weapon;
		}
	}

	//! Evasion rate.  0.0(0%) - 1.0(100%)
	public float evadeRate {
		get {
			return _evadeRate;
		}
		set {
			_evadeRate = Mathf.Clamp(value, 0.0f, 1.0f);
		}
	}

	void Awake()
	{
		// A second Hero destroys its own GameObject and leaves the existing instance in place.
		if (instance != null) {
			Debug.LogError("Already Exists!");
			Destroy(gameObject);
			return;
		}
		
		instance = this;

		var level = GameData.Instance.level;
		_maxHp = _hp = level.hp;
		_attack = GameData.Instance.Attack();
		_defense = GameData.Instance.Defense();
		_weapon = GameData.Instance.weapon;
		temporaryAttack = 0;
		temporaryDefense = 0;
		evadeRate = 0.0f;
	}
	
	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	public bool IsAlive()
	{
		return hp > 0;
	}

	public void Heal(int v)
	{
		StartCoroutine(AudioManager.PlayClip("healPlayer"));
		hp += v;
	}

	public int AttackToMonster(Monster monster)
	{
		// The base critical chance is 1/64 (0.015625) plus the weapon's rate, e.g. 0.030625 with
		// Excalibur.
		var isCritical = Random.value < 0.015625f + weapon.criticalRate;
		StartCoroutine(AudioManager.PlayClip(isCritical ? "attackCritical" : "attack"));
		return CalculateDamage(attack, monster.defense, isCritical);
	}

	public int AttackFromMonster(Monster monster)
	{
		// Returns -1 on evasion so callers can tell a miss from a zero-damage hit; the guard skips
		// the random draw when evasion is zero.
		if (evadeRate > 0 && Random.value < evadeRate) return -1; // Evaded
		StartCoroutine(AudioManager.PlayClip("damage"));
		var damage = CalculateDamage(monster.attack, defense, false);
		hp -= damage;
		return damage;
	}

	public static int CalculateDamage(float attack, float defense, bool isCritical = false)
	{
		float origin;
		if (isCritical) {
			origin = attack * 1.5f / 2 - defense / 4;
		} else {
			origin = attack / 2 - defense / 4;
		}
		// Example: attack 100 against defense 40 gives origin 40 and range 3.5, so the result is
		// floor(36.5..43.5), i.e. 36 to 43. A critical hit raises origin to 65, and a negative
		// origin ends at 0.
		var range = origin / 16 + 1;
		return Mathf.Max((int)Mathf.Floor(origin + Random.Range(-range, range)), 0);
	}

	public IEnumerator AddTemporaryAttack(int diff, float time)
	{
		// Only what the setter's clamp let through is taken back after the delay.
		var before = temporaryAttack;
		temporaryAttack += diff;
		diff = temporaryAttack - before;
		yield return new WaitForSeconds(time);
		temporaryAttack -= diff;
	}

	public IEnumerator AddTemporaryDefense(int diff, float time)
	{
		var before = temporaryDefense;
		temporaryDefense += diff;
		diff = temporaryDefense - before;
		yield return new WaitForSeconds(time);
		temporaryDefense -= diff;
	}

	public IEnumerator AddEvadeRateTemporarily(float diff, float time)
	{
		var before = evadeRate;
		// Example: at 0.9, a diff of 0.3 is clamped to 1.0, so only 0.1 is recorded and later
		// removed, which returns the rate to 0.9.
		evadeRate += diff;
		diff = evadeRate - before;
		yield return new WaitForSeconds(time);
		evadeRate -= diff;
	}
}
