/*
 * Runs the number-panel tapping puzzle. DisplayPannels gives the child panels a shuffled set of
 * distinct numbers, and the player must tap them in ascending order. A correct tap hides the
 * panel, advances nextNumber and grows the combo, and the combo is added to GameManager's point. A
 * wrong tap shakes the panels, reports the failure and resets the combo. The class also drives the
 * enemy attack bar, the tips banner and the panel rotation, which RotatePannels and
 * ResetPannelsRotation coordinate through the isPannelsRotating flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestGUIBottomViewController : MonoBehaviour
{
	/// <summary>
	/// Exclusive upper bound for panel numbers: one more than the panel count, set in Awake. For
	/// example, 9 panels give 10, so the numbers run 1 to 9.
	/// </summary>
	private static int MAX_NUMBER;

	private int _comboCount;

	private bool isPannelsRotating;

	public GameObject pannels;

	public GameObject pannelsAnchor;

	public tk2dSlicedSprite emenyAttackBar;

	public tk2dTextMesh nextNumberTextMesh;

	public tk2dTextMesh comboTextMesh;

	public GameObject tips;

	public tk2dTextMesh tipTextMesh;

	public string tmpMessageKey;

	public CharacterLines characterLines;

	public float testTapSpeed = 0.5f;

	/// <summary>
	/// The number the next correct tap must match. It stays -1 until DisplayPannels sets it to 1.
	/// </summary>
	private int nextNumber = -1;

	/// <summary>
	/// Width of the enemy attack bar when UpdateEnemyAttackBar gets 100.
	/// </summary>
	private static float MAX_ENEMY_ATTACKBAR_X = 632f;

	/// <summary>
	/// Assigning through this property also refreshes or hides the combo label, so the count and
	/// the text stay in step.
	/// </summary>
	private int comboCount
	{
		get
		{
			return this._comboCount;
		}
		set
		{
			this._comboCount = value;
			this.UpdateComboCountText(value);
		}
	}

	private void Awake()
	{
		this.isPannelsRotating = false;
		this.pannels.SetActive(true);
		this.tips.SetActive(true);
		// The tips banner starts collapsed to zero height, so that ToggleTips(true) can grow it.
		this.tips.transform.localScale = new Vector3(1f, 0f, 1f);
		QuestGUIBottomViewController.MAX_NUMBER = this.pannels.transform.childCount + 1;
		this.UpdateEnemyAttackBar(0f);
		this.comboCount = 0;
		// OnDestroy unbinds these same handlers.
		this.ToggleHandlers(true);
		this.ToggleNextNumberActive(false);
		this.characterLines.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		this.ToggleHandlers(false);
	}

	private void ToggleHandlers(bool toBind)
	{
		foreach (Transform childTransform in this.pannels.transform)
		{
			tk2dUIItem component = childTransform.GetComponent<tk2dUIItem>();
			if (toBind)
			{
				component.OnDownUIItem += new Action<tk2dUIItem>(this.OnPannelDown);
			}
			else
			{
				component.OnDownUIItem -= new Action<tk2dUIItem>(this.OnPannelDown);
			}
		}
	}

	private void OnPannelDown(tk2dUIItem item)
	{
		NumberPanel component = item.GetComponent<NumberPanel>();
		int number = component.Number();
		if (number == this.nextNumber)
		{
			base.StartCoroutine(AudioManager.PlayClip("panelOK", false));
			base.StartCoroutine(component.Hide());
			this.nextNumber++;
			// Reaching MAX_NUMBER means every panel was tapped in order. With 9 panels, the tap on
			// 9 makes nextNumber 10, which ends the round.
			if (this.nextNumber == QuestGUIBottomViewController.MAX_NUMBER)
			{
				GameManager.Instance().DidTouchPannelsFinish();
			}
			this.UpdateNextNumber();
			this.comboCount++;
			// The combo is incremented before it is added, so three correct taps in a row add
			// 1+2+3 = 6 points.
			GameManager.Instance().point += this.comboCount;
		}
		else
		{
			base.StartCoroutine(AudioManager.PlayClip("panelNG", false));
			iTween.ShakePosition(this.pannels, iTween.Hash(new object[]
			{
				"x", 7.5f,
				"time", 0.75f
			}));
			GameManager.Instance().FailedToTouchNumber();
			this.comboCount = 0;
		}
	}

	public void UpdateEnemyAttackBar(float value)
	{
		// The value is a percentage of MAX_ENEMY_ATTACKBAR_X, so 50 gives 316. The bar object is
		// hidden whenever the width comes out at zero or less.
		this.emenyAttackBar.dimensions = new Vector2(QuestGUIBottomViewController.MAX_ENEMY_ATTACKBAR_X * (value / 100f), this.emenyAttackBar.dimensions.y);
		this.emenyAttackBar.gameObject.SetActive(this.emenyAttackBar.dimensions.x > 0f);
	}

	public IEnumerator ToggleTips(bool toShow)
	{
		if (toShow)
		{
			Tip tip = Tip.RandomTip();
			if (tip != null)
			{
				this.tipTextMesh.text = tip.description;
				this.tipTextMesh.Commit();
			}
		}
		// The banner starts at the opposite height (0 when showing, 1 when hiding), then the tween
		// scales y to the target. If RandomTip returns null, the previous tip text stays.
		this.tips.transform.localScale = new Vector3(1f, (!toShow) ? 1 : 0, 1f);
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"time", 0.3f,
			"y", (float)((!toShow) ? 0 : 1),
			"easetype", toShow ? iTween.EaseType.easeInQuad : iTween.EaseType.easeOutQuad
		}), delegate(Hashtable options)
		{
			iTween.ScaleTo(this.tips, options);
		}));
		yield break;
	}

	public IEnumerator DisplayPannels()
	{
		this.nextNumber = 1;
		this.UpdateNextNumber();
		ArrayList numbers = new ArrayList();
		this.pannelsAnchor.transform.localRotation = Quaternion.identity;
		foreach (Transform childTransform in this.pannels.transform)
		{
			int number;
			do
			{
				// Random.Range with ints excludes its upper bound, so draws fall in
				// 1..MAX_NUMBER-1. Repeats are redrawn, so N panels end up with a permutation of
				// 1..N, and the loop always finds a free value.
				number = UnityEngine.Random.Range(1, QuestGUIBottomViewController.MAX_NUMBER);
			}
			while (numbers.IndexOf(number) != -1);
			numbers.Add(number);
			NumberPanel pannel = childTransform.GetComponent<NumberPanel>();
			base.StartCoroutine(pannel.Display(number));
		}
		// Panels display in their own coroutines, so this polls once per frame until every one
		// reports displayed.
		while (!this.IsAllPanelsDisplayed())
		{
			yield return null;
		}
		yield break;
	}

	private bool IsAllPanelsDisplayed()
	{
		return this.IsAllPanelsSameStatus(true);
	}

	private void UpdateNextNumber()
	{
		if (this.nextNumber < QuestGUIBottomViewController.MAX_NUMBER)
		{
			this.nextNumberTextMesh.text = "Next: " + this.nextNumber;
			this.nextNumberTextMesh.Commit();
			this.ToggleNextNumberActive(true);
		}
		else
		{
			this.ToggleNextNumberActive(false);
		}
	}

	private void ToggleNextNumberActive(bool active)
	{
		this.nextNumberTextMesh.gameObject.SetActive(active);
	}

	public void HideAllPanels()
	{
		foreach (Transform childTransform in this.pannels.transform)
		{
			// Inactive panels are skipped and get no Hide call.
			if (!childTransform.gameObject.activeSelf)
			{
				continue;
			}
			NumberPanel component = childTransform.GetComponent<NumberPanel>();
			base.StartCoroutine(component.Hide());
		}
	}

	public bool IsAllPanelsHidden()
	{
		return this.IsAllPanelsSameStatus(false);
	}

	private bool IsAllPanelsSameStatus(bool isDisplayed)
	{
		foreach (Transform childTransform in this.pannels.transform)
		{
			NumberPanel component = childTransform.GetComponent<NumberPanel>();
			// Returns false at the first panel whose displayed state differs from the one asked
			// for. With no panels it returns true.
			if ((isDisplayed && !component.IsDisplayed()) || (!isDisplayed && component.IsDisplayed()))
			{
				return false;
			}
		}
		return true;
	}

	private IEnumerator TestTouchPannels()
	{
		yield return new WaitForSeconds(0.5f);
		// Simulates taps in ascending order, one every testTapSpeed seconds, by calling
		// OnPannelDown directly, so scoring and sounds run as for real taps.
		int number = 1;
		while (number < QuestGUIBottomViewController.MAX_NUMBER)
		{
			foreach (Transform childTransform in this.pannels.transform)
			{
				NumberPanel pannel = childTransform.GetComponent<NumberPanel>();
				if (pannel.Number() == number)
				{
					this.OnPannelDown(childTransform.GetComponent<tk2dUIItem>());
					number++;
					break;
				}
			}
			yield return new WaitForSeconds(this.testTapSpeed);
		}
		yield break;
	}

	private void UpdateComboCountText(int count)
	{
		if (count == 0)
		{
			this.comboTextMesh.gameObject.SetActive(false);
		}
		else
		{
			this.comboTextMesh.text = "Combo: " + count;
			this.comboTextMesh.Commit();
			this.comboTextMesh.gameObject.SetActive(true);
		}
	}

	public IEnumerator RotatePannels()
	{
		this.isPannelsRotating = true;
		// The integer range excludes 4, so the turn is 90, 180 or 270 degrees.
		int random = UnityEngine.Random.Range(1, 4);
		this.pannelsAnchor.transform.localRotation = Quaternion.identity;
		// One whole turn back to upright, backwards for the three-quarter turn, before the main turn.
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"z", (random != 3) ? 1 : -1,
			"time", 0.2f,
			"easetype", iTween.EaseType.linear
		}), delegate(Hashtable options)
		{
			iTween.RotateBy(this.pannelsAnchor, options);
		}));
		float rotation = random * 90f;
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"z", rotation - 1f,
			"islocal", true,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutQuad
		}), delegate(Hashtable options)
		{
			iTween.RotateTo(this.pannelsAnchor, options);
		}));
		// The tween stops one degree short of the target, so the angle is set exactly here before
		// the flag clears.
		this.pannelsAnchor.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
		this.isPannelsRotating = false;
		yield break;
	}

	public IEnumerator ResetPannelsRotation()
	{
		// Waits for any running RotatePannels to finish, so two tweens never drive the anchor at
		// once.
		while (this.isPannelsRotating)
		{
			yield return null;
		}
		yield return base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"rotation", Vector3.zero,
			"islocal", true,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutQuad
		}), delegate(Hashtable options)
		{
			iTween.RotateTo(this.pannelsAnchor, options);
		}));
		this.pannelsAnchor.transform.localRotation = Quaternion.identity;
		yield break;
	}

	public IEnumerator DisplayCharacterLines(Monster monster, bool before)
	{
		// Picks the before or after lines; a null string skips speaking entirely.
		string lines = (!before) ? monster.linesAfter : monster.linesBefore;
		if (lines != null)
		{
			yield return base.StartCoroutine(this.characterLines.Speak(monster.name, lines));
		}
		yield break;
	}

	public IEnumerator DisplayMessage(string message, float offsetY)
	{
		yield return base.StartCoroutine(this.characterLines.Message(message, offsetY));
		yield break;
	}
}
