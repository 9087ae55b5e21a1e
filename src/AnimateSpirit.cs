/*
 * Makes a spirit sprite sway side to side and rock back and forth forever. The optional random
 * delay keeps several spirits from moving in step, and the swing size comes either from the
 * sprite's scale or from the public fields.
 */
using UnityEngine;
using System.Collections;

public class AnimateSpirit : MonoBehaviour {

	public bool randomDelay = true;
	public bool autoScale = true;
	public float move = 7;
	public float rotation = 5;

	private tk2dSprite spiritSprite;

	private void Awake() {
		spiritSprite = GetComponent<tk2dSprite>();
	}

	private void Start() {
		StartCoroutine(Animate());
	}

	private IEnumerator Animate() {
		if (randomDelay) {
			yield return new WaitForSeconds(Random.value);
		}
		float move, rotation;
		if (autoScale && spiritSprite != null) {
			// With autoScale the public move and rotation fields are ignored: a sprite scale of
			// 0.32 gives scale 1, so a 5 unit swing and 5 degrees, while 0.64 gives 10 and 10.
			float scale = (spiritSprite.scale.x / 0.32f);
			move = 5f * scale;
			rotation = 5f * scale;
		}
		else {
			move = this.move;
			rotation = this.rotation;
		}
		float time = 0.8f;
		iTween.EaseType easeType = iTween.EaseType.easeInOutQuad;
		Vector3 prePosition = transform.localPosition;
		// The sprite starts at one end of the swing, so the ping-pong tween below runs evenly on
		// both sides of the original position.
		transform.localPosition = new Vector3(prePosition.x - move, prePosition.y, prePosition.z);
		transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
		iTween.MoveTo(gameObject, iTween.Hash(
			"time", time,
			"x", prePosition.x + move,
			"islocal", true,
			"looptype", iTween.LoopType.pingPong,
			"easetype", easeType
		));
		iTween.RotateTo(gameObject, iTween.Hash(
			"time", time,
			"z", -rotation,
			"islocal", true,
			"looptype", iTween.LoopType.pingPong,
			"easetype", easeType
		));
	}

	/// <summary>
	/// Destroying the iTween components stops the endless loops, and then this script is removed
	/// too.
	/// </summary>
	public void Remove() {
		foreach (iTween tween in GetComponents<iTween>()) {
			Destroy(tween);
		}
		Destroy(this);
	}
}
