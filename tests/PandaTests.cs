/*
 * Exercises the panda dance scene through xUnit facts that each build the same scene with Scene
 * and then drive it through Host, the pet's Animator and direct calls on PandaControl. Scene wires
 * a PandaControl, a PuppetMaster with four limb boxes and a DragPlayer onto one pet. It stores
 * them in fields that the facts read afterwards, so Scene has to run before any field is used. The
 * facts cover the music each dance plays, unlocking dances by video, what happens when no video is
 * ready, and the step-by-step drag tutorial that the first fight starts.
 */
using System.Linq;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class PandaTests : World
{
	PlayerAniController pet;
	PandaControl panda;
	DragPlayer drag;
	Transform buttons, guide;
	PuppetMaster puppet;
	BehaviourPuppet behaviour;
	Camera uiCamera;

	/// <summary>
	/// Builds the UI tree that the panda code looks up by name. Panel_Main holds three action
	/// buttons, each with an inactive Sprite badge, and button 8 also gets a disabled ButtonFight
	/// animator and a BGCircle. Panel_Guide holds a Hand and a tips label. After wiring, the scene
	/// runs 1.2 seconds before the fact starts.
	/// </summary>
	void Scene()
	{
		Open("DanceScene", () =>
		{
			pet = Pet(PlayerAniController.PlayerType.Panda);
			Transform root = Obj("UI Root", Obj("UIReplace")).transform;
			uiCamera = Add<Camera>("Camera", root.gameObject);
			// The UI camera sits apart from the world camera at x = 100. The tutorial fact checks
			// that the Hand, seen through this camera, lands on the same screen point as a target
			// projected through Screen.
			uiCamera.transform.position = new Vector3(100, 0, 0);
			buttons = Obj("Panel_Main", root.gameObject).transform;
			foreach (string button in new[] { "ButtonAction6", "ButtonAction7", "ButtonAction8" })
				Obj("Sprite", Obj(button, buttons.gameObject), false);
			Add<Animator>("ButtonFight", buttons.Find("ButtonAction8").gameObject).enabled = false;
			Obj("BGCircle", buttons.Find("ButtonAction8").gameObject, false);
			guide = Obj("Panel_Guide", root.gameObject).transform;
			Obj("Hand", guide.gameObject, false);
			Add<UILabel>("Label", Obj("GuideTipsBoder", guide.gameObject, false));

			panda = pet.gameObject.AddComponent<PandaControl>();
			panda.PlayerControl = pet;
			panda.PlayerAni = pet.GetComponent<Animator>();
			panda.PlayerNav = pet.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
			panda.PlayerNav.enabled = false;
			panda.StandsPos = Obj("Stand").transform;
			// The four tips double as the names of the four target objects. Only Targets[0], the
			// left-hand target, is moved to (-1, 1.5, 0), and the tutorial fact projects it to
			// check where the Hand is placed.
			panda.GuideTips = new[] { "left hand", "right hand", "left foot", "right foot" };
			panda.Targets = panda.GuideTips.Select(t => Obj(t).transform).ToArray();
			panda.Targets[0].position = new Vector3(-1, 1.5f, 0);
			// Seven clips are requested and handed out in order: four drag clips, then two dance
			// musics, then the fight clip.
			AudioClip[] clips = Clips("panda", 7, 2f);
			(panda.DragLeftHandClip, panda.DragRightHandClip, panda.DragLeftFeetClip, panda.DragRightFeetClip) = (clips[0], clips[1], clips[2], clips[3]);
			(panda.Music1Clip, panda.Music2Clip, panda.FightClip) = (clips[4], clips[5], clips[6]);

			puppet = Add<PuppetMaster>("PuppetMaster");
			puppet.behaviours = new BehaviourBase[] { behaviour = Add<BehaviourPuppet>("Puppet") };
			string[] limbs = { "Bip001 L Hand", "Bip001 R Hand", "Bip001 L Foot", "Bip001 R Foot" };
			for (int i = 0; i < limbs.Length; i++)
			{
				// Limb i lies at x = 2i - 3, so L Hand, R Hand, L Foot and R Foot sit at x = -3,
				// -1, 1 and 3, all at height 1.5. Grab finds them by these names.
				GameObject limb = Box(limbs[i], null, new Vector3(i * 2 - 3, 1.5f, 0), "Puppet").gameObject;
				limb.AddComponent<Rigidbody>();
				limb.AddComponent<MuscleCollisionBroadcaster>().puppetMaster = puppet;
				limb.AddComponent<JointBreakBroadcaster>().puppetMaster = puppet;
			}
			drag = Add<DragPlayer>("Drag");
			drag.guideControl = panda;
			drag.PlayerAni = pet;
			// MoveTarget carries the ConfigurableJoint whose connectedBody the tutorial fact
			// reads. The bounds set next limit it to x in [-4, 2], which is why a long drag to the
			// right settles between 1.9 and 2.
			drag.MoveTarget = Add<ConfigurableJoint>("Target").transform;
			(drag.MinX, drag.MaxX, drag.MinZ, drag.MaxZ) = (-4, 2, -1, 1);
		});
		Host.Run(1.2f);
	}

	GameObject Button(int i) { return buttons.Find("ButtonAction" + i).gameObject; }

	[Fact]
	public void EachDancePressedWhileThePetIsIdlePlaysItsMusic()
	{
		Scene();
		foreach ((System.Action dance, AudioClip music) in new (System.Action, AudioClip)[] { (panda.Dance1, panda.Music1Clip), (panda.Dance2, panda.Music2Clip), (panda.Fight, panda.FightClip) })
		{
			// Each round puts the pet back to Idle before the dance, rather than leaving it in
			// whatever state the previous dance set. The 0.1 s run lets the music start.
			pet.repeatSet.currentState = RepeatStateMachine.AnimalsStates.Idle;
			dance();
			Host.Run(0.1f);
			Assert.True(pet.AudioSet.isPlaying);
			Assert.Same(music, pet.AudioSet.clip);
		}
	}

	/// <summary>
	/// The inactive Sprite child under an action button. The video-unlock fact expects it active on
	/// a dance that still needs a video.
	/// </summary>
	GameObject Badge(int i) { return buttons.Find("ButtonAction" + i + "/Sprite").gameObject; }

	[Fact]
	public void DancesUnlockWithAVideoAndRevealTheNextButtonTheFirstTime()
	{
		// The rewarded video is ready but ends Skipped, and Dance1 still unlocks. The final count
		// of two shown videos comes from Dance1 and Dance2; the fight adds none.
		Advertisement.ready["rewardedVideo"] = ShowResult.Skipped;
		Scene();
		Animator ani = pet.playerAni;
		Assert.True(Badge(6).activeSelf);
		Assert.False(Button(7).activeSelf || Button(8).activeSelf);
		// From the EnterGame state the dance is ignored and no video is requested.
		ani.SetState("enter", "EnterGame");
		panda.Dance1();
		Assert.Empty(Advertisement.shown);

		ani.SetState("idle", "Idle");
		panda.Dance1();
		// The trigger is not set within the Dance1 call itself; it appears after one Host.Frame,
		// once the video result has come back.
		Assert.False(ani.GetBool("OtherAction1"));
		Host.Frame();
		Assert.True(ani.GetBool("OtherAction1"));
		Assert.Same(panda.Music1Clip, pet.AudioSet.clip);
		// The unlock is saved as Dance1 = 1, the badge on button 6 disappears, and button 7
		// appears with its own badge.
		Assert.Equal(1, PlayerPrefs.GetInt("Dance1"));
		Assert.False(Badge(6).activeSelf);
		Assert.True(Button(7).activeSelf && Badge(7).activeSelf);

		// While the pet is in Music1, another Dance1 is refused, so the freshly reset trigger
		// stays off.
		ani.ResetTrigger("OtherAction1");
		ani.SetState("music1", "Music1");
		panda.Dance1();
		Assert.False(ani.GetBool("OtherAction1"));

		panda.Dance2();
		Host.Frame();
		Assert.True(ani.GetBool("OtherAction2"));
		// The second unlock reveals button 8 with its fight animator enabled and a BGCircle that
		// hides again within 3.1 seconds.
		Assert.True(Button(8).activeSelf && buttons.Find("ButtonAction8/ButtonFight").GetComponent<Animator>().enabled);
		Assert.True(buttons.Find("ButtonAction8/BGCircle").gameObject.activeSelf);
		Host.Run(3.1f);
		Assert.False(buttons.Find("ButtonAction8/BGCircle").gameObject.activeSelf);

		// With GuideDrag = 1 the drag tutorial counts as done, so the fight plays at once with its
		// clip instead of opening the tutorial.
		PlayerPrefs.SetInt("GuideDrag", 1);
		panda.ClickButtonFight();
		Assert.True(ani.GetBool("OtherAction3"));
		Assert.Same(panda.FightClip, pet.AudioSet.clip);
		ani.ResetTrigger("OtherAction3");
		// A second Fight while the pet is already in Fight is refused and shows no third video.
		ani.SetState("fight", "Fight");
		panda.Fight();
		Assert.False(ani.GetBool("OtherAction3"));
		Assert.Equal(2, Advertisement.shown.Count);
	}

	[Fact]
	public void WithNoVideoReadyALockedDancePlaysAtOnce()
	{
		Scene();
		Assert.False(Badge(6).activeSelf);
		panda.Dance1();
		Assert.True(pet.playerAni.GetBool("OtherAction1"));
		Assert.Equal(0, PlayerPrefs.GetInt("Dance1"));
	}

	/// <summary>Presses on a limb and drags it a little to the right.</summary>
	void Grab(string limb)
	{
		// The pointer is pressed on the limb's screen point and then moved 20 pixels right across
		// two 0.1 s steps. This way the drag code sees both a press on the limb and a move.
		Vector3 at = Screen(GameObject.Find(limb).transform.position);
		Host.Pointer(at.x, at.y);
		Host.Press();
		Host.Run(0.1f);
		Host.Pointer(at.x + 20, at.y);
		Host.Run(0.1f);
	}

	[Fact]
	public void TheFirstFightStartsTheDragTutorialStepByStep()
	{
		// With ShowFight set and GuideDrag unset, ClickButtonFight opens the tutorial. The action
		// buttons hide, the pet switches to Drag and the Stop state, and the tip names the first
		// limb.
		PlayerPrefs.SetInt("ShowFight", 1);
		Scene();
		panda.ClickButtonFight();
		Assert.False(buttons.gameObject.activeSelf);
		Assert.True(pet.playerAni.GetBool("Drag") && pet.isMove && panda.IsGuide);
		Assert.Equal(RepeatStateMachine.AnimalsStates.Stop, pet.repeatSet.currentState);
		Assert.Equal("left hand", guide.Find("GuideTipsBoder/Label").GetComponent<UILabel>().text);
		Host.Frame();
		// After one frame, the Hand projected through the UI camera sits on the same x and y as
		// Targets[0].
		Vector3 hand = uiCamera.WorldToScreenPoint(guide.Find("Hand").position), target = Screen(panda.Targets[0].position);
		Assert.Equal((target.x, target.y), (hand.x, hand.y));

		// Grabbing the right foot while the tip asks for the left hand is ignored: the Hand stays
		// shown and the puppet stays pinned.
		Grab("Bip001 R Foot");
		Assert.True(guide.Find("Hand").gameObject.activeSelf);
		Assert.Equal(BehaviourPuppet.State.Puppet, behaviour.state);
		Host.Release();
		Host.Frame();

		// Grabbing the limb the tip asks for hides the Hand and unpins the puppet without letting
		// it get up. It also joins the limb's Rigidbody to MoveTarget and sets 20 solver
		// iterations with mapping weight 1.
		Grab("Bip001 L Hand");
		ConfigurableJoint joint = drag.MoveTarget.GetComponent<ConfigurableJoint>();
		Assert.False(guide.Find("Hand").gameObject.activeSelf || pet.playerAni.GetBool("Drag"));
		Assert.Equal(BehaviourPuppet.State.Unpinned, behaviour.state);
		Assert.False(behaviour.canGetUp);
		Assert.Same(GameObject.Find("Bip001 L Hand").GetComponent<Rigidbody>(), joint.connectedBody);
		Assert.Equal((20, 1f), (puppet.solverIterationCount, puppet.mappingWeight));
		// Pointer x = 470 lies far right of the limb. After 4 s, MoveTarget is held between 1.9
		// and 2, just inside MaxX = 2.
		Host.Pointer(470, Screen(new Vector3(0, 1.5f, 0)).y);
		Host.Run(4f);
		Assert.InRange(drag.MoveTarget.position.x, 1.9f, 2f);

		// The pet is moved off its stand before release so that the run back has a distance to
		// cover.
		pet.transform.position = new Vector3(3, 0, 0);
		Host.Release();
		Host.Frame();
		// Release frees the joint and lets the puppet get up. By 1.1 s the mapping weight is 0 and
		// the pet runs to its stand. One second later it is back at the origin with navigation
		// off, playing the left-hand drag animation and clip.
		Assert.Null(joint.connectedBody);
		Assert.True(behaviour.canGetUp);
		Host.Run(1.1f);
		Assert.Equal(0, puppet.mappingWeight);
		Assert.True(panda.MoveToStand && pet.playerAni.GetBool("Run"));
		Assert.False(pet.isMove);
		Host.Run(1f);
		Assert.False(panda.MoveToStand || panda.PlayerNav.enabled);
		Assert.Equal(Vector3.zero, pet.transform.position);
		Assert.True(pet.playerAni.GetBool("DragLeftHand"));
		Assert.Same(panda.DragLeftHandClip, pet.AudioSet.clip);

		// Each ActionEnd advances the tutorial, so the label shows the second tip. Setting
		// GuideStep to 3 makes the next ActionEnd the last one, which saves GuideDrag = 1 and
		// restores the buttons, EnterIdle and the Idle state.
		panda.ActionEnd();
		Assert.Equal("right hand", guide.Find("GuideTipsBoder/Label").GetComponent<UILabel>().text);
		panda.GuideStep = 3;
		panda.ActionEnd();
		Assert.Equal(1, PlayerPrefs.GetInt("GuideDrag"));
		Assert.True(buttons.gameObject.activeSelf && pet.playerAni.GetBool("EnterIdle"));
		Assert.False(panda.IsGuide || pet.isMove);
		Assert.Equal(RepeatStateMachine.AnimalsStates.Idle, pet.repeatSet.currentState);

		// Once the tutorial is over, any limb can be dragged. A grab of the right foot attaches at
		// once, and a second grab held for 1 s leaves the pet moving with mapping weight 1.
		Host.Run(0.5f);
		Grab("Bip001 R Foot");
		Assert.Same(GameObject.Find("Bip001 R Foot").GetComponent<Rigidbody>(), joint.connectedBody);
		Host.Release();
		Host.Run(0.5f);
		Grab("Bip001 R Foot");
		Host.Run(1f);
		Assert.True(pet.isMove);
		Assert.Equal(1f, puppet.mappingWeight);
	}
}
