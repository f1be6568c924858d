// The start: plays the engine's part for the game and no more. It builds the first scene, whose
// StartScreen the engine calls first, gives the builder of the scene it goes on to, and runs frames.
using System;
using Analytics;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program
{
	static void Main()
	{
		Host.Reset();
		Application.productName = "Talking Panda";
		Application.identifier = "talking.toy.funny.panda";
		// Both names go in the build list with StartScreen first, and Host.Scenes maps each name
		// to the code that builds that scene.
		Host.BuildScenes.AddRange(new[] { "StartScreen", "GameScene" });
		// The start screen is told to go on to GameScene.
		Host.Scenes["StartScreen"] = () => new GameObject("StartScreen").AddComponent<StartScreen>().FirstLevel = "GameScene";
		Host.Scenes["GameScene"] = BuildGameScene;

		Host.Open("StartScreen");
		// One frame runs before the session key is read, because the engine sends Start to new
		// components only inside a frame.
		Host.Frame();
		Console.WriteLine("analytics session key: " + MonoSingleton<Flurry>.Instance.sessionKey);
		while (SceneManager.GetActiveScene().name == "StartScreen" && Time.time < 10f) Host.Frame();
		// The loop above stops when the scene changes or after ten seconds of game time, so the
		// printed name shows which of the two happened.
		Console.WriteLine($"scene reached: {SceneManager.GetActiveScene().name} at {Time.time:F2} s");
		// One more frame sends Start to the objects that GameScene built before the pet is
		// inspected.
		Host.Frame();

		PlayerAniController pet = UnityEngine.Object.FindObjectOfType<PlayerAniController>();
		Console.WriteLine("pet on entering: trigger EnterGame " + (pet.playerAni.GetBool("EnterGame") ? "set" : "not set")
			+ ", clip " + pet.AudioSet.clip.name + (pet.AudioSet.isPlaying ? " playing" : " stopped"));
	}

	/// <summary>The pet as GameScene holds it.</summary>
	static void BuildGameScene()
	{
		// The MainCamera tag is the tag Unity's Camera.main looks for.
		GameObject camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 1, -10);
		new GameObject("EventSystem", typeof(EventSystem));

		GameObject pet = new GameObject("Panda");
		pet.AddComponent<Animator>().SetState("idle", "Idle");
		AudioSource voice = pet.AddComponent<AudioSource>();
		// The same AudioSource is given to both RepeatStateMachine and the controller, so they
		// play through one voice.
		pet.AddComponent<RepeatStateMachine>().AudioSouceSet = voice;
		PlayerAniController controller = pet.AddComponent<PlayerAniController>();
		controller.CurrentPlayerType = PlayerAniController.PlayerType.Panda;
		controller.AudioSet = voice;
		controller.PlayerPos = new GameObject("PlayerPos").transform;
		// There are no big actions, and seven two-second touch clips named touch1 to touch7.
		controller.BigActions = new AudioClip[0];
		controller.TouchActions = new AudioClip[7];
		for (int i = 0; i < 7; i++) controller.TouchActions[i] = AudioClip.OfLength("touch" + (i + 1), 2f);
		pet.AddComponent<PlayerSoundControl>();

		UIOutDoor screen = new GameObject("UIOutDoor").AddComponent<UIOutDoor>();
		GameObject shot = new GameObject("ScreenShot");
		shot.AddComponent<ScreenShotControl>().ScreenShotPanel = Panel("ScreenShotPanel");
		screen.MainPanel = Panel("MainPanel");
		screen.MoreAppPanel = Panel("MoreAppPanel");
		screen.RatePanel = Panel("RatePanel");
		screen.ExitPanel = Panel("ExitPanel");
	}

	/// <summary>
	/// Each panel is created inactive, so it stays hidden until game code calls SetActive(true) on
	/// it.
	/// </summary>
	static GameObject Panel(string name)
	{
		GameObject panel = new GameObject(name);
		panel.SetActive(false);
		return panel;
	}
}
