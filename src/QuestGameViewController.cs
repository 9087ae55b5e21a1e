/*
 * Runs the 3D side of a quest. While isMoving is set, Update bobs the camera and advances it.
 * MoveToBattle walks through a dungeon's monsters in order; for each one it stops walking, shows
 * the banners, places the monster ahead of the camera and awaits GameManager's battle before
 * walking on. ResizeGameView fits the camera viewport to the top band of the letterboxed GUI area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestGameViewController : MonoBehaviour
{
	private static readonly float height = 260f;

	private static readonly float WALK_HEIGHT_SCALE = 0.06f;

	private static readonly float WALK_SPEED_X = 2.9f;

	private static readonly float WALK_SPEED_Y = 8.5f;

	public Camera gameCamera;

	public MultipleParticles encounterParticles;

	public MultipleParticles destroyParticles;

	private float originalGameCameraPositionY;

	public MonsterAnchor monsterAnchor;

	public GameObject goldCoins;

	private bool isMoving = true;

	private void Awake()
	{
		this.originalGameCameraPositionY = this.gameCamera.transform.position.y;
		this.ResizeGameView();
		this.goldCoins.SetActive(false);
	}

	private void Update()
	{
		if (this.isMoving)
		{
			Vector3 position = this.gameCamera.transform.position;
			// Height bobs ±0.06 around the starting y as a sine at 8.5 rad/s, while z advances 2.9
			// units per second.
			position.y = this.originalGameCameraPositionY + QuestGameViewController.WALK_HEIGHT_SCALE * Mathf.Sin(Time.time * QuestGameViewController.WALK_SPEED_Y);
			position.z += Time.deltaTime * QuestGameViewController.WALK_SPEED_X;
			this.gameCamera.transform.position = position;
		}
	}

	private void ResizeGameView()
	{
		Vector2 guiSize = MyApplication.GUI_SIZE;
		// Uniform fit scale, with the vertical letterbox margin split evenly. For a 640×960 GUI on
		// a 640×1136 screen: scale 1, margin 88, and a 260-pixel view from 788 up, giving rect y
		// 0.694 and height 0.229.
		float scale = Mathf.Min(Screen.width / guiSize.x, Screen.height / guiSize.y);
		float guiHeight = scale * guiSize.y;
		float marginY = (Screen.height - guiHeight) / 2f;
		if (marginY < 0f)
		{
			marginY = 0f;
		}
		float viewHeight = scale * QuestGameViewController.height;
		float viewBottom = Screen.height - (marginY + viewHeight);
		float rectY = viewBottom / Screen.height;
		float rectHeight = viewHeight / Screen.height;
		float viewWidth = scale * guiSize.x;
		float rectWidth = viewWidth / Screen.width;
		this.gameCamera.rect = new Rect((1f - rectWidth) / 2f, rectY, rectWidth, rectHeight);
	}

	public Monster currentMonster
	{
		get
		{
			return this.monsterAnchor.monster;
		}
	}

	public IEnumerator MoveToBattle(Dungeon dungeon)
	{
		foreach (Monster monster in dungeon.monsters)
		{
			Debug.Log(monster.name);
			int index = Array.IndexOf<Monster>(dungeon.monsters, monster);
			// The last monster in the array is the boss: it gets the boss banner, and no tips
			// follow it.
			bool isBoss = index == dungeon.monsters.Length - 1;
			// The camera walks for three seconds before each encounter.
			yield return new WaitForSeconds(3f);
			this.isMoving = false;
			yield return base.StartCoroutine(GameManager.Instance().ToggleTips(false));
			AudioManager.PlayLoopableClip(dungeon.BGMForMonster(monster));
			yield return base.StartCoroutine(GameManager.Instance().DisplayBattleNumber(monster, dungeon));
			if (isBoss)
			{
				yield return base.StartCoroutine(GameManager.Instance().DisplayBossText());
			}
			this.monsterAnchor.SetMonster(dungeon, monster);
			yield return base.StartCoroutine(this.DisplayMonster());
			yield return base.StartCoroutine(GameManager.Instance().StartBattle(monster, index));
			this.isMoving = true;
			// Walking resumes and the anchor is cleared after each battle ends.
			this.monsterAnchor.SetMonster(dungeon, null);
			if (!isBoss)
			{
				yield return base.StartCoroutine(GameManager.Instance().ToggleTips(true));
			}
		}
		yield break;
	}

	private IEnumerator DisplayMonster()
	{
		// Puts the monster 9 units ahead along the camera's forward axis, keeps the anchor's own
		// height, and turns it to face the camera.
		Vector3 position = this.gameCamera.transform.position + this.gameCamera.transform.forward * 9f;
		this.monsterAnchor.transform.position = new Vector3(position.x, this.monsterAnchor.transform.position.y, position.z);
		this.monsterAnchor.transform.LookAt(this.gameCamera.transform);
		// The encounter particles are not awaited; the monster appears one second after they
		// start.
		base.StartCoroutine(GameManager.Instance().PlayEncounterParticle());
		yield return new WaitForSeconds(1f);
		yield return base.StartCoroutine(this.monsterAnchor.DisplayMonster());
		yield break;
	}

	public void StartMonsterAttackGauge()
	{
		this.monsterAnchor.paused = false;
	}

	public void PauseMonsterAttackGauge()
	{
		this.monsterAnchor.paused = true;
	}

	public IEnumerator VanishMonster()
	{
		yield return base.StartCoroutine(this.monsterAnchor.Vanish());
		yield break;
	}

	public void AnimateMonsterAttack()
	{
		base.StartCoroutine(this.monsterAnchor.AnimateAttack());
	}

	public void IncreaseMonsterAttackGauge(float v)
	{
		this.monsterAnchor.IncreaseAttackGauge(v);
	}

	public IEnumerator PlayEncounterParticle()
	{
		yield return base.StartCoroutine(this.encounterParticles.Play());
		yield break;
	}

	public IEnumerator PlayDestroyParticle()
	{
		yield return base.StartCoroutine(this.destroyParticles.Play());
		yield break;
	}

	public void ToggleGoldCoins(bool toShow)
	{
		if (toShow)
		{
			// Uses the same spot ahead of the camera where DisplayMonster placed the monster.
			Vector3 position = this.gameCamera.transform.position + this.gameCamera.transform.forward * 9f;
			this.goldCoins.transform.position = new Vector3(position.x, this.goldCoins.transform.position.y, position.z);
		}
		this.goldCoins.SetActive(toShow);
	}
}
