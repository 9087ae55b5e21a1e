// Texts come from the language file, with fallbacks; tips never repeat the last one.
using System.Linq;
using Xunit;

public class TextTests : GameTest
{
	[Fact]
	public void TranslateReadsTheLanguageFile()
	{
		Assert.Equal("Dungeons", Utils.Translate("Button.Dungeon"));
		Assert.Equal("You do not have enough gold.\nTap OK to get more.", Utils.Translate("Label.LackOfGold"));
		// An unknown key comes back as itself, or as the given fallback, even when that fallback
		// is null.
		Assert.Equal("No.Such.Key", Utils.Translate("No.Such.Key"));
		Assert.Equal("fallback", Utils.Translate("No.Such.Key", "fallback"));
		Assert.Null(Utils.Translate("No.Such.Key", null));
	}

	[Fact]
	public void RandomTipNeverRepeatsTheLastOne()
	{
		// Five hundred draws: no two neighbours may match, and exactly five different tips, Tip5
		// among them, must appear.
		var tips = Enumerable.Range(0, 500).Select(_ => Tip.RandomTip().description).ToList();
		for (int i = 1; i < tips.Count; i++) Assert.NotEqual(tips[i - 1], tips[i]);
		Assert.Equal(5, tips.Distinct().Count());
		Assert.Contains(Utils.Translate("Tip5"), tips);
	}
}
