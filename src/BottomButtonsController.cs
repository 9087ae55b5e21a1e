/*
 * Bottom bar with shop, play and preferences buttons. The Type set in the inspector picks both the
 * play button's label and where a play tap goes: the dungeon list, or straight into a quest for
 * the dungeon already chosen.
 */
using UnityEngine;

public class BottomButtonsController : MonoBehaviour {
	public enum Type {
		ToSelectDungeon,
		ToGoQuest
	};
	
	public tk2dUIItem shopButton;
	public tk2dUIItem playButton;
	public tk2dTextMesh playButtonTextMesh;
	public tk2dUIItem preferenceButton;
	public Type type;
	
	private void Awake() {
		shopButton.OnClick += OnShopButtonClick;
		playButton.OnClick += OnPlayButtonClick;
		preferenceButton.OnClick += OnPreferenceButtonClick;
		// The same Type drives the label here and the action in OnPlayButtonClick; a value not
		// handled in both only logs an error.
		switch (type) {
		case Type.ToSelectDungeon:
			playButtonTextMesh.text = Utils.Translate("Button.Dungeon");
			break;
		case Type.ToGoQuest:
			playButtonTextMesh.text = Utils.Translate("Button.Play");
			break;
		default:
			Debug.LogError("Unknown Type: " + type);
			break;
		}
		playButtonTextMesh.Commit();
	}
	
	private void OnDestroy() {
		shopButton.OnClick -= OnShopButtonClick;
		playButton.OnClick -= OnPlayButtonClick;
		preferenceButton.OnClick -= OnPreferenceButtonClick;
	}
	
	private void OnShopButtonClick() {
		MainUIManager.Instance().PresentShopView();
	}
	
	private void OnPlayButtonClick() {
		switch (type) {
		case Type.ToSelectDungeon:
			MainUIManager.Instance().PresentSelectDungeonView();
			break;
		case Type.ToGoQuest:
			// GoToQuest needs a dungeon picked earlier through PresentSelectItemsView, otherwise
			// it only logs an error.
			MainUIManager.Instance().GoToQuest();
			break;
		default:
			Debug.LogError("Unknown Type: " + type);
			break;
		}
	}
	
	private void OnPreferenceButtonClick() {
		MainUIManager.Instance().PresentPreferenceView();
	}
}
