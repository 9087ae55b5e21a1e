// The game's rules, run through GameData, Hero and Monster: stamina, gold and gem bounds, items,
// equipment, spirit slots, summoning, gems to gold, tutorial rewards, quest results and damage.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The tests read GameData.Instance as a fresh start: full stamina, no gold or gems, and only the
/// first spirit slot open.
/// </summary>
public class RulesTests : GameTest
{
	/// <summary>
	/// Written under "lastPause" as ticks; after Restart, AddOfflineSecondsToStaminaTime reads it.
	/// </summary>
	static void SavePauseTime(long ticks) { DataManager.Instance().Save(ticks, "lastPause"); }

	[Fact]
	public void Stamina()
	{
		var data = GameData.Instance;
		int changes = 0;
		data.DidStaminaCountChange += () => changes++;
		Assert.Equal(GameData.MaxStaminaCount, data.staminaCount);
		for (int i = 0; i < 5; i++) Assert.True(data.UseStamina());
		Assert.False(data.UseStamina());
		Assert.Equal(0, data.staminaCount);
		// Five uses empty the meter, so MaxStaminaCount is 5; the refused sixth raises no event,
		// leaving five.
		Assert.Equal(5, changes);
		Assert.Equal("12:00", data.StaminaTimerString());
		// One point takes 12:00, and five take 5 × 720 = 3600 seconds.
		Assert.Equal(3600, data.LeftSecondsToFullStamina());

		// 719 seconds away: no whole point yet, so no event; one more second gives it.
		SavePauseTime(DateTime.UtcNow.Ticks - 719 * TimeSpan.TicksPerSecond);
		data = Restart();
		changes = 0;
		data.DidStaminaCountChange += () => changes++;
		data.AddOfflineSecondsToStaminaTime();
		// 719 of the 720 seconds have passed, leaving 00:01.
		Assert.Equal("00:01", data.StaminaTimerString());
		Assert.Equal(0, changes);
		data.CountUpStaminaTime();
		Assert.Equal(1, data.staminaCount);
		Assert.Equal(1, changes);
		// The point is gained and the timer restarts at a full 12:00.
		Assert.Equal("12:00", data.StaminaTimerString());

		// Away for ages: capped at a full meter (no overflow).
		SavePauseTime(1);
		data = Restart();
		data.AddOfflineSecondsToStaminaTime();
		Assert.Equal(GameData.MaxStaminaCount, data.staminaCount);

		// A gem fills the meter; without one it is refused.
		data.UseStamina();
		Assert.False(data.RecoverStaminaWithGem());
		// AddGemsFromTapjoy is how these tests add gems.
		data.AddGemsFromTapjoy(1);
		Assert.True(data.RecoverStaminaWithGem());
		Assert.Equal(GameData.MaxStaminaCount, data.staminaCount);
		Assert.Equal(0, data.gem);
	}

	[Fact]
	public void GoldAndGemsStayInBounds()
	{
		var data = GameData.Instance;
		data.UpdateStatusWithResult(Result(0, 500));
		data.UpdateStatusWithResult(Result(0, -1000));
		// Gold stops at 0: 500 − 1000 gives 0, not −500.
		Assert.Equal(0, data.gold);
		data.UpdateStatusWithResult(Result(0, long.MaxValue / 2));
		// A huge payout is capped at 999999999999 gold; gems stop at 999999.
		Assert.Equal(999999999999, data.gold);
		data.AddGemsFromTapjoy(2000000);
		Assert.Equal(999999, data.gem);
	}

	[Fact]
	public void ItemsAreBoughtRefundedAndUsed()
	{
		var data = GameData.Instance;
		var herb = Item.FromId(Item.HealSmallId);
		var used = new List<string>();
		data.DidItemUse += id => used.Add(id);
		data.UpdateStatusWithResult(Result(0, 600));
		// The large heal costs more than 600, so it is refused and nothing is charged.
		Assert.False(data.ToggleItem(Item.FromId(Item.HealLargeId)));
		Assert.False(data.HasItem(Item.HealLargeId));
		Assert.Equal(600, data.gold);
		Assert.True(data.ToggleItem(herb));
		Assert.True(data.HasItem(herb.id));
		Assert.Equal(100, data.gold);
		Assert.True(data.ToggleItem(herb));
		Assert.False(data.HasItem(herb.id));
		// ToggleItem buys when the item is not owned and refunds in full when it is: 600 → 100 →
		// 600, so the herb costs 500.
		Assert.Equal(600, data.gold);

		data.ToggleItem(herb);
		Assert.True(data.UseItem(herb.id));
		Assert.False(data.UseItem(herb.id));
		Assert.False(data.HasItem(herb.id));
		// UseItem succeeds once, gives no refund and raises its event once.
		Assert.Equal(new[] { herb.id }, used);
		Assert.Equal(100, data.gold);
	}

