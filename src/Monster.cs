/*
 * Holds one enemy's battle state: base stats fixed at construction, current HP, and temporary
 * changes to attack, defense, confusion and speed. The shorter constructors fill in defaults (no
 * spirit lists, no magic, no dialogue keys) and chain into the full one. Spirit matchups are
 * checked by id against two optional arrays. Each temporary-change coroutine applies a change,
 * waits, then takes back exactly the amount the clamp let through.
 */
using UnityEngine;
using System.Collections;

public class Monster {
	private string _spriteName;
	private string _name;
	private int _maxHp;
	private int _hp;
	private int _attack = 0;
	private int _temporaryAttack = 0;
	private int _defense = 0;
	private int _temporaryDefense = 0;
	private int _gold;
	private int _exp;
	private float _attackSpeed;
	private float _confusionRate = 0.0f;
	private int _stealableGold = 0;
	private string[] _goodEffectiveSpiritIds = null;
	private string[] _badEffectiveSpiritIds = null;
	private bool _useMagic = false;
	private string _linesBeforeKey = null;
	private string _linesAfterKey = null;

	public Monster(string spriteName, string name,
	               int hp, int attack, int defense,
	               int gold, int exp, float attackSpeed) : this(spriteName, name, hp, attack, defense, gold, exp, attackSpeed, null, null) {
	}

	public Monster(string spriteName, string name,
	               int hp, int attack, int defense,
	               int gold, int exp, float attackSpeed,
	               string[] goodEffectiveSpiritIds, string[] badEffectiveSpiritIds) : this(spriteName, name, hp, attack, defense, gold, exp, attackSpeed, goodEffectiveSpiritIds, badEffectiveSpiritIds, false) {
	}

	public Monster(string spriteName, string name,
	               int hp, int attack, int defense,
	               int gold, int exp, float attackSpeed,
	               string[] goodEffectiveSpiritIds, string[] badEffectiveSpiritIds, bool useMagic) : this(spriteName, name, hp, attack, defense, gold, exp, attackSpeed, goodEffectiveSpiritIds, badEffectiveSpiritIds, useMagic, null, null) {
	}

	public Monster(string spriteName, string name,
	               int hp, int attack, int defense,
	               int gold, int exp, float attackSpeed,
	               string[] goodEffectiveSpiritIds, string[] badEffectiveSpiritIds, bool useMagic,
	               string linesBeforeKey, string linesAfterKey) {
		// Attack is scaled by 10 / attackSpeed. At speed 10 it stays as given; at speed 5 an
		// attack of 12 becomes Floor(12 * 2.0) = 24.
		var attackScale = 10.0f / attackSpeed;
		_spriteName = spriteName;
		_name = Utils.Translate(name);
		_maxHp = _hp = hp;
		_attack = (int) Mathf.Floor(attack * attackScale);
		_defense = defense;
		_gold = gold;
		_exp = exp;
		_attackSpeed = attackSpeed;
		_confusionRate = 0.0f;
		// Stealable gold is 40% of gold, rounded down: gold 7 gives Floor(2.8) = 2.
		_stealableGold = (int) Mathf.Floor(gold * 0.4f);
		_goodEffectiveSpiritIds = goodEffectiveSpiritIds;
		_badEffectiveSpiritIds = badEffectiveSpiritIds;
		_useMagic = useMagic;
		_linesBeforeKey = linesBeforeKey;
		_linesAfterKey = linesAfterKey;
	}

	/// <summary>
	/// The sprite name doubles as the id, so setting spriteName changes id too.
	/// </summary>
	public string id {
		get {
			return spriteName;
		}
	}

	public string spriteName {
		get {
			return _spriteName;
		}
		set {
			_spriteName = value;
		}
	}

