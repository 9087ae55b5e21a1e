/*
 * Runs the shop screen. It shows the current and next weapon and shield with their strength gain
 * and price, and upgrades them after a gold check. It summons a spirit after checking gems and
 * whether every spirit is at max level. Spirit slot buttons open the collection view for an open
 * slot or the extend-slot alert for a closed one. Rows are redrawn in Awake and after each
 * successful upgrade, and the handlers added in Awake are removed in OnDestroy.
 */
using System;
using UnityEngine;

public class ShopViewController : BaseViewController {
	public tk2dUIItem helpButton;
	public tk2dUIItem summonSpiritButton;
	public SetSpiritButton[] setSpiritButtons;
	public SpiritCollectionViewController spiritCollectionViewController;
	
	[Serializable]
	public class EquipmentRow {
		public tk2dTextMesh oldNameTextMesh;
		public tk2dTextMesh newNameTextMash;
		public tk2dTextMesh oldStrengthTextMesh;
		public tk2dTextMesh newStrengthTextMesh;
		public tk2dTextMesh priceTextMesh;
		public tk2dUIItem upgradeButton;
	}

	public EquipmentRow weaponRow;
	public EquipmentRow shieldRow;

	public SummonSpiritViewController summonSpiritViewController;
	public ExtendSpiritBlockAlertViewController extendSpiritBlockAlertViewController;
	public ShopHelpAlertViewController shopHelpAlertViewController;
	public AllSpiritsLevelMaxAlertViewController allSpiritsLevelMaxAlertViewController;

	protected override void Awake(){
		base.Awake();

		foreach (SetSpiritButton setSpiritButton in setSpiritButtons) {
			setSpiritButton.buttonItem.OnClickUIItem += OnSpiritButtonClick;
		}

		UpdateEquipmentRows();
		weaponRow.upgradeButton.OnClick += OnUpgradeWeaponClick;
		shieldRow.upgradeButton.OnClick += OnUpgradeShieldClick;
		helpButton.OnClick += OnHelpButtonClick;
		summonSpiritButton.OnClick += OnSummonSpiritButtonClick;
	}

	private void OnDestroy(){
		foreach (SetSpiritButton setSpiritButton in setSpiritButtons) {
			setSpiritButton.buttonItem.OnClickUIItem -= OnSpiritButtonClick;
		}
		weaponRow.upgradeButton.OnClick -= OnUpgradeWeaponClick;
		shieldRow.upgradeButton.OnClick -= OnUpgradeShieldClick;
		helpButton.OnClick -= OnHelpButtonClick;
		summonSpiritButton.OnClick -= OnSummonSpiritButtonClick;
	}

	private void UpdateEquipmentRows(){
		UpdateWeaponRow();
		UpdateShieldRow();
	}

	private void UpdateWeaponRow(){
		Weapon equipment = GameData.Instance.weapon;
		Weapon newEquipment = Weapon.NextWeapon(equipment);
		UpdateEquipmentRow(weaponRow, equipment, newEquipment);
	}

	private void UpdateShieldRow(){
		Shield equipment = GameData.Instance.shield;
		Shield newEquipment = Shield.NextShield(equipment);
		UpdateEquipmentRow(shieldRow, equipment, newEquipment);
	}

	/// <summary>
	/// With no next item (null), the row repeats the current item with "+0" and price "---".
	/// Otherwise, a strength of 10 rising to 15 shows "15 (+5)".
	/// </summary>
	private void UpdateEquipmentRow(EquipmentRow row, Equipment equipment, Equipment newEquipment){
		row.oldNameTextMesh.text = equipment.name;
		row.oldStrengthTextMesh.text = equipment.strength.ToString();

		if(newEquipment != null){
			row.newNameTextMash.text = newEquipment.name;
			int diff = newEquipment.strength - equipment.strength;
			row.newStrengthTextMesh.text = String.Format("{0:d} (+{1:d})", newEquipment.strength, diff);
			row.priceTextMesh.text = newEquipment.price.ToString();
		} else {
			row.newNameTextMash.text = equipment.name;
			row.newStrengthTextMesh.text = equipment.strength + " (+0)";
			row.priceTextMesh.text = "---";
		}

		row.oldNameTextMesh.Commit();
		row.newNameTextMash.Commit();
		row.oldStrengthTextMesh.Commit();
		row.newStrengthTextMesh.Commit();
		row.priceTextMesh.Commit();
	}

	private void OnUpgradeWeaponClick(){
		Weapon newEquipment = Weapon.NextWeapon(GameData.Instance.weapon);
		// With no next weapon, the click does nothing.
		if(newEquipment == null)
			return;
		
		// A price equal to the current gold is allowed; only a higher price shows the lack-of-gold
		// alert.
		if(newEquipment.price > GameData.Instance.gold) {
			MainUIManager.Instance().ShowLackOfGoldAlertView();
			return;
		}

		// The row is redrawn and the sound played only when GameData reports that the upgrade
		// succeeded.
		if(GameData.Instance.UpgradeWeapon()){
			UpdateWeaponRow();

			PlayUpgradeAudio();
		}
	}

	private void OnUpgradeShieldClick(){
		Shield newEquipment = Shield.NextShield(GameData.Instance.shield);
		if(newEquipment == null)
			return;
		
		if(newEquipment.price > GameData.Instance.gold) {
			MainUIManager.Instance().ShowLackOfGoldAlertView();
			return;
		}

		if(GameData.Instance.UpgradeShield()){
			UpdateShieldRow();

			PlayUpgradeAudio();
		}
	}

	private void PlayUpgradeAudio(){
		StartCoroutine(AudioManager.PlayClip("upgradeEquipment", false));
	}

	private void OnSummonSpiritButtonClick(){
		// The gem check runs first, so a player short of gems sees the gem alert even if every
		// spirit is already at max level.
		if(!GameData.Instance.HasEnoughGemToSummonSpirit()) {
			MainUIManager.Instance().ShowLackOfGemAlertView();
			return;
		}

		if(GameData.Instance.AreAllSpiritsMaxLevel()) {
			ShowAlertView(allSpiritsLevelMaxAlertViewController);
			return;
		}

		Spirit newSpirit = GameData.Instance.SummonsSpirit();
		// A null summon result ends the click without presenting anything.
		if(newSpirit == null)
			return;

		summonSpiritViewController.spirit = newSpirit;
		PresentView(summonSpiritViewController);
	}

	private void OnSpiritButtonClick(tk2dUIItem sender){
		// The sender is matched by reference against setSpiritButtons to find its slot index,
		// which also indexes GameData.spiritBlocks.
		int index = -1;

		int loopIndex = 0;
		foreach (SetSpiritButton setSpiritButton in setSpiritButtons) {
			if(setSpiritButton.buttonItem == sender){
				index = loopIndex;
				break;
			}
			loopIndex++;
		}

		if(index == -1){
			Debug.LogError("Invalid Sender: " + sender);
			return;
		}

		bool isOpen = GameData.Instance.spiritBlocks[index];
		if(isOpen){
			spiritCollectionViewController.selectedBlockIndex = index;
			PresentView(spiritCollectionViewController);
		} else {
			extendSpiritBlockAlertViewController.slotIndex = index;
			ShowAlertView(extendSpiritBlockAlertViewController);
		}
	}

	private void OnHelpButtonClick(){
		ShowAlertView(shopHelpAlertViewController);
	}
}
