/*
 * Display fades in a background sprite over two seconds and plays the game-over clip so that it
 * ends when the fade does.
 */
using System.Collections;
using UnityEngine;

public class QuestGameOverViewController : MonoBehaviour
{
	public tk2dSlicedSprite backgroundSprite;

	private void Awake()
	{
		this.UpdateBackgroundAlpha(0f);
		this.backgroundSprite.gameObject.SetActive(false);
	}

	public IEnumerator Display()
	{
		this.backgroundSprite.gameObject.SetActive(true);
		float time = 2f;
		base.StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(new object[]
		{
			"time", time,
			"from", 0,
			"to", 1,
			"onupdate", "UpdateBackgroundAlpha",
			"easetype", iTween.EaseType.easeInOutCubic
		}), delegate(Hashtable options)
		{
			iTween.ValueTo(base.gameObject, options);
		}));
		// The wait is the fade time minus the clip length. For example, a 0.5-second clip starts
		// 1.5 seconds into the fade.
		yield return new WaitForSeconds(time - AudioManager.ClipLength("gameOver"));
		yield return base.StartCoroutine(AudioManager.PlayClip("gameOver", false));
		yield break;
	}

	private void UpdateBackgroundAlpha(float v)
	{
		Color color = this.backgroundSprite.color;
		color.a = v;
		this.backgroundSprite.color = color;
	}
}
