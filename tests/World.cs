using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh world: the stand-in engine, its plug-ins and the game's own statics.
/// </summary>
public abstract class World
{
	protected World()
	{
		Host.Reset();
		PlayerPrefsKey.IsFirstLoad = true;
		PlayerPrefsKey.GameSceneAdsShowNum = 0;
		PlayerPrefsKey.GameSceneAdsShowNumMax = 2;
		PlayerPrefsKey.IsShowAdsBefore = PlayerPrefsKey.IsShowNativeMore = PlayerPrefsKey.IsShowNetMore = false;
		PlayerPrefsKey.MoreCloseTime = 0;
		typeof(PlayerPrefsKey).GetField("OnCoinChange", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		foreach (Type t in new[] { typeof(MobileAdsManager), typeof(Analytics.Flurry) })
			typeof(Analytics.MonoSingleton<>).MakeGenericType(t).GetField("s_IsDestroyed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	/// <summary>Loads a scene that the builder makes, as the engine loads a scene file.</summary>
	protected static void Open(string scene, Action build)
	{
		Host.Scenes[scene] = build;
		Host.Open(scene);
	}

	protected static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	protected static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>A serialized field that the inspector would set.</summary>
	protected static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }

	protected static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }

	static FieldInfo Field(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
			if (t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) is FieldInfo f) return f;
		throw new MissingFieldException(field);
	}

	protected static void Tap(float x, float y)
	{
		Host.Pointer(x, y);
		Host.Press();
		Host.Frame();
		Host.Release();
		Host.Frame();
	}

	protected static Camera MainCamera()
	{
		Camera camera = Add<Camera>("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	/// <summary>A box on a layer, centred at the world point.</summary>
	protected static BoxCollider Box(string name, GameObject parent, Vector3 at, string layer = "Default")
	{
		BoxCollider box = Add<BoxCollider>(name, parent);
		box.transform.position = at;
		box.gameObject.layer = LayerMask.NameToLayer(layer);
		return box;
	}

	/// <summary>
	/// The pet as a game scene holds it: camera, event system, the pet idle with its voice, the
	/// repeat machine, sounds and the touch colliders Head, Belly, LeftFeet, RightFeet and Leg.
	/// </summary>
	protected static PlayerAniController Pet(PlayerAniController.PlayerType type)
	{
		MainCamera();
		Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
		GameObject go = Obj("Pet");
		go.AddComponent<Animator>().SetState("idle", "Idle");
		AudioSource voice = go.AddComponent<AudioSource>();
		go.AddComponent<RepeatStateMachine>().AudioSouceSet = voice;
		PlayerAniController pet = go.AddComponent<PlayerAniController>();
		pet.CurrentPlayerType = type;
		pet.AudioSet = voice;
		pet.PlayerPos = Obj("PlayerPos").transform;
		pet.HeadPos = Obj("HeadPos").transform;
		pet.BigActions = Clips("action", 5, 3f);
		pet.TouchActions = Clips("touch", 8, 1f);
		pet.BlendShapes = go.AddComponent<SkinnedMeshRenderer>();
		PlayerSoundControl sounds = go.AddComponent<PlayerSoundControl>();
		sounds.ClickHeadAudio = AudioClip.OfLength("clickHead", 1f);
		sounds.HeadAudio1 = AudioClip.OfLength("head", 1f);
		sounds.HeadStarAudio = AudioClip.OfLength("star", 1f);
		string[] parts = { "Head", "Belly", "LeftFeet", "RightFeet", "Leg" };
		for (int i = 0; i < parts.Length; i++) Box(parts[i], go, new Vector3(i - 2, 0, 0), "PlayerAni");
		return pet;
	}

	protected static AudioClip[] Clips(string name, int count, float seconds)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = AudioClip.OfLength(name + (i + 1), seconds);
		return clips;
	}

	/// <summary>Where a world point is on the screen of the main camera.</summary>
	protected static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
}