	[Fact]
	public void EquipmentUpgrades()
	{
		var data = GameData.Instance;
		data.UpdateStatusWithResult(Result(0, 100));
		Assert.True(data.UpgradeWeapon());
		Assert.Same(Weapon.List[1], data.weapon);
		// The weapon goes from index 0 to 1 for 70 (100 → 30), and attack is the level's base plus
		// weapon strength.
		Assert.Equal(30, data.gold);
		Assert.Equal(HeroLevel.Levels[0].attack + Weapon.List[1].strength, data.Attack());
		Assert.False(data.UpgradeShield());
		Assert.Same(Shield.List[0], data.shield);
		// The next shield costs more than 30, so the upgrade is refused and nothing is charged.
		Assert.Equal(30, data.gold);

		long start = 100000000;
		// Tops the 30 left up to exactly start.
		data.UpdateStatusWithResult(Result(0, start - 30));
		while (data.UpgradeWeapon()) { }
		while (data.UpgradeShield()) { }
		Assert.Same(Weapon.List.Last(), data.weapon);
		Assert.Same(Shield.List.Last(), data.shield);
		// The weapon sum skips the first two entries, since weapon 1 was already paid for.
		Assert.Equal(start - Weapon.List.Skip(2).Sum(w => w.price) - Shield.List.Sum(s => s.price), data.gold);
		Assert.Equal(HeroLevel.Levels[0].defense + Shield.List.Last().strength, data.Defense());
	}

	[Fact]
	public void SpiritBlocks()
	{
		var data = GameData.Instance;
		var fire = Spirit.FindById(Spirit.FireId);
		var opened = new List<int>();
		data.DidSpiritBlockOpen += i => opened.Add(i);
		Assert.Equal(new[] { true, false, false }, data.spiritBlocks);
		// Slot 2 costs 20 gems; 25 − 15 shows slot 1 cost 10, leaving too few for slot 2.
		Assert.Equal(20, data.PriceToOpenSpiritBlock(2));
		Assert.False(data.OpenSpiritBlock(1));
		data.AddGemsFromTapjoy(25);
		Assert.True(data.OpenSpiritBlock(1));
		Assert.False(data.OpenSpiritBlock(1));
		Assert.False(data.OpenSpiritBlock(2));
		// Index 3 is past the three slots.
		Assert.False(data.OpenSpiritBlock(3));
		Assert.Equal(new[] { true, true, false }, data.spiritBlocks);
		Assert.Equal(15, data.gem);
		Assert.Equal(new[] { 1 }, opened);

		// A closed slot refuses a spirit.
		Assert.False(data.SetSpiritToBlock(fire, 2));
		Assert.True(data.SetSpiritToBlock(fire, 0));
		Assert.True(data.SetSpiritToBlock(fire, 1));
		// Putting Fire into slot 1 takes it out of slot 0, so the same spirit is not left in two
		// slots.
		Assert.Null(data.SpiritAtBlockIndex(0));
		Assert.Same(fire, data.SpiritAtBlockIndex(1));
		Assert.Null(data.SpiritAtBlockIndex(2));
	}

	[Fact]
	public void SummoningStopsAtTheTopLevel()
	{
		var data = GameData.Instance;
		data.AddGemsFromTapjoy(4);
		// A summon costs 5 gems: with 4 it returns null and keeps them, and 1000 becomes 995.
		Assert.Null(data.SummonsSpirit());
		Assert.Equal(4, data.gem);
		data.AddGemsFromTapjoy(996);
		Assert.Equal(Spirit.FireId, data.SummonsSpirit().id);
		Assert.Equal(995, data.gem);
		int summons = 1;
		while (!data.AreAllSpiritsMaxLevel()) {
			data.SummonsSpirit();
			summons++;
		}
		Assert.Equal(Spirit.Spirits.Length * 5, summons);
		Assert.All(Spirit.Spirits, s => Assert.Equal(5, data.CountSpirit(s)));
		// Summoning stops at level 5 for every spirit, after exactly Spirits.Length × 5 summons,
		// with no summon spent past the top level.
		Assert.Equal(1000 - 5 * summons, data.gem);
	}

	[Fact]
	public void GemsToGold()
	{
		var data = GameData.Instance;
		var pack = GoldTreasure.List[1];
		data.AddGemsFromTapjoy(pack.price - 1);
		// The pack's price is in gems, so one short is refused and no gold is added.
		Assert.False(data.ConvertGemToGold(pack));
		Assert.Equal(0, data.gold);
		data.AddGemsFromTapjoy(1);
		Assert.True(data.ConvertGemToGold(pack));
		Assert.Equal(0, data.gem);
		Assert.Equal(pack.amount, data.gold);
	}

