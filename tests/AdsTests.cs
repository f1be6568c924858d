/*
 * Drives MobileAdsManager and UIOutDoor through scene opens and simulated frames, and checks
 * banner visibility, interstitial and video fallbacks, scene changes after ads, and the panels and
 * time scale the outdoor screen controls. Ad fill and video results are set on GoogleMobileAd and
 * Advertisement before the call that reads them. Host.Frame and Host.Run advance time so that
 * deferred loads and delayed banners take effect. OutDoor builds the shared outdoor scene and
 * stores its components in fields that the later tests read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Velnotia;
using Velnotia.CrossPromo;
using Xunit;

public class AdsTests : World
{
	static string Scene() { return SceneManager.GetActiveScene().name; }

	static GameObject Panel(string name) { return Obj(name, active: false); }

	[Theory]
	[InlineData("GameScene", true)]
	[InlineData("DressScene", false)]
	public void TheAdsManagerSetsUpAHiddenBannerThatItsFirstLoadShowsInGameScenes(string scene, bool shown)
	{
		Open(scene, () => { });
		MobileAdsManager ads = Singleton<MobileAdsManager>.Instance;
		GoogleMobileAdBanner banner = GoogleMobileAd.banners.Single();
		Assert.True(GoogleMobileAd.IsInited && Advertisement.isInitialized);
		Assert.False(banner.ShowOnLoad || banner.IsVisible);
		GoogleMobileAd.interstitialsFill = true;
		Assert.True(ads.IsInterstitialReady());
		Host.Frame();
		// The banner stays hidden until bannersFill is set and a frame runs, and even then the
		// InlineData pairs show it only in GameScene.
		GoogleMobileAd.bannersFill = true;
		Host.Frame();
		Assert.Equal(shown, banner.IsVisible);

		ads.ShowBannerAds();
		ads.HideBannerAds();
		Assert.False(banner.IsVisible);
		ads.ShowBannerAds(TextAnchor.LowerCenter);
		Assert.True(banner.IsVisible);
		// After OnDestroy the banners list is empty, so the later HideBannerAds no longer reaches
		// the old banner and it stays visible.
		ads.OnDestroy();
		Assert.Empty(GoogleMobileAd.banners);
		ads.HideBannerAds();
		Assert.True(banner.IsVisible);
	}

	[Fact]
	public void AnInAppRequestFromAShownAdIsAnsweredWithNoResolution()
	{
		Open("GameScene", () => { });
		Assert.NotNull(Singleton<MobileAdsManager>.Instance);
		GoogleMobileAd.RequestInApp("coins");
		Assert.Equal(GADInAppResolution.IN_APP_RESOLUTION_NONE, GoogleMobileAd.inAppResolution);
	}

	[Fact]
	public void ShowInterstitialAdsLoadsTheNextSceneAfterTheInterstitialOrTheVideoOrAtOnce()
	{
		Open("GameScene", () => { });
		MobileAdsManager ads = Singleton<MobileAdsManager>.Instance;
		GoogleMobileAd.interstitialsFill = true;
		ads.ShowInterstitialAds("Games");
		// The scene does not change during ShowInterstitialAds; the requested scene loads on the
		// next frame.
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
		Assert.Equal("GameScene", Scene());
		Host.Frame();
		Assert.Equal("Games", Scene());

		GoogleMobileAd.interstitialsFill = false;
		// With no interstitial fill, the ready "video" placement is shown instead, and even a
		// Failed result leads to the scene load one frame later.
		Advertisement.ready["video"] = ShowResult.Failed;
		ads.ShowInterstitialAds("GameScene");
		Assert.Equal(new[] { "video" }, Advertisement.shown);
		Assert.Equal("Games", Scene());
		Host.Frame();
		Assert.Equal("GameScene", Scene());

		// With neither ad available, the scene still loads on the next frame; ShowSpecialVideo
		// takes the same path.
		Advertisement.ready.Clear();
		ads.ShowInterstitialAds("Games");
		Host.Frame();
		Assert.Equal("Games", Scene());
		ads.ShowSpecialVideo("GameScene");
		Host.Frame();
		Assert.Equal("GameScene", Scene());
	}

	UIOutDoor outDoor;
	ScreenShotControl shot;
	GameObject moreAppsButton;
	CrossPromoController promo;

	void OutDoor()
	{
		Open("GameScene", () =>
		{
			Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
			outDoor = Add<UIOutDoor>("UIOutDoor");
			outDoor.MoreAppPanel = Panel("MoreAppPanel");
			outDoor.RatePanel = Panel("RatePanel");
			outDoor.ExitPanel = Panel("ExitPanel");
			shot = Add<ScreenShotControl>("ScreenShot");
			shot.ScreenShotPanel = Panel("ScreenShotPanel");
			moreAppsButton = Obj("MoreAppsButton");
			Add<MoreAppsHandler>("MoreApps").MoreAppsButton = moreAppsButton;
			promo = Add<CrossPromoController>("CrossPromo");
		});
		// After these 0.6 s no banner exists yet; the next test shows it is there by 1.1 s.
		Host.Run(0.6f);
	}

	[Fact]
	public void TheOutDoorScreenShowsTheBannerAfterASecondAndThePromotionFromTheSecondLaunch()
	{
		OutDoor();
		Assert.Empty(GoogleMobileAd.banners);
		Host.Run(0.5f);
		Assert.True(GoogleMobileAd.banners.Single().IsVisible);
		// windowsShown is 0 after the first OutDoor and 1 after the second, so the promotion
		// window waits for a second launch.
		Assert.Equal(0, promo.windowsShown);
		OutDoor();
		Assert.Equal(1, promo.windowsShown);
	}

	[Fact]
	public void EveryThirdShowAdsShowsAnInterstitial()
	{
		OutDoor();
		GoogleMobileAd.interstitialsFill = true;
		Singleton<MobileAdsManager>.Instance.InitInterstitalAds();
		outDoor.ShowAds();
		outDoor.ShowAds();
		// The first two ShowAds calls show nothing and the third shows one interstitial.
		Assert.Equal(0, GoogleMobileAd.interstitialsShown);
		outDoor.ShowAds();
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
	}

	[Fact]
	public void TheMoreAppsPanelWaitsForTheScreenshotAndSwapsTheMoreAppsButton()
	{
		OutDoor();
		// While IsTakeShot is set, and then while the screenshot panel is active, ShowMoreApp
		// leaves MoreAppPanel closed; only CloseScreenShot lets it open.
		shot.IsTakeShot = true;
		outDoor.ShowMoreApp();
		shot.IsTakeShot = false;
		shot.ScreenShotPanel.SetActive(true);
		outDoor.ShowMoreApp();
		Assert.False(outDoor.MoreAppPanel.activeSelf);

		shot.CloseScreenShot();
		outDoor.ShowMoreApp();
		Assert.True(outDoor.MoreAppPanel.activeSelf);
		Assert.False(moreAppsButton.activeSelf);
		// Index "13" opens one store page URL, and CloseMoreApp below brings back the button that
		// opening the panel hid.
		outDoor.ClickMoreApp("13");
		Assert.Equal(new[] { "market://details?id=talking.toy.funny.panda" }, Application.openedUrls);
		outDoor.CloseMoreApp();
		Assert.False(outDoor.MoreAppPanel.activeSelf);
		Assert.True(moreAppsButton.activeSelf);
	}

	[Fact]
	public void TheRatePanelPausesTheGameAndRateShareAndExitLeaveIt()
	{
		// Rate and Share are both expected to use the store URL for this identifier.
		Application.identifier = "talking.toy.funny.panda";
		OutDoor();
		outDoor.ShowRatePanel();
		Assert.Equal(0, Time.timeScale);
		outDoor.Rate();
		Assert.Equal(1, Time.timeScale);
		Assert.False(outDoor.RatePanel.activeSelf);
		Assert.Equal(new[] { "market://details?id=talking.toy.funny.panda" }, Application.openedUrls);
		outDoor.ShowRatePanel();
		outDoor.Share();
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("market://details?id=talking.toy.funny.panda", UM_ShareUtility.shared.Single().message);

		outDoor.ShowExitPanel();
		Assert.Equal(0, Time.timeScale);
		// Exit restores the time scale, requests quit and leaves no banner behind.
		outDoor.Exit();
		Assert.Equal(1, Time.timeScale);
		Assert.True(Application.quitRequested);
		Assert.Empty(GoogleMobileAd.banners);
	}

	[Fact]
	public void EscapeClosesTheFirstOpenPanelElseOpensTheExitPanel()
	{
		OutDoor();
		// Escape closes one panel per press, in array order: after the press with open = 1, the
		// expected states are false, false, true, true.
		GameObject[] panels = { outDoor.MoreAppPanel, outDoor.RatePanel, outDoor.ExitPanel, shot.ScreenShotPanel };
		foreach (GameObject panel in panels) panel.SetActive(true);
		for (int open = 0; open < panels.Length; open++)
		{
			Host.Key(KeyCode.Escape);
			Host.Frame();
			Assert.Equal(panels.Select((p, i) => i > open), panels.Select(p => p.activeSelf));
		}
		// Once every panel is closed, Escape opens ExitPanel instead.
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.True(outDoor.ExitPanel.activeSelf);
	}

	[Fact]
	public void SmallGamesHidesTheBannerAndGoesToGamesThroughAnInterstitial()
	{
		OutDoor();
		// The extra 0.5 s brings the total to 1.1 s, so the banner exists before SmallGames hides
		// it.
		Host.Run(0.5f);
		GoogleMobileAd.interstitialsFill = true;
		outDoor.SmallGames();
		Assert.False(GoogleMobileAd.banners.Single().IsVisible);
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
		// The Games scene is loaded within 0.1 s after the interstitial.
		Host.Run(0.1f);
		Assert.Equal("Games", Scene());
	}
}