	public string name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}

	public int maxHp {
		get {
			return _maxHp;
		}
	}

	public int hp {
		get {
			return _hp;
		}
		set {
			_hp = value;
		}
	}

	public int attack {
		get {
			return _attack + temporaryAttack;
		}
	}

	public int temporaryAttack {
		get {
			return _temporaryAttack;
		}
		set {
			// The clamp to -_attack.._attack lets a modifier at most cancel or double the base.
			// With base 20, setting 35 stores 20.
			_temporaryAttack = Mathf.Clamp(value, -_attack, _attack);
		}
	}

	public int defense {
		get {
			return _defense + temporaryDefense;
		}
	}

	public int temporaryDefense {
		get {
			return _temporaryDefense;
		}
		set {
			_temporaryDefense = Mathf.Clamp(value, -_defense, _defense);
		}
	}

	public int gold {
		get {
			return _gold;
		}
	}

	public int exp {
		get {
			return _exp;
		}
	}

	public float attackSpeed {
		get {
			return _attackSpeed;
		}
		private set {
			// The upper bound uses the speed held at that moment, not the speed from construction.
			// Each raise can therefore at most double the current speed, and no change can push it
			// below 0.
			_attackSpeed = Mathf.Clamp(value, 0.0f, _attackSpeed * 2);
		}
	}

	public float confusionRate {
		get {
			return _confusionRate;
		}
		private set {
			_confusionRate = Mathf.Clamp(value, 0.0f, 1.0f);
		}
	}

	public int stealableGold {
		get {
			return _stealableGold;
		}
		set {
			_stealableGold = Mathf.Max(value, 0);
		}
	}

	/// <summary>
	/// A null list means no spirit matches. Spirit damage doubles when this returns true and checks
	/// it before IsBadEffectiveSpirit.
	/// </summary>
	public bool IsGoodEffectiveSpirit(Spirit spirit) {
		if (_goodEffectiveSpiritIds == null) {
			return false;
		}
		return System.Array.IndexOf(_goodEffectiveSpiritIds, spirit.id) != -1;
	}

	public bool IsBadEffectiveSpirit(Spirit spirit) {
		if (_badEffectiveSpiritIds == null) {
			return false;
		}
		return System.Array.IndexOf(_badEffectiveSpiritIds, spirit.id) != -1;
	}

	public bool useMagic {
		get {
			return _useMagic;
		}
	}

	public string linesBefore {
		get {
			// The key is translated on every read, not stored; a null key gives null.
			return _linesBeforeKey != null ? Utils.Translate(_linesBeforeKey) : null;
		}
	}
	public string linesAfter {
		get {
			return _linesAfterKey != null ? Utils.Translate(_linesAfterKey) : null;
		}
	}
	public bool IsAlive() {
		return hp > 0;
	}
	/// <summary>
	/// Coroutine that must be run with StartCoroutine. It applies diff at once, through the clamp
	/// in temporaryAttack, and after time seconds takes back only what the clamp let through.
	/// </summary>
	public IEnumerator AddTemporaryAttack(int diff, float time) {
		var before = temporaryAttack;
		temporaryAttack += diff;
		// diff is rewritten to the change the clamp actually allowed. With base 20, current 10 and
		// diff +15, the stored value is 20 and diff becomes 10, so the later undo returns to 10
		// rather than -5.
		diff = temporaryAttack - before;
		yield return new WaitForSeconds(time);
		temporaryAttack -= diff;
	}

	/// <summary>
	/// Follows the same apply, wait and undo pattern, bounded by plus or minus _defense.
	/// </summary>
	public IEnumerator AddTemporaryDefense(int diff, float time) {
		var before = temporaryDefense;
		temporaryDefense += diff;
		diff = temporaryDefense - before;
		yield return new WaitForSeconds(time);
		temporaryDefense -= diff;
	}

	public IEnumerator AddConfusionRateTemporarily(float diff, float time) {
		var before = confusionRate;
		confusionRate += diff;
		// Confusion stays within 0..1, so adding 0.5 to 0.8 stores 1.0, and only 0.2 is taken back
		// after time seconds.
		diff = confusionRate - before;
		yield return new WaitForSeconds(time);
		confusionRate -= diff;
	}

	public IEnumerator AddAttackSpeedTemporarily(float diff, float time) {
		var before = attackSpeed;
		attackSpeed += diff;
		diff = attackSpeed - before;
		yield return new WaitForSeconds(time);
		attackSpeed -= diff;
	}
}
