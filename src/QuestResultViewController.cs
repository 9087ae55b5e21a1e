/*
 * Shows the outcome of a finished quest. UpdateWithResult must run before presentation: it stores
 * the StatusUpdateResult, shows the old best score and the dungeon name, and zeroes the counters.
 * DidPresent then starts a one-time coroutine that counts point, gold, exp and exp-to-next up from
 * zero and bounces the best score on a new record. It then chains the first-clear bonus alert, the
 * level-up alert and, after clearing the last dungeon, the ending sequence.
 */
using UnityEngine;
using System.Collections;

public class QuestResultViewController : BaseViewController {
	public LevelUpAlertViewController levelUpAlertViewController;

	public tk2dUIItem debugButton;

	public tk2dTextMesh dungeonTextMesh;
	public tk2dTextMesh bestPointTextMesh;
	public tk2dTextMesh pointTextMesh;
	public tk2dTextMesh goldTextMesh;
	public tk2dTextMesh expTextMesh;
	public tk2dTextMesh expToNextTextMesh;

	public EndingParameter endingParameterPrefab;

	private StatusUpdateResult result;
	/// <summary>
	/// Set when the animation starts, so a later presentation does not replay it.
	/// </summary>
	private bool animated;

	protected override void Awake(){
		base.Awake();

		animated = false;

		debugButton.gameObject.SetActive(Debug.isDebugBuild);
		if(Debug.isDebugBuild){
			debugButton.OnClick += OnDebugButtonClick;
		}
	}

	private void OnDestroy(){
		if(Debug.isDebugBuild){
			debugButton.OnClick -= OnDebugButtonClick;
		}
	}

	private void OnDebugButtonClick(){
		// LevelUp runs only in debug builds, repeating the guard used when subscribing.
		if(Debug.isDebugBuild){
			GameData.Instance.LevelUp();
		}
	}

	public void UpdateWithResult(StatusUpdateResult result){
		this.result = result;

		bestPointTextMesh.text = result.oldBestScore.ToString();
		bestPointTextMesh.Commit();

		dungeonTextMesh.text = result.dungeon.name;
		dungeonTextMesh.Commit();

		pointTextMesh.text = "0";
		pointTextMesh.Commit();
		goldTextMesh.text = "0";
		goldTextMesh.Commit();
		expTextMesh.text = "0";
		expTextMesh.Commit();
		expToNextTextMesh.text = "0";
		expToNextTextMesh.Commit();
	}

	protected override void DidPresent(){
		base.DidPresent();
		if(result == null){
			Debug.LogError("No Result");
			return;
		}
		if(animated){
			Debug.LogWarning("Already Animated");
			return;
		}
		animated = true;

		StartCoroutine(AnimateTexts());
	}

	private IEnumerator AnimateTexts(){
		// Points finish counting first. Gold and exp-to-next start together with exp, and the
		// alerts wait only for the exp count to finish.
		yield return StartCoroutine(AnimateTextNumber(pointTextMesh, result.point));

		// Only a strictly higher score counts as a record; equalling the old best leaves the text
		// unchanged.
		if(result.point > result.oldBestScore){
			bestPointTextMesh.text = result.point.ToString();
			bestPointTextMesh.Commit();
			StartCoroutine(BounceTextMesh(bestPointTextMesh));
		}

		int expToNext = result.expToNext;

		StartCoroutine(AnimateTextNumber(goldTextMesh, (int)result.gold));

		// An exp-to-next of 0 or less leaves its text at "0".
		if(expToNext > 0){
			StartCoroutine(AnimateTextNumber(expToNextTextMesh, result.expToNext));
		}

		yield return StartCoroutine(AnimateTextNumber(expTextMesh, result.exp));

		// Final step shared by every branch; the ending starts only when the last dungeon was
		// cleared.
		System.Action moveToEnding = () => {
			if(result.isClear && result.dungeon.isLastDungeon){
				StartCoroutine(MoveToEnding());
			}
		};

		if(result.isFirstClear){
			string message = Utils.Translate("ClearBonus") + "\n\n";
			int gems = result.gemsForFirstClear;
			// A gem count above 1 uses the plural format, for example 3 gems; 1 or fewer uses the
			// single-gem label.
			if(gems > 1){
				message += string.Format(Utils.Translate("Format.LevelUpMessageMultipleGems"), gems);
			} else {
				message += Utils.Translate("Label.LevelUpMessageSingleGem");
			}
			// The level-up alert, if any, waits until this alert's dismissal callback.
			MainUIManager.Instance().ShowMessageAlertView(Utils.Translate("Congratulations"), message, null, () => {
				if(result.isLevelUp){
					StartCoroutine(ShowLevelUpAlertView(moveToEnding));
				} else {
					moveToEnding();
				}
			});
		} else if(result.isLevelUp){
			StartCoroutine(ShowLevelUpAlertView(moveToEnding));
		} else {
			moveToEnding();
		}
	}

	/// <summary>
	/// Tweens a value linearly from 0 to number over 0.75 s on this GameObject and writes its
	/// Convert.ToInt32 value into mesh on each update. iTweenCoroutinizer.Run receives the options
	/// and starts ValueTo through the delegate.
	/// </summary>
	private IEnumerator AnimateTextNumber(tk2dTextMesh mesh, int number){
		yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
			"from", 0,
			"to", number,
			"time", 0.75f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<object>)delegate(object newVal) {
				mesh.text = System.Convert.ToInt32(newVal).ToString();
				mesh.Commit();
			}),
			delegate(Hashtable options) {
				iTween.ValueTo(gameObject, options);
			}));
	}

	/// <summary>
	/// Waits one second, passes the result to the alert and attaches didDismiss to its DidDismiss
	/// before showing it.
	/// </summary>
	private IEnumerator ShowLevelUpAlertView(System.Action didDismiss){
		yield return new WaitForSeconds(1);
		levelUpAlertViewController.result = result;
		if(didDismiss != null){
			levelUpAlertViewController.DidDismiss += didDismiss;
		}
		ShowAlertView(levelUpAlertViewController);
	}

	/// <summary>
	/// Resets the scale to 1, then scales to (1.2, 2.0, 1.0) and back, 0.25 s each way, easing in
	/// and then out.
	/// </summary>
	private IEnumerator BounceTextMesh(tk2dTextMesh textMesh){
		textMesh.transform.localScale = Vector3.one;
		float time = 0.25f;

		yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
			"time", time,
			"scale", new Vector3(1.2f, 2.0f, 1.0f),
			"easetype", iTween.EaseType.easeInCirc),
			delegate(Hashtable options) {
				iTween.ScaleTo(textMesh.gameObject, options);
			}));

		yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
			"time", time,
			"scale", Vector3.one,
			"easetype", iTween.EaseType.easeOutCirc),
			delegate(Hashtable options) {
				iTween.ScaleTo(textMesh.gameObject, options);
			}));
	}

	/// <summary>
	/// Shows two line alerts one after the other, waiting for each, then instantiates
	/// EndingParameter and calls MoveToEnding on it.
	/// </summary>
	private IEnumerator MoveToEnding(){
		yield return StartCoroutine(MainUIManager.Instance().ShowLinesAlertView(
			Utils.Translate("King"),
			Utils.Translate("Lines.EndingKing")));

		yield return StartCoroutine(MainUIManager.Instance().ShowLinesAlertView(
			Utils.Translate("Lines.EndingMessage")));

		EndingParameter parameter = Instantiate(endingParameterPrefab) as EndingParameter;
		parameter.MoveToEnding();
	}
}
