/*
 * Covers the games menu, the more-games and full-screen promotions, the dance unlock, the mouse
 * special move, the ads test scene and the video box. Each of these is built in a scene through
 * Open and advanced with Host.Frame or Host.Run. Installed packages, ad fill, video results and
 * PlayerPrefs values are set before the scene opens or before the call that reads them, so each
 * assertion shows how a component reacts to that state. Helpers such as Games, MoreGames and Dance
 * rebuild their scene and store the new components in fields, so calling one again replaces the
 * earlier references.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Velnotia.CrossPromo;
using Xunit;

public class MenuTests : World
{
	static string Scene() { return SceneManager.GetActiveScene().name; }

	UIGames games;
	SetDownLoadState[] entries;

	void Games()
	{
		Open("Games", () =>
		{
			Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
			games = Add<UIGames>("UIGames");
			games.LoadingPanel = Obj("Loading", active: false);
			// Three entries in this order; the second one is made inactive before the menu starts.
			entries = new[] { "talking.toy.parrot", "talking.girl.friend", "talking.toy.pet.match" }.Select(package =>
			{
				SetDownLoadState entry = Add<SetDownLoadState>(package);
				entry.PackageName = package;
				entry.DownLoadSprite = Obj("DownLoad", entry.gameObject);
				entry.OpenSprite = Obj("Open", entry.gameObject, false);
				entry.GamesSet = games;
				return entry;
			}).ToArray();
			entries[1].gameObject.SetActive(false);
			games.SetState = entries;
		});
		Host.Run(0.6f);
	}

	[Fact]
	public void TheGamesMenuMarksEachInstalledGameAndShowsTheBanner()
	{
		AndroidNativeUtility.installed.UnionWith(new[] { "talking.girl.friend", "talking.toy.pet.match" });
		Games();
		Assert.True(GoogleMobileAd.banners.Single().IsVisible);
		// talking.girl.friend is installed, but its entry is inactive, so it keeps the download
		// sprite; only the active installed entry, the third, switches to OpenSprite.
		Assert.Equal(new[] { true, true, false }, entries.Select(e => e.DownLoadSprite.activeSelf));
		Assert.Equal(new[] { false, false, true }, entries.Select(e => e.OpenSprite.activeSelf));
	}

	[Fact]
	public void OpenGameLinkStartsAnInstalledGameElseOpensItsPage()
	{
		AndroidNativeUtility.installed.Add("talking.girl.friend");
		Games();
		// Link "3" names the installed talking.girl.friend and starts it one frame later, not
		// during the call; link "4" names a package that is not installed, so its store page opens
		// instead.
		games.OpenGameLink("3");
		Assert.Empty(AndroidNativeUtility.started);
		Host.Frame();
		Assert.Equal(new[] { "talking.girl.friend" }, AndroidNativeUtility.started);
		games.OpenGameLink("4");
		Host.Frame();
		Assert.Equal(new[] { "market://details?id=talking.toy.pet.match" }, Application.openedUrls);
	}

	[Fact]
	public void SelectGamesShowsLoadingAndLoadsThatSceneUnlessThePointerIsOnTheUI()
	{
		Games();
		UnityEngine.UI.Image overlay = Add<UnityEngine.UI.Image>("Overlay");
		// This Image covers the whole 480x800 screen rect, which puts the pointer over UI, so
		// SelectGames does nothing until the overlay is made inactive.
		overlay.screenRect = new Rect(0, 0, 480, 800);
		games.SelectGames("WalkScene");
		Assert.False(games.LoadingPanel.activeSelf);
		overlay.gameObject.SetActive(false);
		games.SelectGames("WalkScene");
		Assert.True(games.LoadingPanel.activeSelf);
		Host.Run(0.2f);
		Assert.Equal("WalkScene", Scene());
	}

	/// <summary>Leaves the games menu with Escape; the seed picks which ad is tried first.</summary>
	string ExitWith(bool interstitial, bool video, int seed)
	{
		// Each call rebuilds the menu after Host.Reset, so the ad counts read below belong to this
		// call alone.
		Host.Reset();
		Games();
		GoogleMobileAd.interstitialsFill = interstitial;
		if (video) Advertisement.ready["video"] = ShowResult.Skipped;
		// The seed is set just before Escape so the menu's random choice of ad repeats; the caller
		// recomputes the same draw.
		Random.InitState(seed);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		// The ad shown is read after the first frame; the return to GameScene is checked after the
		// second.
		string shown = GoogleMobileAd.interstitialsShown > 0 ? "interstitial" : Advertisement.shown.Count > 0 ? "video" : "none";
		Host.Frame();
		Assert.Equal("GameScene", Scene());
		return shown;
	}

	[Fact]
	public void ExitGamesReturnsHomeThroughEitherAdOrAtOnce()
	{
		Assert.Equal("none", ExitWith(false, false, 0));
		Assert.Equal("video", ExitWith(false, true, 0));
		Assert.Equal("interstitial", ExitWith(true, false, 0));
		foreach (int seed in new[] { 1, 2, 3, 4 })
		{
			// With both ads available, the expected first ad is a Random.Range(0, 2) draw from the
			// same seed: 0 means video, 1 means interstitial.
			Random.InitState(seed);
			string first = Random.Range(0, 2) == 0 ? "video" : "interstitial";
			Assert.Equal(first, ExitWith(true, true, seed));
		}
	}

	UIMoreGames more;

	void MoreGames()
	{
		Open("GameScene", () =>
		{
			more = Add<UIMoreGames>("More");
			// Three hidden promotion panels; the saved MoreGameLink value picks which one is
			// shown.
			more.MorePanel = new[] { Obj("Panel0", more.gameObject, false), Obj("Panel1", more.gameObject, false), Obj("Panel2", more.gameObject, false) };
			more.ClickButton = Obj("Click", more.gameObject, false);
			more.CloseButton = Obj("Close", more.gameObject, false);
		});
		// The banner is shown before the promotion runs so the test can see the promotion hide it
		// and CloseMore bring it back.
		Singleton<MobileAdsManager>.Instance.ShowBannerAds();
		Host.Run(0.1f);
	}

	[Fact]
	public void TheFirstLoadPromotesTheSavedAppWhenItIsNotInstalled()
	{
		PlayerPrefs.SetInt("MoreGameLink", 1);
		MoreGames();
		// With MoreGameLink 1, panel 1 is shown and the stored value advances to 2.
		Assert.True(more.MorePanel[1].activeSelf && more.ClickButton.activeSelf && more.CloseButton.activeSelf);
		Assert.False(GoogleMobileAd.banners.Single().IsVisible);
		Assert.Equal(2, PlayerPrefs.GetInt("MoreGameLink"));
		more.ClickDownLoad();
		Assert.Equal(new[] { "market://details?id=com.forestfruit.crush" }, Application.openedUrls);
		more.CloseMore();
		// CloseMore stores the current Time.time as MoreCloseTime, deactivates the promotion and
		// shows the banner again.
		Assert.Equal(Time.time, PlayerPrefsKey.MoreCloseTime);
		Assert.False(more.gameObject.activeSelf);
		Assert.True(GoogleMobileAd.banners.Single().IsVisible);

		PlayerPrefsKey.IsFirstLoad = true;
		AndroidNativeUtility.installed.Add("talking.myasia.girl");
		MoreGames();
		// Trace: the stored link is 2, its app is now installed, so panel 2 is skipped, panel 0 is
		// shown and 1 is stored.
		Assert.False(more.MorePanel[2].activeSelf);
		Assert.True(more.MorePanel[0].activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("MoreGameLink"));

		MoreGames();
		// Without IsFirstLoad set again the link stays at 1, and with IsShowAdsBefore set, panel 0
		// is not shown.
		Assert.Equal(1, PlayerPrefs.GetInt("MoreGameLink"));
		PlayerPrefsKey.IsFirstLoad = true;
		PlayerPrefsKey.IsShowAdsBefore = true;
		MoreGames();
		Assert.False(more.MorePanel[0].activeSelf);
	}

	[Fact]
	public void TheFullScreenPromotionCyclesThreePagesWithOneDotLit()
	{
		UIFullScreenMore pages = null;
		Open("GameScene", () =>
		{
			pages = Add<UIFullScreenMore>("Pages");
			pages.scrollViewPanel = Add<UIPanel>("Scroll");
			pages.ScrollBarTag = new[] { Obj("Dot0", active: false), Obj("Dot1", active: false), Obj("Dot2", active: false) };
		});
		Host.Frame();
		bool[] Dots() { return pages.ScrollBarTag.Select(d => d.activeSelf).ToArray(); }
		Assert.Equal(new[] { true, false, false }, Dots());
		pages.Next();
		Host.Frame();
		// Each page is 480 wide. From page 1, two Previous calls reach page 0 and then wrap to the
		// last page at 960.
		Assert.Equal(480, pages.scrollViewPanel.clipOffset.x);
		Assert.Equal(new[] { false, true, false }, Dots());
		pages.Previous();
		pages.Previous();
		Host.Frame();
		Assert.Equal(960, pages.scrollViewPanel.clipOffset.x);
		Assert.Equal(new[] { false, false, true }, Dots());
		pages.DownLoad();
		// DownLoad on page 2 opens that page's store URL, and Next from the last page wraps to
		// page 0.
		pages.Next();
		Host.Frame();
		Assert.Equal(new[] { true, false, false }, Dots());

		// The lit dot follows the clip offset set directly: 500 lies between page 1 at 480 and
		// page 2 at 960 and lights dot 1, and DownLoad then opens page 1's URL.
		pages.scrollViewPanel.clipOffset = new Vector2(500, 0);
		Host.Frame();
		Assert.Equal(new[] { false, true, false }, Dots());
		pages.DownLoad();
		Assert.Equal(new[] { "market://details?id=toy.funny.panda.bubble", "market://details?id=game.funny.match.candy" }, Application.openedUrls);
	}

	UIOtherAction dance;

	void Dance()
	{
		Open("GameScene", () =>
		{
			dance = Add<UIOtherAction>("Dance");
			dance.Button = Obj("Button", dance.gameObject);
			dance.ButtonPoint = Obj("Point", dance.gameObject, false);
			dance.UpgradeLight = Obj("Light", dance.gameObject, false);
		});
	}

	[Fact]
	public void TheDanceButtonUnlocksForGoodWithAFinishedVideo()
	{
		Dance();
		// With no rewardedVideo ready and nothing bought, the button starts hidden; once a video
		// is ready it shows, together with its point marker.
		Assert.False(dance.Button.activeSelf);
		Advertisement.ready["rewardedVideo"] = ShowResult.Skipped;
		Dance();
		Assert.True(dance.Button.activeSelf && dance.ButtonPoint.activeSelf);
		dance.ClickButton();
		// A Skipped video neither stores HaveBuyAction nor leaves GameScene.
		Host.Frame();
		Assert.Equal("GameScene", Scene());
		Assert.Equal(0, PlayerPrefs.GetInt("HaveBuyAction"));

		// A Finished video stores HaveBuyAction 1, lights UpgradeLight and loads DanceScene.
		Advertisement.ready["rewardedVideo"] = ShowResult.Finished;
		dance.ClickButton();
		Host.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("HaveBuyAction"));
		Assert.True(dance.UpgradeLight.activeSelf);
		Assert.Equal("DanceScene", Scene());

		Advertisement.ready.Clear();
		Dance();
		// Once bought, the button shows with no video ready and without its point, and it goes
		// straight to DanceScene; Skip(2) checks that no third video followed the two earlier
		// clicks.
		Assert.True(dance.Button.activeSelf);
		Assert.False(dance.ButtonPoint.activeSelf);
		dance.ClickButton();
		Host.Frame();
		Assert.Equal("DanceScene", Scene());
		Assert.Empty(Advertisement.shown.Skip(2));
	}

	[Fact]
	public void TheUnlockGlowGoesOutAfterThreeSeconds()
	{
		Advertisement.ready["rewardedVideo"] = ShowResult.Finished;
		// The empty DanceScene setup and DontDestroyOnLoad keep the component alive across the
		// load, so its light can be timed.
		Host.Scenes["DanceScene"] = () => { };
		Dance();
		Object.DontDestroyOnLoad(dance);
		dance.ClickButton();
		// The light is still on at 2.9 s and off by 3.1 s.
		Host.Run(2.9f);
		Assert.True(dance.UpgradeLight.activeSelf);
		Host.Run(0.2f);
		Assert.False(dance.UpgradeLight.activeSelf);
	}

	[Fact]
	public void TheMouseSpecialMoveNeedsOneVideoPerType()
	{
		PlayerAniController pet = null;
		UIMouse mouse = null;
		// Rebuilds GameScene with a mouse pet, a background tagged BG and the UIMouse panel, then
		// runs 1.2 s before the checks.
		void Scene()
		{
			Open("GameScene", () =>
			{
				pet = Pet(PlayerAniController.PlayerType.Mouse);
				Obj("Background").AddComponent<SpriteRenderer>().tag = "BG";
				mouse = Add<UIMouse>("UIMouse");
				mouse.AdsAction = Obj("Ads", mouse.gameObject);
			});
			Host.Run(1.2f);
		}
		// MouseType 2 selects background bg2 and the OtherAction_3 trigger, one above the type;
		// type 6 below sets OtherAction_7.
		PlayerPrefs.SetInt("MouseType", 2);
		Advertisement.ready["rewardedVideo"] = ShowResult.Skipped;
		Scene();
		Assert.Equal("BG/bg2", mouse.BGSp.sprite.name);
		Assert.True(mouse.AdsAction.activeSelf);
		mouse.ClickActionButton();
		// With a video ready, the click sets the trigger only on the next frame and then stores
		// MouseAction2 as 1.
		Assert.False(pet.playerAni.GetBool("OtherAction_3"));
		Host.Frame();
		Assert.True(pet.playerAni.GetBool("OtherAction_3"));
		Assert.Equal(1, PlayerPrefs.GetInt("MouseAction2"));

		Scene();
		// Once MouseAction2 is stored, the ads marker hides and the click sets the trigger at
		// once.
		Assert.False(mouse.AdsAction.activeSelf);
		mouse.ClickActionButton();
		Assert.True(pet.playerAni.GetBool("OtherAction_3"));

		PlayerPrefs.SetInt("MouseType", 6);
		Advertisement.ready.Clear();
		Scene();
		// For type 6 with no video ready, the move still plays but MouseAction6 stays 0; the
		// Single check shows that only the first video was ever shown.
		mouse.ClickActionButton();
		Assert.True(pet.playerAni.GetBool("OtherAction_7"));
		Assert.Equal(0, PlayerPrefs.GetInt("MouseAction6"));
		Assert.Single(Advertisement.shown);
	}

	[Fact]
	public void TheAdsTestButtonsLoadByIndexAndTheCrossButtonWaitsForThePromotion()
	{
		// Build scenes are listed in order so the index-based loads below find Test and Ads.
		Host.BuildScenes.AddRange(new[] { "Menu", "Test", "Ads" });
		AdsTest test = null;
		CrossPromoController promo = null;
		Open("Menu", () =>
		{
			test = Add<AdsTest>("AdsTest");
			test.crossBtn = Obj("Cross", active: false);
			promo = Add<CrossPromoController>("Promo");
			Object.DontDestroyOnLoad(test);
			Object.DontDestroyOnLoad(promo);
		});
		Host.Run(2f);
		// The cross button stays hidden until promo.loaded is set and shows within a second of it.
		Assert.False(test.crossBtn.activeSelf);
		promo.loaded = true;
		Host.Run(1f);
		Assert.True(test.crossBtn.activeSelf);
		test.ShowPromoWindow();
		Assert.Equal(1, promo.windowsShown);
		test.TestScene();
		Host.Frame();
		Assert.Equal("Test", Scene());
		test.AdsScene();
		Host.Frame();
		Assert.Equal("Ads", Scene());
		test.Back();
		Host.Frame();
		Assert.Equal("Menu", Scene());
	}

	[Fact]
	public void TappingTheVideoBoxRewardsAFinishedVideo()
	{
		AdsVideo box = null;
		Open("GameScene", () =>
		{
			MainCamera();
			// The box sits at the origin in front of the main camera, where the taps at 240,400
			// land.
			box = Box("VideoBox", null, Vector3.zero).gameObject.AddComponent<AdsVideo>();
			box.GiveCoinAni = Obj("Coins", active: false);
			box.CoinText = Add<UILabel>("CoinText");
		});
		Tap(240, 400);
		// Coins read 50 after a tap with no video ready, a Skipped video gives nothing, and a
		// Finished one adds 20 to make 70 and updates the label.
		Assert.Equal(50, PlayerPrefsKey.GetGameCoins());
		Advertisement.ready["rewardedVideo"] = ShowResult.Skipped;
		Tap(240, 400);
		Assert.False(box.GiveCoinAni.activeSelf);
		Advertisement.ready["rewardedVideo"] = ShowResult.Finished;
		Tap(240, 400);
		Assert.Equal(70, PlayerPrefsKey.GetGameCoins());
		Assert.True(box.GiveCoinAni.activeSelf);
		Assert.Equal("70", box.CoinText.text);
	}
}
