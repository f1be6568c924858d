/*
 * Covers the coin and strength store in PlayerPrefsKey and the dress screens built on it. These
 * are the two-parrot shop DressControl, the one-character shops DressControl2 and
 * DressControlGirl, DressInit at scene load, the UIDress coin screen, the background picker and
 * the dress buttons. Each fact builds its scene with Open, fills public fields directly or by
 * reflection on their names, then clicks and reads labels, material names and PlayerPrefs. The
 * expected balances assume a start of 50 coins, as the first fact asserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests : World
{
	/// <summary>
	/// Makes count inactive objects named name0, name1 and so on under parent, one per outfit slot.
	/// </summary>
	static List<GameObject> Marks(string name, int count, GameObject parent)
	{
		return Enumerable.Range(0, count).Select(i => Obj(name + i, parent, false)).ToList();
	}

	static AudioSource Speaker() { return Add<AudioSource>("Speaker"); }

	/// <summary>The select and no-coin panels, three outfits' marks and prices, the coins and the speaker of a one-character shop.</summary>
	static void ShopScreen(MonoBehaviour shop)
	{
		// Fields are filled by name through Set, so the helper accepts any shop with these field
		// names.
		foreach (string panel in new[] { "Panel_Select", "Panel_NoCoin" }) Set(shop, panel, Obj(panel, active: false));
		Set(shop, "SelectState", Marks("Select", 3, null));
		Set(shop, "BuyState", Marks("Buy", 3, null));
		Set(shop, "BuyPrice", Enumerable.Range(0, 3).Select(i => Add<UILabel>("Price" + i)).ToList());
		Set(shop, "CoinLabel", Add<UILabel>("Coins"));
		Set(shop, "AudioSet", Speaker());
	}

	[Fact]
	public void CoinsStayAboveZeroAndStrengthIsCappedAndSavedWithItsTime()
	{
		int changes = 0;
		PlayerPrefsKey.OnCoinChange += () => changes++;
		// Starting from 50, adding 20 and then removing 100 floors the balance at 0 instead of
		// -30. Each call raises OnCoinChange once, two in all.
		Assert.Equal(50, PlayerPrefsKey.GetGameCoins());
		PlayerPrefsKey.AddGameCoins(20);
		PlayerPrefsKey.AddGameCoins(-100);
		Assert.Equal(0, PlayerPrefsKey.GetGameCoins());
		Assert.Equal(2, changes);

		// Strength defaults to 100, and a higher value is held at 100.
		Assert.Equal(100, PlayerPrefsKey.GetStrength());
		PlayerPrefsKey.SetStrengthValue(150);
		Assert.Equal(100, PlayerPrefsKey.GetStrength());
		PlayerPrefsKey.SetStrengthValue(40);
		Assert.Equal(40, PlayerPrefsKey.GetStrength());

		// Days, hours, minutes and seconds are summed in seconds: 1 day 12 h = 86400 + 43200 =
		// 129600.
		Assert.Equal(129600, PlayerPrefsKey.timeChangeToSecond(1, 12, 0, 0));
		Assert.Equal(172800, PlayerPrefsKey.timeChangeToSecond(2, 0, 0, 0));
		// The stored value is the month, a dash, then those seconds. Reading the clock before and
		// after the call allows for a second boundary crossed during it.
		DateTime before = DateTime.Now;
		PlayerPrefsKey.SetStrengthTime();
		DateTime after = DateTime.Now;
		Assert.Contains(PlayerPrefsKey.getStrengthTime(), new[] { before, after }.Select(d => d.Month + "-" + PlayerPrefsKey.timeChangeToSecond(d.Day, d.Hour, d.Minute, d.Second)));
	}

	DressControl shop;
	Transform camera;

	void ParrotShop()
	{
		Open("DressScene", () =>
		{
			camera = MainCamera().transform;
			shop = Add<DressControl>("DressControl");
			// Three suits priced 0, 30 and 100, and two parrots that default to Suit0. Every
			// material is named after its suit so the asserts can tell which one a renderer wears.
			shop.DressSet = new[] { 0, 30, 100 }.Select((price, i) => new DressMaterials
			{
				Price = price, SaveName = "Suit" + i, MaterialName = "Suit " + i,
				Body = new Material { name = "body" + i }, Tail = new Material { name = "tail" + i }, Wings = new Material { name = "wings" + i }
			}).ToList();
			shop.Players = new[] { "ParrotSkinOne", "ParrotSkinTwo" }.Select(name => new PlayerMaterials
			{
				PlayerName = name, DefaultSkinName = "Suit0",
				Body = Add<SkinnedMeshRenderer>(name + "Body"), Tail = Add<SkinnedMeshRenderer>(name + "Tail"), Wings = Add<SkinnedMeshRenderer>(name + "Wings")
			}).ToList();
			// The boxes at x = -2 and 2 give TapParrot something to hit; Pos1, the camera spot for
			// the left parrot, is also at x = -2.
			Box("ParrotOne", null, new Vector3(-2, 0, 0));
			Box("ParrotTwo", null, new Vector3(2, 0, 0));
			shop.CurrentCamera = camera;
			shop.CameraDefaultPos = Obj("Default").transform;
			shop.CameraDefaultPos.position = camera.position;
			shop.Camerapos1 = Obj("Pos1").transform;
			shop.Camerapos1.position = new Vector3(-2, 0, -5);
			shop.Camerapos2 = Obj("Pos2").transform;
			foreach (string panel in new[] { "Panel_Select", "Panel_NoCoin", "BackButton", "GuideLabel", "GuideTouch" })
				typeof(DressControl).GetField(panel).SetValue(shop, Obj(panel, shop.gameObject, false));
			shop.SelectState = Marks("Select", 3, shop.gameObject);
			shop.BuyState = Marks("Buy", 3, shop.gameObject);
			shop.CoinLabel = Add<UILabel>("Coins");
			shop.DressNameLabel = Add<UILabel>("DressName");
			shop.AudioSet = Speaker();
		});
		Host.Frame();
	}

	void TapParrot(float x)
	{
		Vector3 at = Screen(new Vector3(x, 0, 0));
		Tap(at.x, at.y);
	}

	[Fact]
	public void TheParrotShopDressesBothParrotsAndSelectsOneByATap()
	{
		// The saved Suit2 is worn by the second parrot at start, while the first parrot falls back
		// to Suit0.
		PlayerPrefs.SetString("ParrotSkinTwo", "Suit2");
		ParrotShop();
		Assert.Equal("body0", shop.Players[0].Body.material.name);
		Assert.Equal("wings2", shop.Players[1].Wings.material.name);
		// Tapping the left parrot opens the select panel, moves the camera to Pos1 within 0.6 s,
		// and marks Suit0 selected with the other two still to buy. Tapping the right parrot moves
		// the mark to its saved Suit2.
		TapParrot(-2);
		Host.Run(0.6f);
		Assert.True(shop.Panel_Select.activeSelf && shop.BackButton.activeSelf);
		Assert.Equal(new Vector3(-2, 0, -5), camera.position);
		Assert.Equal(new[] { true, false, false }, shop.SelectState.Select(s => s.activeSelf));
		Assert.Equal(new[] { false, true, true }, shop.BuyState.Select(s => s.activeSelf));
		TapParrot(2);
		Assert.Equal(new[] { false, false, true }, shop.SelectState.Select(s => s.activeSelf));
		// Hiding the panel returns the camera to its default spot at (0, 0, -10) and leaves the
		// touch hint off.
		shop.ClickHideSelect();
		Host.Run(0.6f);
		Assert.False(shop.Panel_Select.activeSelf);
		Assert.Equal(new Vector3(0, 0, -10), camera.position);
		Assert.False(shop.GuideTouch.activeSelf);
	}

	[Fact]
	public void TheParrotShopWearsOwnedSuitsBuysWithEnoughCoinsAndRewardsFinishedVideos()
	{
		ParrotShop();
		// After 2 s the touch hint appears.
		Host.Run(2f);
		Assert.True(shop.GuideTouch.activeSelf);
		TapParrot(-2);
		// Buying Suit1 at 30 leaves 20 coins, records HaveBuySuit1, saves and wears it on the
		// first parrot, and clears its buy mark.
		shop.ClickButton("1");
		Assert.Equal(20, PlayerPrefsKey.GetGameCoins());
		Assert.Equal("20", shop.CoinLabel.text);
		Assert.Equal(1, PlayerPrefs.GetInt("HaveBuySuit1"));
		Assert.Equal("Suit1", PlayerPrefs.GetString("ParrotSkinOne"));
		Assert.Equal("tail1", shop.Players[0].Tail.material.name);
		Assert.False(shop.BuyState[1].activeSelf);

		// Switching to Suit0 and back to the owned Suit1 costs nothing. Suit2 at 100 opens the
		// no-coin panel and leaves the saved suit alone.
		shop.ClickButton("0");
		shop.ClickButton("1");
		Assert.Equal(20, PlayerPrefsKey.GetGameCoins());
		shop.ClickButton("2");
		Assert.True(shop.Panel_NoCoin.activeSelf);
		Assert.Equal("Suit1", PlayerPrefs.GetString("ParrotSkinOne"));

		// A skipped video pays nothing, while a finished one adds 20, taking the balance from 20
		// to 40.
		Advertisement.ready["rewardedVideo"] = ShowResult.Skipped;
		shop.WatchAds();
		Host.Frame();
		Advertisement.ready["rewardedVideo"] = ShowResult.Finished;
		shop.WatchAds();
		Host.Frame();
		Assert.Equal("40", shop.CoinLabel.text);
	}

	[Fact]
	public void BackHomeGoesThroughAReadyAdElseAtOnce()
	{
		ParrotShop();
		// Without interstitial fill, the way home goes straight to GameScene after one frame. With
		// fill, UIDress shows one interstitial and changes scene only a frame later.
		Singleton<MobileAdsManager>.Instance.InitInterstitalAds();
		shop.ClickBackToHome();
		Host.Frame();
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);

		GoogleMobileAd.interstitialsFill = true;
		UIDress dress = null;
		Open("DressScene", () =>
		{
			dress = Add<UIDress>("UIDress");
			dress.CoinLabel = Add<UILabel>("Coins");
			dress.AudioSet = Speaker();
		});
		dress.ClickBackToHome();
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
		Assert.Equal("DressScene", SceneManager.GetActiveScene().name);
		Host.Frame();
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheCharacterShopSavesTheChosenMaterialUnderItsKeys()
	{
		DressControl2 shop = null;
		Open("DressScene", () =>
		{
			shop = Add<DressControl2>("DressControl2");
			// Prices 0, 40 and 60. Material names equal their paths, so the asserts read the path
			// back.
			shop.DressSet = new[] { 0, 40, 60 }.Select((price, i) => new MouseDressMaterials { Price = price, SaveName = "Skin" + i, MaterialPath = "Skins/Skin" + i }).ToList();
			shop.DefaultMaterialName = "Skin0";
			shop.PlayerName = "MouseSkin";
			shop.PlayerRender = Add<SkinnedMeshRenderer>("Mouse");
			ShopScreen(shop);
		});
		Host.Frame();
		Assert.Equal(new[] { "0", "40", "60" }, shop.BuyPrice.Select(l => l.text));
		Assert.Equal("Skins/Skin0", shop.PlayerRender.material.name);
		// 60 is more than the 50 coins, so the no-coin panel opens. The 40 purchase leaves 10, and
		// the choice is saved as name, path and index under MouseSkin, MouseSkinPath and
		// MouseSkinType.
		shop.ClickButton("2");
		Assert.True(shop.Panel_NoCoin.activeSelf);
		shop.ClickButton("1");
		Assert.Equal(10, PlayerPrefsKey.GetGameCoins());
		Assert.Equal("Skins/Skin1", shop.PlayerRender.material.name);
		Assert.Equal(("Skin1", "Skins/Skin1", 1), (PlayerPrefs.GetString("MouseSkin"), PlayerPrefs.GetString("MouseSkinPath"), PlayerPrefs.GetInt("MouseSkinType")));
		Assert.Equal(new[] { false, true, false }, shop.SelectState.Select(s => s.activeSelf));
		Assert.Equal(new[] { false, false, true }, shop.BuyState.Select(s => s.activeSelf));
		shop.ClickHideSelect();
		Assert.False(shop.Panel_Select.activeSelf);
	}

	[Fact]
	public void TheSavedOutfitIsWornAtSceneLoad()
	{
		DressInit cat = null, parrot = null, dog = null;
		// The cat has a saved path and the first parrot a saved suit folder. The dog has nothing
		// saved and wears its default.
		PlayerPrefs.SetString("CatSkinPath", "Skins/Cat3");
		PlayerPrefs.SetString("ParrotSkinOne", "Parrot/Suit2");
		Open("GameScene", () =>
		{
			DressInit Init(string name, PlayerAniController.PlayerType type)
			{
				DressInit init = Add<DressInit>(name);
				init.PlayerName = name + "Skin";
				init.DefaultSkinName = "Default" + name;
				init.PlayerType = type;
				init.Body = Add<SkinnedMeshRenderer>(name + "Body");
				init.Wings = Add<SkinnedMeshRenderer>(name + "Wings");
				init.Tail = Add<SkinnedMeshRenderer>(name + "Tail");
				return init;
			}
			cat = Init("Cat", PlayerAniController.PlayerType.Cat);
			dog = Init("Dog", PlayerAniController.PlayerType.Dog);
			parrot = Init("Parrot", PlayerAniController.PlayerType.ParrotCouple);
			// The parrot reads the key ParrotSkinOne, and its three renderers get the folder plus
			// Body, Wings and Tail.
			parrot.PlayerName = "ParrotSkinOne";
		});
		Host.Frame();
		Assert.Equal("Skins/Cat3", cat.Body.material.name);
		Assert.Equal("DefaultDog", dog.Body.material.name);
		Assert.Equal(new[] { "Parrot/Suit2/Body", "Parrot/Suit2/Wings", "Parrot/Suit2/Tail" }, new[] { parrot.Body, parrot.Wings, parrot.Tail }.Select(r => r.material.name));
	}

	DressControlGirl girl;

	void GirlShop(bool store)
	{
		Open("DressScene", () =>
		{
			girl = Add<DressControlGirl>("Girl");
			girl.InStoreScene = store;
			girl.Price = new[] { 0, 30, 80 };
			// The eight part paths end in an underscore, and the asserts expect suit 1 to append
			// 2, as in Girl/Part6_2. showScarf is true for suit 1 only.
			girl.DressSet = new GirlDressSuit { MaterialPath = Enumerable.Range(0, 8).Select(i => "Girl/Part" + i + "_").ToArray(), showScarf = new[] { false, true, false } };
			foreach (string part in new[] { "EarRing", "Eyes", "Hair1", "Hair2", "Pants", "Shoes", "Top", "scarfObj" })
				typeof(DressControlGirl).GetField(part).SetValue(girl, Add<SkinnedMeshRenderer>(part));
			ShopScreen(girl);
		});
		Host.Frame();
	}

	[Fact]
	public void TheGirlShopBuysAndWearsSuitsAndOtherScenesWearTheSavedOne()
	{
		GirlShop(true);
		Assert.Equal(new[] { "0", "30", "80" }, girl.BuyPrice.Select(l => l.text));
		// Before any choice, CurrentGirlIndex is unset and the scarf is hidden.
		Assert.False(PlayerPrefs.HasKey("CurrentGirlIndex"));
		Assert.False(girl.scarfObj.gameObject.activeSelf);
		girl.ClickButton("2");
		Assert.True(girl.Panel_NoCoin.activeSelf);
		// Suit 1 at 30 leaves 20 coins, records HaveBuyGirlSuit1 and shows the scarf. Choosing the
		// owned suit again later costs nothing and saves CurrentGirlIndex 1.
		girl.ClickButton("1");
		Assert.Equal(20, PlayerPrefsKey.GetGameCoins());
		Assert.Equal(1, PlayerPrefs.GetInt("HaveBuyGirlSuit1"));
		Assert.Equal("Girl/Part6_2", girl.Top.material.name);
		Assert.Equal("Girl/Part7_2", girl.scarfObj.material.name);
		Assert.True(girl.scarfObj.gameObject.activeSelf);
		Assert.Equal(new[] { false, true, false }, girl.SelectState.Select(s => s.activeSelf));
		girl.ClickButton("0");
		girl.ClickButton("1");
		Assert.Equal(20, PlayerPrefsKey.GetGameCoins());
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentGirlIndex"));
		girl.ClickHideSelect();
		Assert.False(girl.Panel_Select.activeSelf);

		// Outside the store, the saved suit is worn, the select panel stays shut and the prices
		// stay blank.
		GirlShop(false);
		Assert.Equal("Girl/Part0_2", girl.EarRing.material.name);
		Assert.False(girl.Panel_Select.activeSelf);
		Assert.Equal("", girl.BuyPrice[0].text);
	}

	static UIDress CoinScreen()
	{
		UIDress dress = null;
		Open("DressScene", () =>
		{
			dress = Add<UIDress>("UIDress");
			dress.CoinLabel = Add<UILabel>("Coins");
			dress.Panel_NoCoin = Obj("Panel_NoCoin", active: false);
			dress.AudioSet = Speaker();
		});
		Host.Frame();
		return dress;
	}

	[Fact]
	public void TheCoinScreenFollowsCoinsWhileEnabledAndRewardsFinishedVideos()
	{
		UIDress dress = CoinScreen();
		Assert.Equal("50", dress.CoinLabel.text);
		// While enabled, the label follows each coin change at once: 50 + 5 = 55, and a finished
		// video adds 20 to reach 75. Once disabled, it stops following.
		PlayerPrefsKey.AddGameCoins(5);
		Assert.Equal("55", dress.CoinLabel.text);
		dress.ClickAddCoin();
		Assert.True(dress.Panel_NoCoin.activeSelf);
		dress.CloseAddCoin();
		Assert.False(dress.Panel_NoCoin.activeSelf);
		Advertisement.ready["rewardedVideo"] = ShowResult.Finished;
		dress.WatchAds();
		Host.Frame();
		Assert.Equal("75", dress.CoinLabel.text);
		dress.enabled = false;
		PlayerPrefsKey.AddGameCoins(5);
		Assert.Equal("75", dress.CoinLabel.text);
	}

	[Fact]
	public void TheCoinScreenHiddenByItsObjectStopsFollowingCoinsAndFollowsOnceWhenShownAgain()
	{
		UIDress dress = CoinScreen();
		// Hidden, the label misses the +8. Shown again, it reads the whole balance on the next
		// change, 50 + 8 + 9 = 67. Hidden once more, it misses the +1.
		dress.gameObject.SetActive(false);
		PlayerPrefsKey.AddGameCoins(8);
		Assert.Equal("50", dress.CoinLabel.text);
		dress.gameObject.SetActive(true);
		PlayerPrefsKey.AddGameCoins(9);
		Assert.Equal("67", dress.CoinLabel.text);
		dress.gameObject.SetActive(false);
		PlayerPrefsKey.AddGameCoins(1);
		Assert.Equal("67", dress.CoinLabel.text);
	}

	[Fact]
	public void TheBackgroundIsTheSavedOneAndThePickerToggles()
	{
		UISelectBG picker = null;
		Sprite[] sprites = { new Sprite(), new Sprite() };
		Texture[] textures = { new Texture(), new Texture() };
		// A saved BGIndex of 1 shows the second sprite at load, and selecting 0 saves 0. With
		// IsDynamicLoading the sprite comes from its path and is named BG/bg1.
		PlayerPrefs.SetInt("BGIndex", 1);
		Open("GameScene", () =>
		{
			Obj("BG").AddComponent<SpriteRenderer>().tag = "BG";
			picker = Add<UISelectBG>("Picker");
			picker.SpriteSet = sprites;
			picker.SpritePath = new[] { "BG/bg0", "BG/bg1" };
			picker.DownButton = Add<UITexture>("Down");
			picker.TextureSet = textures;
			picker.UIMove = Add<Animator>("Move");
		});
		Host.Frame();
		Assert.Same(sprites[1], picker.SpriteBG.sprite);
		picker.SelectBG("0");
		Assert.Same(sprites[0], picker.SpriteBG.sprite);
		Assert.Equal(0, PlayerPrefs.GetInt("BGIndex"));
		picker.IsDynamicLoading = true;
		picker.SelectBG("1");
		Assert.Equal("BG/bg1", picker.SpriteBG.sprite.name);

		// ChangeState alternates: first the second texture with Move, then the first texture with
		// Back.
		picker.ChangeState();
		Assert.Same(textures[1], picker.DownButton.mainTexture);
		Assert.True(picker.UIMove.GetBool("Move"));
		picker.ChangeState();
		Assert.Same(textures[0], picker.DownButton.mainTexture);
		Assert.True(picker.UIMove.GetBool("Back"));
	}

	[Fact]
	public void TheDressButtonsResetEachTimeTheyAreEnabled()
	{
		UIDressButton buttons = null;
		Open("DressScene", () =>
		{
			buttons = Add<UIDressButton>("Buttons");
			buttons.Buttons = new[] { Add<UIButton>("A"), Add<UIButton>("B") };
			buttons.ButtonsAni = new[] { buttons.Buttons[0].gameObject.AddComponent<Animator>(), null };
		});
		// Enabling resets each button sprite to ButtonDown and disables the animator of A. B's
		// animator entry is null and the reset still completes.
		Assert.Equal("ButtonDown", buttons.Buttons[1].normalSprite);
		buttons.Buttons[0].normalSprite = "ButtonDownSelect";
		buttons.ButtonsAni[0].enabled = true;
		buttons.gameObject.SetActive(false);
		buttons.gameObject.SetActive(true);
		Assert.Equal("ButtonDown", buttons.Buttons[0].normalSprite);
		Assert.False(buttons.ButtonsAni[0].enabled);
	}
}
