/*
 * Spirit detail alert. Setting spirit shows its icon, texts and owned count, and the set button
 * puts it into the slot given by blockIndex. Spirits the player doesn't own are dimmed and the set
 * button is greyed, with taps on it ignored.
 */
using UnityEngine;

public class SpiritDetailAlertViewController : BaseAlertViewController {
	public tk2dSprite iconSprite;
	public tk2dClippedSprite iconSpriteBG;
	public tk2dTextMesh nameTextMesh;
	public tk2dTextMesh titleTextMesh;
	public tk2dTextMesh rarityTextMesh;
	public tk2dTextMesh rarityStarTextMesh;
	public tk2dTextMesh levelTextMesh;
	public tk2dTextMesh descriptionTextMesh;
	public tk2dUIItem setButtonItem;
	public tk2dTextMesh setButtonTextMesh;

	private Spirit _spirit;
	/// <summary>
	/// Slot the set button assigns to; it plays no part in the display, so it only has to be set
	/// before the tap.
	/// </summary>
	public int blockIndex;
	
	public Spirit spirit {
		get {
			return _spirit;
		}
		set {
			_spirit = value;
			UpdateUI();
		}
	}
	
	protected override void Awake() {
		base.Awake();
		setButtonItem.OnClick += OnSetButtonClick;
	}
	
	private bool IsButtonEnabled() {
		// Owning at least one copy is the only condition for enabling the set button.
		int count = GameData.Instance.CountSpirit(spirit);
		return count > 0;
	}
	
	private void UpdateUI() {
		tk2dSlicedSprite buttonSprite = setButtonItem.GetComponent<tk2dSlicedSprite>();
		if (IsButtonEnabled()) {
			buttonSprite.color = setButtonTextMesh.color = Color.white;
		}
		else {
			buttonSprite.color = setButtonTextMesh.color = Color.gray;
		}

		int count = GameData.Instance.CountSpirit(spirit);
		// Unowned spirits are darkened to 0.1 brightness, and the background copy is also kept at
		// a quarter of full opacity.
		float faded = count > 0 ? 1 : 0.1f;
		iconSprite.color = new Color(faded, faded, faded);
		iconSpriteBG.color = new Color(faded, faded, faded, 0.25f);
		
		iconSprite.SetSprite(spirit.spriteName);
		iconSpriteBG.SetSprite(spirit.spriteName);
		nameTextMesh.text = spirit.name;
		nameTextMesh.Commit();
		titleTextMesh.text = spirit.title;
		titleTextMesh.Commit();
		rarityTextMesh.text = spirit.rarityString;
		rarityTextMesh.Commit();
		// The owned count is shown as the level, e.g. 3 copies shows "Lv.3".
		levelTextMesh.text = "Lv." + count;
		levelTextMesh.Commit();
		descriptionTextMesh.text = spirit.description;
		descriptionTextMesh.Commit();
		rarityStarTextMesh.text = spirit.rarityStar;
		rarityStarTextMesh.Commit();
	}
	
	private void OnSetButtonClick() {
		// The greyed button still gets taps, so the owned check is repeated here.
		if (!IsButtonEnabled()) {
			return;
		}
		GameData.Instance.SetSpiritToBlock(spirit, blockIndex);
		Dismiss();
	}
}
