// The game data is saved encrypted and comes back at the next start; deleting the save
// gives the defaults.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test changes the live GameData, then calls Restart to get a newly loaded instance and
/// checks what survived the restart.
/// </summary>
public class SaveTests : GameTest
{
	[Fact]
	public void SavedValuesComeBackAtTheNextStartEncrypted()
	{
		var data = GameData.Instance;
		var fire = Spirit.FindById(Spirit.FireId);
		var dungeon = Dungeon.DungeonById("Introduction");
		// The result sets the best score to 5000 and adds 1234 gold, which the later calls spend.
		data.UpdateStatusWithResult(Result(5000, 1234));
		data.AddGemsFromTapjoy(30);
		data.UpgradeWeapon();
		data.UpgradeShield();
		data.ToggleItem(Item.FromId(Item.HealSmallId));
		data.OpenSpiritBlock(1);
		data.SummonsSpirit();
		data.SetSpiritToBlock(fire, 1);
		data.UseStamina();
		data.useStaminaNotification = false;
		data.isFirstClear = false;
		data.tutorialStep = GameData.TutorialStepFirstQuest;
		data.AddClearedDungeon(dungeon);
		data.AddDefeatedMonster(dungeon.monsters[0]);
		// Taken before the save, so the stored lastPause ticks must fall between this value and
		// the time of the check.
		long before = DateTime.UtcNow.Ticks;
		data.SaveCurrentDateTime();

		var loaded = Restart();
		Assert.NotSame(data, loaded);
		Assert.Equal(5000, loaded.bestScore);
		Assert.Equal(5, loaded.exp);
		// Expected gold is the 1234 earned minus three costs, 70, 50 and 500, charged by the calls
		// above; gems are the 30 added minus 10 and 5.
		Assert.Equal(1234 - 70 - 50 - 500, loaded.gold);
		Assert.Equal(30 - 10 - 5, loaded.gem);
		Assert.Equal("wooden sword", loaded.weapon.id);
		Assert.Equal("pod lid", loaded.shield.id);
		Assert.Equal(new[] { Item.HealSmallId }, loaded.items);
		// There are three spirit blocks: the first is open by default and OpenSpiritBlock(1)
		// opened the second.
		Assert.Equal(new[] { true, true, false }, loaded.spiritBlocks);
		Assert.Equal(1, loaded.spirits[Spirit.FireId]);
		Assert.Single(loaded.spirits);
		Assert.Same(fire, loaded.SpiritAtBlockIndex(1));
		Assert.Equal(4, loaded.staminaCount);
		Assert.False(loaded.useStaminaNotification);
		Assert.False(loaded.isFirstClear);
		Assert.Equal(GameData.TutorialStepFirstQuest, loaded.tutorialStep);
		Assert.True(loaded.IsDungeonCleared(dungeon));
		Assert.True(loaded.IsMonsterDefeated(dungeon.monsters[0]));
		Assert.InRange(DataManager.Instance().Load("lastPause", -1L), before, DateTime.UtcNow.Ticks);

		// The save lives under this PlayerPrefs key and in the save folder. Neither may contain a
		// field name or a saved value as plain text, which shows both are encrypted.
		var stored = PlayerPrefs.GetString("._d");
		var file = string.Concat(Directory.GetFiles(saveFolder).Select(File.ReadAllText));
		Assert.NotEmpty(stored);
		foreach (var text in new[] { "weaponId", "wooden sword", Item.HealSmallId, "Introduction" }) {
			Assert.DoesNotContain(text, stored);
			Assert.DoesNotContain(text, file);
		}
	}

	[Fact]
	public void DeleteFileGivesDefaultsAtTheNextStart()
	{
		var data = GameData.Instance;
		// False here because nothing is saved yet; after the changes below it returns true and
		// also removes the PlayerPrefs entry.
		Assert.False(DataManager.Instance().DeleteFile());
		data.AddGemsFromTapjoy(30);
		data.OpenSpiritBlock(1);
		data.SummonsSpirit();
		data.UseStamina();
		data.tutorialStep = GameData.TutorialStepFirstQuest;
		Assert.True(DataManager.Instance().DeleteFile());
		Assert.False(PlayerPrefs.HasKey("._d"));

		var loaded = Restart();
		// After deletion the restart falls back to the defaults, so none of the changes above
		// survive.
		Assert.Equal(0, loaded.gem);
		Assert.Equal(new[] { true, false, false }, loaded.spiritBlocks);
		Assert.Empty(loaded.spirits);
		Assert.Equal(GameData.MaxStaminaCount, loaded.staminaCount);
		Assert.Equal(GameData.TutorialStepStart, loaded.tutorialStep);
	}
}
