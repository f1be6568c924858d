/*
 * Exercises the girl's action buttons and mini games, start-up analytics sessions, singletons, the
 * loading bar, an intro flight, persistent music, pause, sprite and UI fades, and delayed hiding.
 * Random outcomes are pinned by searching for a seed whose first draw gives the wanted result,
 * then seeding again just before the call that draws. Console output is captured where the only
 * sign of a result is a printed line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Analytics;
using MoreMountains.CorgiEngine;
using SkyFlightGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MiscTests : World
{
	GirlButtonAction girl;

	void Girl()
	{
		Open("GirlScene", () =>
		{
			girl = Add<GirlButtonAction>("Girl");
			girl.ChildAni = girl.gameObject.AddComponent<Animator>();
			girl.actionListObj = Obj("Actions");
			girl.handSelect = Obj("Hands", active: false);
			girl.fingerSelect = Obj("Fingers", active: false);
			girl.dropItem = Add<Animator>("Item");
			girl.buttonAnim = Add<Animator>("Buttons");
			girl.playerFingerAnim = Add<Animator>("PlayerFinger");
			girl.playerFingerAnim.gameObject.SetActive(false);
			girl.girlDance = new[] { "Dance1", "Dance2", "Dance3" };
			girl.girlKiss = new[] { "Kiss1", "Kiss2" };
			girl.girlFingerGame = new[] { "Shitou", "Bu", "Jiandao" };
		});
	}

	/// <summary>Which of the names each press sets on the girl.</summary>
	List<string> Presses(Action press, string[] names)
	{
		List<string> set = new List<string>();
		for (int i = 0; i < 4; i++)
		{
			press();
			// Single fails unless exactly one of the names is set after a press; resetting that
			// trigger lets the next press be read on its own.
			set.Add(names.Single(n => girl.ChildAni.GetBool(n)));
			girl.ChildAni.ResetTrigger(set.Last());
		}
		return set;
	}

	[Fact]
	public void DanceAndKissPressesPlayTheNextSavedOneAndWrap()
	{
		Girl();
		// Dance presses step through the list and wrap after the third, and the first press also
		// hides actionListObj.
		Assert.Equal(new[] { "Dance1", "Dance2", "Dance3", "Dance1" }, Presses(girl.GirlDanceButtonClick, girl.girlDance));
		Assert.False(girl.actionListObj.activeSelf);
		Assert.Equal(new[] { "Kiss1", "Kiss2", "Kiss1", "Kiss2" }, Presses(girl.GirlKissButtonClick, girl.girlKiss));
		// After four kiss presses that wrap twice, the saved GirlActionKissTag reads 2.
		Assert.Equal(2, PlayerPrefs.GetInt("GirlActionKissTag"));
	}

	/// <summary>
	/// Tries seeds from 0 upward until the callback's draw matches and returns that seed; the
	/// caller seeds again so the component's own first draw repeats the checked one. If no seed
	/// matches, the loop never ends.
	/// </summary>
	static int SeedWhere(Func<bool> drawn)
	{
		for (int seed = 0; ; seed++)
		{
			UnityEngine.Random.InitState(seed);
			if (drawn()) return seed;
		}
	}

	[Fact]
	public void TheGuessHandGameShowsTheItemInTheChosenHandSeventyTimesInAHundred()
	{
		foreach (bool right in new[] { true, false })
		{
			Girl();
			girl.GirlGuessHaneButtonClick();
			Assert.Equal(new Vector3(0, 5, 0), girl.dropItem.transform.localPosition);
			Assert.True(girl.dropItem.GetBool("Drop"));
			Host.Run(2.05f);
			Assert.True(girl.buttonAnim.GetBool("Hide"));
			Assert.False(girl.handSelect.activeSelf);
			Host.Run(2f);
			Assert.True(girl.handSelect.activeSelf);
			// Picks a seed whose Range(0, 100) draw is below 70 exactly when right is true;
			// choosing hand 1 then leaves the item in the left hand only in the right case.
			UnityEngine.Random.InitState(SeedWhere(() => UnityEngine.Random.Range(0, 100) < 70 == right));
			girl.SelectHand(1);
			Assert.False(girl.handSelect.activeSelf);
			Host.Run(1.1f);
			Assert.Equal(right, girl.dropItem.GetBool("InLeft"));
			Assert.False(girl.buttonAnim.GetBool("Show"));
			// After a right guess the buttons come back after 4 s, after a wrong guess after 2 s;
			// in the right case the item is hidden by then.
			Host.Run(right ? 4f : 2f);
			Assert.True(girl.buttonAnim.GetBool("Show"));
			Assert.False(girl.dropItem.gameObject.activeSelf && right);
		}
	}

	[Fact]
	public void TheFingerGameNeverDrawsShowsBothHandsAndDecidesTheWinner()
	{
		foreach (string pick in new[] { "Shitou", "Jiandao" })
		{
			Girl();
			girl.GirlFingerGameButtonClick();
			Assert.True(girl.fingerSelect.activeSelf && girl.buttonAnim.GetBool("Hide"));
			// A draw of 0 makes the girl show Shitou and prints girlLose, and a draw of 1 shows
			// Jiandao and prints girlwin; against the player's Bu only these two are drawn.
			UnityEngine.Random.InitState(SeedWhere(() => UnityEngine.Random.Range(0, 2) == (pick == "Shitou" ? 0 : 1)));
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is redirected because the winner is only printed, not stored.
			Console.SetOut(log);
			girl.SelectFinger("Bu");
			Host.Run(2.7f);
			// Neither hand is shown at 2.7 s; by 2.9 s the player's hand shows with GuessFinger 1
			// for the Bu pick, and only the drawn girl trigger is set.
			Assert.False(girl.playerFingerAnim.gameObject.activeSelf || girl.ChildAni.GetBool(pick));
			Host.Run(0.2f);
			Assert.True(girl.playerFingerAnim.gameObject.activeSelf);
			Assert.Equal(1, girl.playerFingerAnim.GetInteger("GuessFinger"));
			Assert.Equal(new[] { pick }, girl.girlFingerGame.Where(girl.ChildAni.GetBool));
			Host.Run(1.6f);
			Console.SetOut(console);
			Assert.True(girl.buttonAnim.GetBool("Show"));
			Assert.False(girl.playerFingerAnim.gameObject.activeSelf);
			Assert.Contains(pick == "Shitou" ? "girlLose" : "girlwin", log.ToString());
		}
	}

	static Flurry Keys(Action<GameObject> add)
	{
		// Opens StartScreen with one object the callback configures. The returned Flurry singleton
		// keeps its counts across these opens.
		Open("StartScreen", () => add(Obj("Keys")));
		return MonoSingleton<Flurry>.Instance;
	}

	[Fact]
	public void StartScreenMapsTheIdentifierAndStartsASessionOnEveryAwake()
	{
		Application.identifier = "talking.toy.funny.cat";
		Keys(go => go.AddComponent<StartScreen>());
		Flurry flurry = Keys(go => go.AddComponent<StartScreen>());
		Assert.Equal("YOUR_FLURRY_API_KEY_FUNNY_CAT", flurry.sessionKey);
		// Both opens start a session, and the identifier selects the session key.
		Assert.Equal(2, flurry.sessions);
	}

	[Fact]
	public void FlurrySetStartsASessionOnlyOnTheFirstLoadMatchingBySubstring()
	{
		Application.productName = "My Talking Elephant HD";
		Flurry flurry = Keys(go => go.AddComponent<FlurrySet>());
		// The product name is matched by substring and the log level is All. A second FlurrySet
		// without IsFirstLoad starts no session and keeps the key.
		Assert.Equal("YOUR_FLURRY_API_KEY_ELEPHANT", flurry.sessionKey);
		Assert.Equal(LogLevel.All, flurry.logLevel);
		Application.productName = "TalkingBunny";
		Keys(go => go.AddComponent<FlurrySet>());
		Assert.Equal((1, "YOUR_FLURRY_API_KEY_ELEPHANT"), (flurry.sessions, flurry.sessionKey));

		PlayerPrefsKey.IsFirstLoad = true;
		Application.productName = "Talking Other";
		// No product name matches here, so the value assigned to the _androidApiKey field becomes
		// the session key.
		Keys(go => Set(go.AddComponent<FlurrySet>(), "_androidApiKey", "SERIALIZED"));
		Assert.Equal("SERIALIZED", flurry.sessionKey);
	}

	class Manager : Singleton<Manager> { }

	[Fact]
	public void DestroyingADuplicateManagerLeavesTheLiveOne()
	{
		Manager live = Singleton<Manager>.Instance;
		// Destroying a second Manager component must leave Instance pointing at the first one.
		UnityEngine.Object.DestroyImmediate(Add<Manager>("Duplicate"));
		Host.Frame();
		Assert.Same(live, Singleton<Manager>.Instance);
	}

	[Fact]
	public void LoadingFollowsTheProgressAndEndsFull()
	{
		UIProgressBar bar = null;
		Open("Loading", () =>
		{
			bar = Add<UIProgressBar>("Bar");
			Add<UILoading>("Loading").ProgressBar = bar;
		});
		List<float> values = new List<float>();
		for (int i = 0; i < 6; i++)
		{
			Host.Frame();
			values.Add(bar.value);
		}
		// Each frame adds 0.25 until the bar is full, and after the full value WalkScene is
		// active.
		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 1f, 1f }, values);
		Assert.Equal("WalkScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheEagleFliesStepsBackAndTheCameraFollows()
	{
		SFGEagleIntro eagle = null;
		Open("Intro", () =>
		{
			eagle = Add<SFGEagleIntro>("Eagle");
			eagle.gameObject.AddComponent<Animator>();
			eagle.cameraObject = Obj("Camera").transform;
			eagle.moveSpeed = 3;
			eagle.resetDistance = 5;
		});
		Host.Run(1f);
		// At speed 3 the eagle is near z 3 after one second. Past the reset distance of 5 it steps
		// back 5, so at 2 s it is near 6 − 5 = 1. The camera copies its position.
		Assert.Equal(3, eagle.transform.position.z, 1);
		Assert.Equal(eagle.transform.position, eagle.cameraObject.position);
		Host.Run(1f);
		Assert.Equal(1, eagle.transform.position.z, 1);
		Host.Run(20f);
		Assert.True(eagle.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Flap"));
	}

	[Fact]
	public void TheMusicIsKeptAcrossLoadsAndASecondCopyRemovesItself()
	{
		Action music = () => Add<SFGGlobalMusic>("Music").tag = "Music";
		Open("Menu", music);
		Host.Frame();
		SFGGlobalMusic first = UnityEngine.Object.FindObjectOfType<SFGGlobalMusic>();
		Open("Level", music);
		Host.Frame();
		// The copy added when Level opens removes itself, so the first instance is the only one
		// left.
		Assert.Same(first, UnityEngine.Object.FindObjectsOfType(typeof(SFGGlobalMusic)).Single());
	}

	[Fact]
	public void PauseStopsTimeOnStartAndResumeRestoresTheScaleItFound()
	{
		Time.timeScale = 0.5f;
		SFGPause pause = null;
		Open("Level", () => pause = Add<SFGPause>("Pause"));
		Host.Frame();
		// The scale found is 0.5; the pause sets 0 on its first frame, and Resume restores 0.5.
		Assert.Equal(0, Time.timeScale);
		pause.Pause();
		pause.Resume();
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void APauseBegunAtTimeScaleZeroResumesToOne()
	{
		Time.timeScale = 0;
		SFGPause pause = null;
		Open("Level", () => pause = Add<SFGPause>("Pause"));
		Host.Frame();
		pause.Pause();
		pause.Resume();
		// When the scale found was 0, Resume sets 1 instead of restoring 0.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void FadingASpriteLeavesAnotherSpriteThatSharesItsMaterialAsItWas()
	{
		Material shared = Resources.Load<Material>("Sprites/Shared");
		SpriteRenderer faded = Add<SpriteRenderer>("Faded"), other = Add<SpriteRenderer>("Other");
		faded.material = other.material = shared;
		Add<DelayHide>("Runner").StartCoroutine(MMFade.FadeSprite(faded, 0.1f, new Color(1, 0, 0, 0)));
		Host.Run(0.2f);
		// Fading one sprite changes only its own material; the other renderer and the shared asset
		// stay white.
		Assert.Equal(0, faded.material.color.a);
		Assert.Equal(Color.white, other.material.color);
		Assert.Equal(Color.white, shared.color);
	}

	[Fact]
	public void EachFadeReachesItsTargetEasingAlphaOnlyAndStopsIfItsTargetIsGone()
	{
		Color red = new Color(1, 0, 0, 0);
		MonoBehaviour runner = Add<DelayHide>("Runner");
		UI2DSprite sprite2D = Add<UI2DSprite>("Sprite2D");
		Image image = Add<Image>("Image");
		Text text = Add<Text>("Text");
		SpriteRenderer sprite = Add<SpriteRenderer>("Sprite");
		CanvasGroup group = Add<CanvasGroup>("Group");
		Image gone = Add<Image>("Gone");
		runner.StartCoroutine(MMFade.FadeImage(sprite2D, 1f, red));
		runner.StartCoroutine(MMFade.FadeImage(image, 1f, red));
		runner.StartCoroutine(MMFade.FadeText(text, 1f, red));
		runner.StartCoroutine(MMFade.FadeSprite(sprite, 1f, red));
		runner.StartCoroutine(MMFade.FadeCanvasGroup(group, 1f, 0f));
		runner.StartCoroutine(MMFade.FadeImage(gone, 1f, red));
		// gone is destroyed right after its fade starts. Its color is read after the first frame
		// and must not change afterwards.
		UnityEngine.Object.Destroy(gone);
		Host.Frame();
		Color before = gone.color;
		Host.Run(0.5f);
		foreach (Color c in new[] { sprite2D.color, image.color, text.color, sprite.material.color })
		{
			// Halfway through, RGB already equals the target while alpha lies between 0.4 and 0.6,
			// so only alpha eases.
			Assert.Equal((1f, 0f, 0f), (c.r, c.g, c.b));
			Assert.InRange(c.a, 0.4f, 0.6f);
		}
		Assert.InRange(group.alpha, 0.4f, 0.6f);
		Host.Run(0.6f);
		Assert.All(new[] { sprite2D.color, image.color, text.color, sprite.material.color }, c => Assert.Equal(red, c));
		Assert.Equal(0, group.alpha);
		Assert.Equal(before, gone.color);
	}

	[Fact]
	public void DelayHideHidesAfterEachEnableWithoutASecondPendingHide()
	{
		DelayHide hide = null;
		Open("Level", () => (hide = Add<DelayHide>("Tip")).DelayTime = 1f);
		Host.Run(0.5f);
		hide.gameObject.SetActive(false);
		hide.gameObject.SetActive(true);
		Host.Run(0.6f);
		// The hide begun at start still fires at 1.0 s despite the disable and enable at 0.5 s.
		// The enable at 1.1 s hides after its own full second: visible at 2.0 s, hidden by 2.2 s,
		// so no earlier hide was left pending to cut it short.
		Assert.False(hide.gameObject.activeSelf);
		hide.gameObject.SetActive(true);
		Host.Run(0.9f);
		Assert.True(hide.gameObject.activeSelf);
		Host.Run(0.2f);
		Assert.False(hide.gameObject.activeSelf);
	}
}
