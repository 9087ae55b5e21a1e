/*
 * Starts the title scene with Player and drives it with scripted Play commands. The tests check
 * that the title drops in and the subtitle fades in, and that a tap shows the banner and passes
 * through the loading scene to the main scene. They also check that the app services outlive the
 * scene change as single instances, and that buying the ad-free product hides the banner.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	[Fact]
	public void TitleDropsInAndATapLoadsTheMainSceneThroughTheLoadingScene()
	{
		Player();
		var title = (TitleController)Object.FindObjectOfType(typeof(TitleController));
		var subtitle = title.subtitles[0].GetComponent<tk2dTextMesh>();
		// Before any wait, the title sits at its offset height and the subtitle is fully
		// transparent.
		Assert.Equal(title.offset, title.title.transform.position.y);
		Assert.Equal(0f, subtitle.color.a);

		Play("wait 4");
		Assert.Equal(0f, title.title.transform.position.y, 3);
		Assert.Equal(1f, subtitle.color.a, 3);
		Assert.Equal("Tap to Start", subtitle.text);

		var shown = Play("tap background\nwait 3");
		Assert.True(AndroidDevice.BannerShown);
		// Play returns the scenes shown, one per line; carriage returns are stripped so the
		// comparison holds with any line ending.
		Assert.Equal("scene 99_Loading\nscene 02_Main\n", shown.Replace("\r", ""));
	}

	[Fact]
	public void AppServicesAreMadeOnceAndKeptAcrossScenes()
	{
		Player();
		var title = (TitleController)Object.FindObjectOfType(typeof(TitleController));
		Assert.Equal("Rate " + MyApplication.AppName, title.uniRate.messageTitle);
		Assert.False(string.IsNullOrEmpty(title.uniRate.remindButtonLabel));
		var services = new Component[] {
			Utils.FindInstanceOfType<StaminaTimer>(), Utils.FindInstanceOfType<TQPlugin>(), Utils.FindInstanceOfType<BillingUtils>(),
			Utils.FindInstanceOfType<TapjoyPlugin>(), Utils.FindInstanceOfType<MyTapjoyClient>()
		};
		Assert.All(services, service => Assert.NotNull(service));

		Play("wait 3\ntap background\nwait 3");
		Assert.True(LoadSceneManager.IsMainSceneLoaded());
		// Matching the objects found before the scene change shows the services were kept, not
		// made again.
		Assert.Equal(services, new Component[] {
			Utils.FindInstanceOfType<StaminaTimer>(), Utils.FindInstanceOfType<TQPlugin>(), Utils.FindInstanceOfType<BillingUtils>(),
			Utils.FindInstanceOfType<TapjoyPlugin>(), Utils.FindInstanceOfType<MyTapjoyClient>()
		});
		Assert.Single(Kit.Live<MyApplication>());
		Assert.Single(Kit.Live<StaminaTimer>());
		Assert.True(BillingUtils.Instance.IsPrepared);
	}

	[Fact]
	public void NoAdBannerOnceAdFreeIsBought()
	{
		Player();
		Play("wait 1");
		// The purchase completes before the tap that leaves the title, so no banner is shown
		// afterwards.
		Unibiller.CompletePurchaseForTest(MyApplication.BundleIdentifier + ".adfree");
		Play("wait 2\ntap background");
		Assert.False(AndroidDevice.BannerShown);
	}
}
