/*
 * Level-up alert. Setting result fills in the old and new levels and a message listing stat gains,
 * the gem reward and restored stamina.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpAlertViewController : BaseAlertViewController {
	public tk2dTextMesh oldLevelTextMesh;
	public tk2dTextMesh newLevelTextMesh;
	public tk2dTextMesh messageTextMesh;

	private StatusUpdateResult _result;
	public StatusUpdateResult result {
		get {
			return _result;
		}
		set {
			_result = value;
			UpdateUI();
		}
	}

	private void UpdateUI() {
		HeroLevel oldLevel = result.oldLevel;
		// The old level comes from the result, but the new one is read from the current game data,
		// so the data must already hold the new level when result is set.
		HeroLevel newLevel = GameData.Instance.level;
		oldLevelTextMesh.text = oldLevel.level.ToString();
		oldLevelTextMesh.Commit();
		newLevelTextMesh.text = newLevel.level.ToString();
		newLevelTextMesh.Commit();

		List<string> messages = new List<string>();

		messages.Add(string.Format(Utils.Translate("Format.LevelUpMessageLevel"), newLevel.level));
		// Empty entries become blank lines once the list is joined with newlines.
		messages.Add(string.Empty);

		int hp = newLevel.hp - oldLevel.hp;
		// A stat gets a line only if it rose; a zero or negative change is left out.
		if (hp > 0) {
			messages.Add(string.Format(Utils.Translate("Format.LevelUpMessageMaxHp"), hp));
		}

		int attack = newLevel.attack - oldLevel.attack;
		if (attack > 0) {
			messages.Add(string.Format(Utils.Translate("Format.LevelUpMessageAttack"), attack));
		}

		int defense = newLevel.defense - oldLevel.defense;
		if (defense > 0) {
			messages.Add(string.Format(Utils.Translate("Format.LevelUpMessageDefense"), defense));
		}

		messages.Add(string.Empty);

		// The gem line uses the level gap, e.g. 3 to 5 gives 2 and the multiple-gems text; a gap
		// of 1 or less uses the single-gem text.
		int gemDelta = newLevel.level - oldLevel.level;
		if (gemDelta > 1) {
			messages.Add(string.Format(Utils.Translate("Format.LevelUpMessageMultipleGems"), gemDelta));
		}
		else {
			messages.Add(Utils.Translate("Label.LevelUpMessageSingleGem"));	
		}

		messages.Add(Utils.Translate("Label.LevelUpMessageFullStamina"));

		messageTextMesh.text = string.Join("\n", messages.ToArray());
		messageTextMesh.Commit();
	}
}
