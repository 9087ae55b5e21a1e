/*
 * Drives the battle HUD: the hero HP bar with a trailing damage bar, the point and gold counters,
 * floating dropped-value labels, and the battle-number and boss banners. Item, spirit and pause
 * buttons forward their clicks to GameManager; Awake binds them and OnDestroy unbinds them. Awake
 * also records starting positions and the full bar width before anything changes them. Several
 * animations tween a 0-to-1 value with iTween.ValueTo on this object, whose "onupdate" string must
 * match a method name here.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestGUIGameViewController : MonoBehaviour
{
	[Serializable]
	public class StatusView
	{
		/// <summary>
		/// Static, so it is shared by every instance. Awake sets it from the status bar sprite's
		/// width, which becomes the width at full HP.
		/// </summary>
		public static float STATUS_BAR_MAX_WIDTH;

		public GameObject view;

		public tk2dSlicedSprite backgroundBorderSprite;

		public tk2dSlicedSprite statusBarSprite;

		public tk2dSlicedSprite statusBarDamageSprite;

		public tk2dTextMesh nameTextMesh;

		public tk2dTextMesh hpTextMesh;

		public tk2dTextMesh hpValueTextMesh;
	}

	public tk2dUIItem pauseButton;

	public QuestGUIGameViewController.StatusView statusView;

	public DamageView damageViewPlayer;

	public DamageView damageViewMonster;

	public HealView helaViewPlayer;

	public tk2dTextMesh pointTextMesh;

	public tk2dTextMesh goldTextMesh;

	public tk2dTextMesh droppedPointTextMesh;

	public tk2dTextMesh droppedGoldTextMesh;

	public tk2dTextMesh battleNumberTextMesh;

	public tk2dTextMesh bossTextMesh;

	public ConfusionAnimation confusionAnimation;

	/// <summary>
	/// Awake assigns indexes 0 to 3, so this array needs at least four buttons. The spirit loop
	/// follows the array's Length.
	/// </summary>
	public ItemButton[] itemButtons = new ItemButton[4];

	public SpiritButton[] spiritButtons = new SpiritButton[3];

	private static readonly float BattleNumberScale = 0.75f;

	private static readonly float BossTextScale = 2.5f;

	/// <summary>
	/// Base positions captured in Awake, so each floating label restarts from the same spot.
	/// </summary>
	private Vector3 defaultDroppedPointTextMeshPosition;

	private Vector3 defaultDroppedGoldTextMeshPosition;

	private void Awake()
	{
		this.defaultDroppedPointTextMeshPosition = this.droppedPointTextMesh.transform.position;
		this.defaultDroppedGoldTextMeshPosition = this.droppedGoldTextMesh.transform.position;
		// Must be read before UpdateHeroStatus first shrinks the bar.
		QuestGUIGameViewController.StatusView.STATUS_BAR_MAX_WIDTH = this.statusView.statusBarSprite.dimensions.x;
		this.pauseButton.OnClick += new Action(this.OnPauseButtonClick);
		this.droppedPointTextMesh.gameObject.SetActive(false);
		this.droppedGoldTextMesh.gameObject.SetActive(false);
		this.confusionAnimation.gameObject.SetActive(false);
		this.battleNumberTextMesh.gameObject.SetActive(false);
		this.bossTextMesh.gameObject.SetActive(false);
		this.itemButtons[0].itemId = "medical_herb";
		this.itemButtons[1].itemId = "elven_potion";
		this.itemButtons[2].itemId = "spirit_water";
		this.itemButtons[3].itemId = "goddess_charm";
		ItemButton[] itemButtons = this.itemButtons;
		for (int i = 0; i < itemButtons.Length; i++)
		{
			ItemButton itemButton = itemButtons[i];
			itemButton.uiItem.OnClickUIItem += new Action<tk2dUIItem>(this.OnItemClick);
		}
		for (int j = 0; j < this.spiritButtons.Length; j++)
		{
			// Button j gets the spirit at block index j.
			this.spiritButtons[j].spirit = GameData.Instance.SpiritAtBlockIndex(j);
			this.spiritButtons[j].OnClick += new SpiritButton.OnClickHandler(this.OnSpiritClick);
		}
	}

	private void OnDestroy()
	{
		this.pauseButton.OnClick -= new Action(this.OnPauseButtonClick);
		ItemButton[] itemButtons = this.itemButtons;
		for (int i = 0; i < itemButtons.Length; i++)
		{
			ItemButton itemButton = itemButtons[i];
			itemButton.uiItem.OnClickUIItem -= new Action<tk2dUIItem>(this.OnItemClick);
		}
		SpiritButton[] spiritButtons = this.spiritButtons;
		for (int j = 0; j < spiritButtons.Length; j++)
		{
			SpiritButton spiritButton = spiritButtons[j];
			spiritButton.OnClick -= new SpiritButton.OnClickHandler(this.OnSpiritClick);
		}
	}

	private void OnPauseButtonClick()
	{
		GameManager.Instance().PauseGame();
	}

	public IEnumerator UpdateHeroStatus(Hero hero, bool shake)
	{
		if (shake)
		{
			iTween.ShakePosition(this.statusView.view, iTween.Hash(new object[]
			{
				"x", 10f,
				"time", 1f
			}));
		}
		this.statusView.hpValueTextMesh.text = string.Format("{0} / {1}", hero.hp, hero.maxHp);
		// For example, a full width of 200 and an hpRatio of 0.4 give 80.
		float barWidth = QuestGUIGameViewController.StatusView.STATUS_BAR_MAX_WIDTH * hero.hpRatio;
		this.statusView.statusBarSprite.dimensions = new Vector2(barWidth, this.statusView.statusBarSprite.dimensions.y);
		Color color;
		// Red at zero or below, yellow under a quarter, white otherwise. The border, name and HP
		// texts all share the color.
		if (hero.hpRatio <= 0f)
		{
			color = Color.red;
		}
		else if (hero.hpRatio < 0.25f)
		{
			color = Color.yellow;
		}
		else
		{
			color = Color.white;
		}
		this.statusView.backgroundBorderSprite.color = color;
		this.statusView.nameTextMesh.color = color;
		this.statusView.hpTextMesh.color = color;
		this.statusView.hpValueTextMesh.color = color;
		this.statusView.nameTextMesh.Commit();
		this.statusView.hpTextMesh.Commit();
		this.statusView.hpValueTextMesh.Commit();
		yield return new WaitForSeconds(0.5f);
		// After half a second, the damage sprite tweens from its old width to the new bar width at
		// speed 20, through OnDamageBarWidthUpdate. This leaves a strip that shows the HP just
		// lost.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from", this.statusView.statusBarDamageSprite.dimensions.x,
			"to", this.statusView.statusBarSprite.dimensions.x,
			"speed", 20f,
			"onupdate", "OnDamageBarWidthUpdate"
		}));
		yield break;
	}

	private void OnDamageBarWidthUpdate(float width)
	{
		this.statusView.statusBarDamageSprite.dimensions = new Vector2(width, this.statusView.statusBarDamageSprite.dimensions.y);
	}

	public void DisplayPlayerDamage(int v)
	{
		base.StartCoroutine(this.damageViewPlayer.DisplayDamage(v));
	}

	public void DisplayMonsterDamage(int v)
	{
		base.StartCoroutine(this.damageViewMonster.DisplayDamage(v));
	}

	public void DisplayPlayerHeal(int v)
	{
		base.StartCoroutine(this.helaViewPlayer.DisplayHeal(v));
	}

	public void UpdatePointText(int point)
	{
		this.pointTextMesh.text = point.ToString();
		this.pointTextMesh.Commit();
	}

	public void UpdateGoldText(long gold)
	{
		this.goldTextMesh.text = gold.ToString();
		this.goldTextMesh.Commit();
	}

	public IEnumerator DisplayDroppedPointAndGold(Monster monster)
	{
		// Points are exp times PointPerExp. The point animation is not awaited, so both labels run
		// together and this finishes when the gold one does.
		base.StartCoroutine(this.DisplayPoint(monster.exp * GameManager.PointPerExp));
		yield return base.StartCoroutine(this.DisplayGold(monster.gold));
		yield break;
	}

	public IEnumerator DisplayPoint(int point)
	{
		yield return base.StartCoroutine(this.DisplayValue(point, this.droppedPointTextMesh, this.defaultDroppedPointTextMeshPosition));
		yield break;
	}

	public IEnumerator DisplayGold(int gold)
	{
		yield return base.StartCoroutine(this.DisplayValue(gold, this.droppedGoldTextMesh, this.defaultDroppedGoldTextMeshPosition));
		yield break;
	}

	private IEnumerator DisplayValue(int v, tk2dTextMesh textMesh, Vector3 defaultPosition)
	{
		textMesh.text = "+" + v;
		textMesh.Commit();
		textMesh.gameObject.SetActive(true);
		yield return base.StartCoroutine(this.DisplayDroppedTextMesh(textMesh, defaultPosition));
		yield return new WaitForSeconds(0.5f);
		textMesh.gameObject.SetActive(false);
		yield break;
	}

	private IEnumerator DisplayDroppedTextMesh(tk2dTextMesh textMesh, Vector3 defaultPosition)
	{
		// Starts 20 units below the captured position, then moves linearly to local y 0 at speed
		// 75.
		textMesh.transform.position = new Vector3(defaultPosition.x, defaultPosition.y - 20f, defaultPosition.z);
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"y", 0,
			"islocal", true,
			"speed", 75,
			"easetype", iTween.EaseType.linear
		}), delegate(Hashtable options)
		{
			iTween.MoveTo(textMesh.gameObject, options);
		}));
		yield break;
	}

	private void OnItemClick(tk2dUIItem sender)
	{
		ItemButton component = sender.GetComponent<ItemButton>();
		Item item = Item.FromId(component.itemId);
		GameManager.Instance().UseItem(item);
	}

	private void OnSpiritClick(SpiritButton sender)
	{
		// The spirit use runs as a coroutine on this object.
		base.StartCoroutine(GameManager.Instance().UseSpirit(sender.spirit, sender));
	}

	public IEnumerator AnimateConfusion()
	{
		yield return base.StartCoroutine(this.confusionAnimation.Animate());
		yield break;
	}

	public IEnumerator DisplayBattleNumber(int number, int total)
	{
		this.ChangeTextMeshAlpha(this.battleNumberTextMesh, 0f);
		this.battleNumberTextMesh.text = string.Format("Battle {0}/{1}", number, total);
		// Starts with a negative x scale. The show tween then sets x to v*0.75 as v goes 0 to 1,
		// with alpha following v.
		this.battleNumberTextMesh.scale = new Vector3(-QuestGUIGameViewController.BattleNumberScale, QuestGUIGameViewController.BattleNumberScale, 1f);
		this.battleNumberTextMesh.Commit();
		this.battleNumberTextMesh.gameObject.SetActive(true);
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"from", 0,
			"to", 1f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutQuad,
			"onupdate", "OnBattleNumberScaleUpdateToShow"
		}), delegate(Hashtable options)
		{
			iTween.ValueTo(base.gameObject, options);
		}));
		yield return new WaitForSeconds(0.5f);
		// The hide is not awaited, so DisplayBattleNumber returns while the banner fades out.
		base.StartCoroutine(this.HideBattleNumber());
		yield break;
	}

	private IEnumerator HideBattleNumber()
	{
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"from", 0,
			"to", 1f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInQuad,
			"onupdate", "OnBattleNumberScaleUpdateToHide"
		}), delegate(Hashtable options)
		{
			iTween.ValueTo(base.gameObject, options);
		}));
		this.battleNumberTextMesh.gameObject.SetActive(false);
		yield break;
	}

	private void OnBattleNumberScaleUpdateToShow(float v)
	{
		this.ChangeTextMeshAlpha(this.battleNumberTextMesh, v);
		float scale = v * QuestGUIGameViewController.BattleNumberScale;
		this.battleNumberTextMesh.scale = new Vector3(scale, QuestGUIGameViewController.BattleNumberScale, 1f);
		this.battleNumberTextMesh.Commit();
	}

	private void OnBattleNumberScaleUpdateToHide(float v)
	{
		this.ChangeTextMeshAlpha(this.battleNumberTextMesh, 1f - v);
		// As v goes 0 to 1, x scale grows from 0.75 to 3.75, y shrinks from 0.75 to 0, and alpha
		// drops from 1 to 0.
		float scale = (4f * v + 1f) * QuestGUIGameViewController.BattleNumberScale;
		this.battleNumberTextMesh.scale = new Vector3(scale, QuestGUIGameViewController.BattleNumberScale * (1f - v), 1f);
		this.battleNumberTextMesh.Commit();
	}

	private void ChangeTextMeshAlpha(tk2dTextMesh textMesh, float v)
	{
		Color color = textMesh.color;
		color.a = v;
		// No Commit here; every caller commits after changing alpha.
		textMesh.color = color;
	}

	public IEnumerator DisplayBossText()
	{
		this.ChangeTextMeshAlpha(this.bossTextMesh, 0f);
		this.bossTextMesh.scale = new Vector3(0f, 0f, 1f);
		this.bossTextMesh.Commit();
		this.bossTextMesh.gameObject.SetActive(true);
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"from", 0,
			"to", 1f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutQuad,
			"onupdate", "OnBossTextScaleUpdate"
		}), delegate(Hashtable options)
		{
			iTween.ValueTo(base.gameObject, options);
		}));
		yield return new WaitForSeconds(0.5f);
		base.StartCoroutine(this.HideBossText());
		yield break;
	}

	private IEnumerator HideBossText()
	{
		// Continues the same update method from 1 to 2, so the banner keeps growing while it fades
		// out.
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"from", 1f,
			"to", 2f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInQuad,
			"onupdate", "OnBossTextScaleUpdate"
		}), delegate(Hashtable options)
		{
			iTween.ValueTo(base.gameObject, options);
		}));
		this.bossTextMesh.gameObject.SetActive(false);
		yield break;
	}

	private void OnBossTextScaleUpdate(float v)
	{
		// Alpha rises with v up to 1, then falls as 2-v. For example, v=1.5 gives alpha 0.5 and
		// scale 3.75, and v=2 gives alpha 0 and scale 5.
		this.ChangeTextMeshAlpha(this.bossTextMesh, (v > 1f) ? (2f - v) : v);
		float scale = v * QuestGUIGameViewController.BossTextScale;
		this.bossTextMesh.scale = new Vector3(scale, scale, 1f);
		this.bossTextMesh.Commit();
	}
}
