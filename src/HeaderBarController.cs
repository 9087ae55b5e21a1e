/*
 * Header that shows the current gold and gem counts and redraws them whenever the game data
 * reports a change to either.
 */
using UnityEngine;

public class HeaderBarController : MonoBehaviour {

	public tk2dTextMesh goldTextMesh;
	public tk2dTextMesh gemTextMesh;

	private void Awake() {
		UpdateGoldText();
		UpdateGemText();
		GameData.Instance.DidGoldChange += UpdateGoldText;
		GameData.Instance.DidGemChange += UpdateGemText;
	}

	/// <summary>
	/// Unsubscribes so the shared game data does not call into meshes that have been destroyed.
	/// </summary>
	private void OnDestroy() {
		GameData.Instance.DidGoldChange -= UpdateGoldText;
		GameData.Instance.DidGemChange -= UpdateGemText;
	}

	public void UpdateGoldText() {
		goldTextMesh.text = GameData.Instance.gold.ToString();
		goldTextMesh.Commit();
	}

	public void UpdateGemText() {
		gemTextMesh.text = GameData.Instance.gem.ToString();
		gemTextMesh.Commit();
	}
}
