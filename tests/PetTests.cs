/*
 * Drives a single pet in GameScene through taps, swipes, action buttons and ads, reading its
 * Animator parameters, its AudioSource and two event logs. Scene builds the pet with a UIOutDoor
 * plus optional extra setup. It subscribes MoveComplete and TouchCall so that each move and touch
 * code is appended to the moves and touches lists. Scene does not clear those lists; Idle clears
 * moves once the entry is over, and touches keeps everything a fact causes. Facts that call Scene
 * twice rely on ani and voice being re-read after every Open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Type = PlayerAniController.PlayerType;

public class PetTests : World
{
	PlayerAniController pet;
	Animator ani;
	AudioSource voice;
	UIOutDoor outDoor;
	/// <summary>
	/// Filled by the handlers in Scene; each entry is the integer its event carried.
	/// </summary>
	readonly List<int> moves = new List<int>(), touches = new List<int>();

	void Scene(Type type = Type.Panda, PlayerAniController.SceneType scene = PlayerAniController.SceneType.OutDoor, Action more = null)
	{
		Open("GameScene", () =>
		{
			pet = Pet(type);
			pet.CurrentScene = scene;
			pet.MoveComplete += (s, e) => moves.Add(e);
			pet.TouchCall += (s, e) => touches.Add(e);
			outDoor = Add<UIOutDoor>("UIOutDoor");
			more?.Invoke();
		});
		// Read after Open returns, so a second Scene call in the same fact points these at the new
		// pet.
		ani = pet.playerAni;
		voice = pet.AudioSet;
	}

	/// <summary>Past the entry clip and the half second in which taps are held back.</summary>
	void Idle()
	{
		Host.Run(1.2f);
		// Clearing drops the -1 that the entry reports through MoveComplete, so later asserts see
		// only the moves the fact itself causes.
		moves.Clear();
	}

	void TapPart(string part)
	{
		Vector3 at = Screen(pet.transform.Find(part).position);
		Tap(at.x, at.y);
	}

	void Swipe(float dx, float dy)
	{
		// Presses at (240, 700), moves by (dx, dy) and releases, spending one frame on the press
		// and one on the release.
		Host.Pointer(240, 700);
		Host.Press();
		Host.Frame();
		Host.Pointer(240 + dx, 700 + dy);
		Host.Release();
		Host.Frame();
	}

	[Fact]
	public void EntrySetsEnterGameResetsThePoseAndKeepsTheEntryClipPlaying()
	{
		Scene();
		// The pet is displaced before the entry runs. The entry puts it back at zero and reports
		// move -1.
		pet.transform.localPosition = new Vector3(3, 0, 0);
		Host.Run(0.5f);
		Assert.True(ani.GetBool("EnterGame"));
		Assert.Equal(Vector3.zero, pet.transform.localPosition);
		Assert.Equal(-1, moves[0]);
		Assert.Same(pet.TouchActions[6], voice.clip);
		Assert.True(voice.isPlaying);
		// Deactivating and reactivating the object has to leave the Animator enabled.
		pet.gameObject.SetActive(false);
		pet.gameObject.SetActive(true);
		Assert.True(ani.enabled);

		// In the kitchen scene the entry clip is not playing after half a second.
		Scene(scene: PlayerAniController.SceneType.KitchenRoom);
		Host.Run(0.5f);
		Assert.False(voice.isPlaying);
	}

	[Fact]
	public void TapOnABodyPartPlaysItsTouchAndTheParrotMirrorsIt()
	{
		Animator parrot = null;
		Scene(more: () =>
		{
			ParrotPlayer parrotPlayer = Add<ParrotPlayer>("Parrot");
			parrotPlayer.PlayerAni = parrot = parrotPlayer.gameObject.AddComponent<Animator>();
			parrotPlayer.StickAni = Add<Animator>("Stick");
		});
		Idle();
		// A belly tap gives TouchType 2, move 7 and touch 2, plays TouchActions[1], and is copied
		// onto the parrot's Animator. A leg tap gives TouchType 8.
		TapPart("Belly");
		Assert.Equal(2, ani.GetInteger("TouchType"));
		Assert.True(ani.GetBool("EnterTouch"));
		Assert.Same(pet.TouchActions[1], voice.clip);
		Assert.Equal(new[] { 7 }, moves);
		Assert.Equal(new[] { 2 }, touches);
		Assert.Equal(2, parrot.GetInteger("TouchType"));
		Assert.True(parrot.GetBool("EnterTouch"));
		TapPart("Leg");
		Assert.Equal(8, ani.GetInteger("TouchType"));
	}

	[Fact]
	public void NoTouchDuringABigActionOrTheEntryOrWhenThePointerIsOnTheUI()
	{
		Camera uiCamera = null;
		Scene(more: () =>
		{
			uiCamera = Add<Camera>("UI Camera");
			uiCamera.transform.position = new Vector3(0, 0, -10);
			uiCamera.cullingMask = 1 << LayerMask.NameToLayer("UI");
			uiCamera.gameObject.AddComponent<UICamera>();
			// A box on the UI layer at height 4 acts as a button that the UI camera's culling mask
			// lets it hit.
			Box("Button", null, new Vector3(0, 4, 0), "UI");
		});
		Idle();
		// Taps during BigAction and during EnterGame are dropped.
		ani.SetState("action1", "BigAction");
		TapPart("Head");
		ani.SetState("enter", "EnterGame");
		TapPart("Head");
		ani.SetState("idle", "Idle");

		Vector3 button = Screen(new Vector3(0, 4, 0)), head = Screen(pet.transform.Find("Head").position);
		// A press that starts on the UI button and is released over the head gives no touch
		// either.
		Host.Pointer(button.x, button.y);
		Host.Press();
		Host.Frame();
		Host.Pointer(head.x, head.y);
		Host.Release();
		Host.Frame();

		// A full-screen Image overlay swallows a head tap. Once the overlay is hidden, the same
		// tap gives touch 1.
		UnityEngine.UI.Image overlay = Add<UnityEngine.UI.Image>("Overlay");
		overlay.screenRect = new Rect(0, 0, 480, 800);
		TapPart("Head");
		Assert.Empty(touches);

		overlay.gameObject.SetActive(false);
		TapPart("Head");
		Assert.Equal(new[] { 1 }, touches);
	}

	[Fact]
	public void SwipesGiveLeftRightAndVertical()
	{
		Scene();
		Idle();
		Swipe(-100, 0);
		Swipe(100, 0);
		Swipe(0, -100);
		Swipe(50, 0);
		// Left, right and downward swipes of 100 pixels give touches 5, 6 and 7. The 50-pixel
		// swipe adds nothing, and the clip is the one for touch 7.
		Assert.Equal(new[] { 5, 6, 7 }, touches);
		Assert.Same(pet.TouchActions[7], voice.clip);
	}

	/// <summary>
	/// Taps the head count times, 0.3 s apart, then waits 0.5 s so the result of the series has
	/// time to show.
	/// </summary>
	void HeadTaps(int count)
	{
		for (int i = 0; i < count; i++)
		{
			TapPart("Head");
			Host.Run(0.3f);
		}
		Host.Run(0.5f);
	}

	[Fact]
	public void SixQuickHeadTapsOfACatShowTheStarsAndFiveDoNot()
	{
		GameObject stars = null;
		Action more = () =>
		{
			stars = Obj("Stars", active: false);
			pet.ClickHeadEffect = stars;
			// The stars are expected at HeadPos plus EffectOffset: (0, 3, 0) + (0, 1, 0) = (0, 4,
			// 0).
			pet.HeadPos.position = new Vector3(0, 3, 0);
			pet.EffectOffset = new Vector3(0, 1, 0);
		};
		Scene(Type.Cat, more: more);
		Idle();
		HeadTaps(5);
		Assert.False(stars.activeSelf);
		Assert.False(ani.GetBool("HeadFall"));

		// A fresh scene starts the six-tap run with no taps counted. Six taps show the stars, set
		// HeadFall and play HeadStarAudio, where five did none of these.
		Scene(Type.Cat, more: more);
		Idle();
		HeadTaps(6);
		Assert.True(stars.activeSelf);
		Assert.Equal(new Vector3(0, 4, 0), stars.transform.position);
		Assert.True(ani.GetBool("HeadFall"));
		Assert.Same(pet.GetComponent<PlayerSoundControl>().HeadStarAudio, voice.clip);
	}

	[Fact]
	public void ActionButtonPlaysTheActionOnceAndNotDuringTheEntry()
	{
		Scene();
		ani.SetState("enter", "EnterGame");
		Idle();
		// During the entry, action "2" leaves ActionType at 0. From Idle it sets ActionType 2,
		// plays BigActions[1] and reports move 2.
		outDoor.ClickPlayerAni("2");
		Assert.Equal(0, ani.GetInteger("ActionType"));

		ani.SetState("idle", "Idle");
		outDoor.ClickPlayerAni("2");
		Assert.Equal(2, ani.GetInteger("ActionType"));
		Assert.True(ani.GetBool("EnterAction"));
		Assert.Same(pet.BigActions[1], voice.clip);
		Assert.Equal(new[] { 2 }, moves);

		// Pressing the same action a second into BigAction neither restarts the clip, whose time
		// stays past 0.9 s, nor reports another move.
		ani.SetState("action2", "BigAction");
		Host.Run(1f);
		outDoor.ClickPlayerAni("2");
		Assert.True(voice.isPlaying && voice.time > 0.9f);
		Assert.Equal(new[] { 2 }, moves);
	}

	[Fact]
	public void NoActionWithinHalfASecondOfClosingTheMoreAppsPanel()
	{
		Scene(more: () => outDoor.MoreAppPanel = Obj("MoreAppPanel"));
		Idle();
		// A click 0.4 s after CloseMoreApp is ignored, while one 0.6 s after it works.
		outDoor.CloseMoreApp();
		Host.Run(0.4f);
		outDoor.ClickPlayerAni("4");
		Assert.Equal(0, ani.GetInteger("ActionType"));
		Host.Run(0.2f);
		outDoor.ClickPlayerAni("4");
		Assert.Equal(4, ani.GetInteger("ActionType"));
	}

	[Fact]
	public void EveryThresholdActionsAnAdComesFirstAndTheThresholdGrows()
	{
		Scene();
		Idle();
		MobileAdsManager ads = Singleton<MobileAdsManager>.Instance;
		// With GameSceneAdsShowNum at 2, the click shows an interstitial first and sets the action
		// only on the next frame. Afterwards the threshold is 3 and the count is 1.
		GoogleMobileAd.interstitialsFill = true;
		PlayerPrefsKey.GameSceneAdsShowNum = 2;
		outDoor.ClickPlayerAni("1");
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
		Assert.Equal(0, ani.GetInteger("ActionType"));
		Host.Frame();
		Assert.Equal(1, ani.GetInteger("ActionType"));
		Assert.Equal(3, PlayerPrefsKey.GameSceneAdsShowNumMax);
		Assert.Equal(1, PlayerPrefsKey.GameSceneAdsShowNum);

		// With no interstitial fill, a ready video is shown instead, and the action again waits
		// one frame.
		GoogleMobileAd.interstitialsFill = false;
		Advertisement.ready["video"] = ShowResult.Skipped;
		PlayerPrefsKey.GameSceneAdsShowNum = 3;
		outDoor.ClickPlayerAni("3");
		Assert.Equal(new[] { "video" }, Advertisement.shown);
		Assert.Equal(1, ani.GetInteger("ActionType"));
		Host.Frame();
		Assert.Equal(3, ani.GetInteger("ActionType"));

		// With no ad of either kind available, the action plays at once and the threshold stays at
		// 6. When interstitials fill again, the next click raises it from 6 to 8.
		Advertisement.ready.Clear();
		PlayerPrefsKey.GameSceneAdsShowNum = PlayerPrefsKey.GameSceneAdsShowNumMax = 6;
		outDoor.ClickPlayerAni("4");
		Assert.Equal(4, ani.GetInteger("ActionType"));
		Assert.Equal(6, PlayerPrefsKey.GameSceneAdsShowNumMax);

		GoogleMobileAd.interstitialsFill = true;
		outDoor.ClickPlayerAni("5");
		Assert.Equal(8, PlayerPrefsKey.GameSceneAdsShowNumMax);
	}

	[Fact]
	public void ActionsReachTheParrotTheItemAndTheBones()
	{
		Animator parrot = null, stick = null;
		MoveItemParrotFour item = null;
		DynamicBone bone = null;
		Scene(more: () =>
		{
			ParrotPlayer parrotPlayer = Add<ParrotPlayer>("Parrot");
			parrotPlayer.PlayerAni = parrot = parrotPlayer.gameObject.AddComponent<Animator>();
			parrotPlayer.StickAni = stick = Add<Animator>("Stick");
			stick.SetState("swing");
			item = Add<MoveItemParrotFour>("Item");
			item.ChildItem = Obj("Child", item.gameObject, false);
			item.ChildAni = item.ChildItem.AddComponent<Animator>();
			item.Diamond = Obj("Diamond", item.gameObject, false);
			item.MoveTime = 5;
			item.ShowDiamondTime = 3;
			bone = pet.gameObject.AddComponent<DynamicBone>();
			Add<GirlDynamicBone>("Girl").MoveTime = 4;
		});
		Idle();
		// Action 4 reaches the parrot and the stick, shows and plays the item's child, and turns
		// DynamicBone off. By 3.1 s the diamond replaces the child. By 5.1 s the diamond is gone
		// and the bones are enabled again.
		outDoor.ClickPlayerAni("4");
		Assert.True(parrot.GetBool("EnterAction"));
		Assert.Equal(4, parrot.GetInteger("ActionType"));
		Assert.True(stick.GetBool("idle"));
		Assert.True(item.ChildItem.activeSelf);
		Assert.True(item.ChildAni.GetBool("Play"));
		Assert.False(bone.enabled);
		Host.Run(3.1f);
		Assert.True(item.Diamond.activeSelf);
		Assert.False(item.ChildItem.activeSelf);
		Assert.False(bone.enabled);
		Host.Run(2f);
		Assert.False(item.Diamond.activeSelf);
		Assert.True(bone.enabled);

		// Repeating action 4 and then resetting to Idle lets action 1 hide the item's child and
		// set action_1 on the stick. Action 5 then sets action_5.
		outDoor.ClickPlayerAni("4");
		ani.SetState("idle", "Idle");
		outDoor.ClickPlayerAni("1");
		Assert.False(item.ChildItem.activeSelf);
		Assert.True(stick.GetBool("action_1"));
		outDoor.ClickPlayerAni("5");
		Assert.True(stick.GetBool("action_5"));
	}

	[Fact]
	public void SoundControlPlaysTheHeadClips()
	{
		Scene(Type.Cat);
		Idle();
		PlayerSoundControl sounds = pet.GetComponent<PlayerSoundControl>();
		// ClickHeadSound plays as a one-shot and moves the repeat state machine to PlayAction. The
		// other two head sounds replace the main clip.
		sounds.ClickHeadSound();
		Assert.Equal(new[] { sounds.ClickHeadAudio }, voice.oneShots);
		Assert.Equal(RepeatStateMachine.AnimalsStates.PlayAction, pet.repeatSet.currentState);
		sounds.HeadSound();
		Assert.Same(sounds.HeadAudio1, voice.clip);
		sounds.HeadStarSound();
		Assert.Same(sounds.HeadStarAudio, voice.clip);
		Assert.True(voice.isPlaying);
	}
}