	[Fact]
	public void TutorialRewardsComeOnceAndStepsOnlyGoForward()
	{
		var data = GameData.Instance;
		data.tutorialStep = GameData.TutorialStepFirstQuest;
		data.tutorialStep = GameData.TutorialStepGotEquipGold;
		data.tutorialStep = GameData.TutorialStepGotEquipGold;
		data.tutorialStep = GameData.TutorialStepFirstQuest;
		// A step at or below the current one is ignored, so its reward is never paid a second
		// time.
		Assert.Equal(GameData.TutorialStepGotEquipGold, data.tutorialStep);
		Assert.Equal(Weapon.List[1].price + Shield.List[1].price, data.gold);
		data.tutorialStep = GameData.TutorialStepGotSummonGems;
		data.tutorialStep = GameData.TutorialStepGotSummonGems;
		Assert.Equal(5, data.gem);
		data.tutorialStep = GameData.TutorialStepBuyItem;
		data.tutorialStep = GameData.TutorialStepFinished;
		data.tutorialStep = GameData.TutorialStepBuyItem;
		Assert.Equal(GameData.TutorialStepFinished, data.tutorialStep);
		// Each reward is paid once: equipment gold, then 5 gems, then the herb's price at the item
		// step.
		Assert.Equal(Weapon.List[1].price + Shield.List[1].price + Item.FromId(Item.HealSmallId).price, data.gold);
		Assert.Equal(5, data.gem);
	}

	[Fact]
	public void QuestResultUpdatesStatus()
	{
		var data = GameData.Instance;
		data.UseStamina();
		var first = data.UpdateStatusWithResult(Result(35999, 10));
		Assert.False(first.isLevelUp);
		// 35999 points give 35 exp in whole thousands, and the used stamina leaves 5 − 1 = 4.
		Assert.Equal(35, data.exp);
		Assert.Equal(35999, data.bestScore);
		Assert.Equal(10, data.gold);
		Assert.Equal(0, data.gem);
		Assert.Equal(4, data.staminaCount);

		// First clear: one gem, and one more for the level gained, with full stamina.
		var second = data.UpdateStatusWithResult(Result(1000, 0, true));
		Assert.True(second.isLevelUp);
		Assert.Equal(35999, second.oldBestScore);
		Assert.Equal(35999, data.bestScore);
		Assert.Equal(2, data.level.level);
		Assert.Equal(2, data.gem);
		Assert.Equal(GameData.MaxStaminaCount, data.staminaCount);

		// Two levels at once (exp 203 is level 4): two gems, no first-clear gem.
		var third = data.UpdateStatusWithResult(Result(167000, 0));
		Assert.Equal(2, third.oldLevel.level);
		// Exp reaches 35 + 1 + 167 = 203.
		Assert.Equal(4, data.level.level);
		Assert.Equal(4, data.gem);
		Assert.Equal(167000, data.bestScore);
		// Levels[4] is the level 5 entry, so this is the exp still needed to reach level 5.
		Assert.Equal(HeroLevel.Levels[4].exp - 203, third.expToNext);
	}

	[Fact]
	public void HeroDamage()
	{
		var normal = Enumerable.Range(0, 2000).Select(_ => Hero.CalculateDamage(100, 40)).ToList();
		// Over 2000 draws, attack 100 against defense 40 covers exactly 36 to 43.
		Assert.Equal(36, normal.Min());
		Assert.Equal(43, normal.Max());
		var critical = Enumerable.Range(0, 2000).Select(_ => Hero.CalculateDamage(100, 40, true)).ToList();
		Assert.Equal(59, critical.Min());
		Assert.Equal(70, critical.Max());
		// An attack far below defense gives 0, never a negative value.
		Assert.All(Enumerable.Range(0, 100), _ => Assert.Equal(0, Hero.CalculateDamage(10, 100)));
	}

	[Fact]
	public void MonsterScaling()
	{
		var fast = new Monster("m", "Littel Orge", 10, 5, 8, 99, 5, 2.0f);
		var slow = new Monster("m", "Littel Orge", 10, 5, 8, 99, 5, 20f);
		Assert.Equal(25, fast.attack);
		// The monsters differ only in the last argument: 2.0 gives attack 25 and 20 gives 2.
		Assert.Equal(2, slow.attack);
		Assert.Equal(39, fast.stealableGold);
		fast.stealableGold -= 50;
		// Stealable gold stops at 0: 39 − 50 gives 0.
		Assert.Equal(0, fast.stealableGold);
		fast.temporaryAttack = 100;
		Assert.Equal(50, fast.attack);
		fast.temporaryAttack = -100;
		// Temporary attack adds to the base and the total stops at 0: +100 gives 50, −100 gives 0.
		Assert.Equal(0, fast.attack);
		fast.temporaryDefense = 100;
		Assert.Equal(16, fast.defense);
		fast.temporaryDefense = -100;
		// Defense follows the same rule: +100 gives 16, −100 gives 0.
		Assert.Equal(0, fast.defense);
	}
}
