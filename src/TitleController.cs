/*
 * Title screen. The title drops in from above, then the subtitles fade in. A touch anywhere plays
 * the start sound and loads the main scene, and shows the ad banner unless ads were removed by
 * purchase.
 */
using UnityEngine;
using System.Collections;

public class TitleController : MonoBehaviour {
	public tk2dUIItem background;
	public float speed = 75f;
	public float offset = 200f;
	public GameObject title;
	public GameObject[] subtitles;
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public UniRate uniRate;

	/// <summary>
	/// Final Y of the title, saved before Awake lifts it by offset so Start can drop it back here.
	/// </summary>
	private float titlePositionY;

	private void Awake() {
		Time.timeScale = 1;
		// UniRate
		MyApplication app = Utils.FindToGenerate<MyApplication>();
		app.SetupUniRate(uniRate);

		background.OnDownUIItem += OnTouchScreen;
		titlePositionY = title.transform.position.y;
		title.transform.position = new Vector3 (
			title.transform.position.x,
			title.transform.position.y + offset,
			title.transform.position.z
		);
		// Subtitles start invisible and fade in after the title lands.
		SetSubtitlesAlpha(0);
	}

	private void SetSubtitlesAlpha(float alpha) {
		foreach (GameObject subtitle in subtitles) {
			tk2dTextMesh textMesh = subtitle.GetComponent<tk2dTextMesh>();
			Color color = textMesh.color;
			color.a = alpha;
			textMesh.color = color;
			textMesh.Commit();
		}
	}
	
	private void OnDestroy() {
		background.OnDownUIItem -= OnTouchScreen;
	}
	
	private void OnTouchScreen(tk2dUIItem sender) {
		// Disabling the touch area stops repeated taps from starting several scene loads.
		sender.enabled = false;
		if (BillingUtils.Instance.IsRemoveAdPurchased == false)
		{
			TQPlugin.ToggleAdBanner(true);
		}
		StartCoroutine(LoadMainScene());
	}

	private IEnumerator LoadMainScene() {
		// The scene loads only after the start sound has finished.
		yield return StartCoroutine(AudioManager.PlayClip("buttonStartGame", false));
		LoadSceneManager.LoadMainScene();
	}

	/// <summary>
	/// Awake always runs first, so titlePositionY is already saved when the drop starts.
	/// </summary>
	private IEnumerator Start() {
		yield return StartCoroutine(iTweenCoroutinizer.Run("titleDown", iTween.Hash(
			"y", titlePositionY,
			"speed", speed,
			"easeType", easeType),
			delegate(Hashtable options) {
				iTween.MoveTo(title, options);
			}
		));
		// Fades the subtitles from 0 to 1 over one second through OnSubtitleUpdate, which iTween
		// calls by the name given in "onupdate".
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0,
			"to", 1,
			"time", 1,
			"onupdate", "OnSubtitleUpdate")
		);
	}

	private void OnSubtitleUpdate(float value) {
		SetSubtitlesAlpha(value);
	}
}
