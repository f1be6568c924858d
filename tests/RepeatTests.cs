/*
 * Checks the listen-and-repeat loop of RepeatStateMachine against a microphone fed with samples.
 * Scene plugs a microphone, builds the pet and a parrot, caps recording at the given number of
 * seconds, and logs each ListenCall code in calls. heard mirrors everything the microphone has
 * received, starting with silence for the samples already recorded, so an index in heard matches
 * the same sample in the recording. Say appends to heard and to the microphone at once, and
 * AssertPlaysBackTheSound compares the played clip against heard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = RepeatStateMachine.AnimalsStates;

public class RepeatTests : World
{
	PlayerAniController pet;
	RepeatStateMachine repeat;
	Animator parrot;
	readonly List<int> calls = new List<int>();
	readonly List<float> heard = new List<float>();

	/// <summary>The pet past its entry, idle, with a microphone plugged in or not.</summary>
	void Scene(bool microphone = true, int seconds = 15)
	{
		if (microphone) Microphone.Plug("Built-in Microphone");
		Open("GameScene", () =>
		{
			pet = Pet(PlayerAniController.PlayerType.Panda);
			repeat = pet.GetComponent<RepeatStateMachine>();
			repeat._Mic_Max_Rec_Sec = seconds;
			pet.ListenCall += (s, e) => calls.Add(e);
			ParrotPlayer parrotPlayer = Add<ParrotPlayer>("Parrot");
			parrotPlayer.PlayerAni = parrot = parrotPlayer.gameObject.AddComponent<Animator>();
		});
		Host.Run(1.5f);
		calls.Clear();
		// Pads heard with zeros up to the microphone's current position so that later samples keep
		// their recording index.
		heard.AddRange(new float[Microphone.GetPosition(null)]);
	}

	/// <summary>What the microphone hears from now on: quiet, a loud sound, then quiet again.</summary>
	void Say(int quietBefore, int loud, int quietAfter)
	{
		// Quiet samples stay at or below 0.016 and loud ones lie in [0.2, 0.299], so a 0.2 cut
		// separates them cleanly.
		IEnumerable<float> samples = Enumerable.Range(0, quietBefore).Select(i => (i % 17) / 1000f)
			.Concat(Enumerable.Range(0, loud).Select(i => 0.2f + (i % 100) / 1000f))
			.Concat(new float[quietAfter]);
		heard.AddRange(samples);
		Microphone.Feed(samples);
	}

	State RunUntilSpeak()
	{
		// Steps frames until the state reaches Speak, giving up after 200 so that a stuck machine
		// fails the assert instead of hanging.
		for (int frame = 0; frame < 200 && !Equals(repeat.currentState, State.Speak); frame++) Host.Frame();
		return (State)repeat.currentState;
	}

	/// <summary>The clip played back holds the sound and the half second before it, in the order heard.</summary>
	void AssertPlaysBackTheSound(int loud)
	{
		AudioClip clip = pet.AudioSet.clip;
		float[] played = new float[clip.samples];
		clip.GetData(played, 0);
		// The first loud sample has to sit 4600 to 5000 samples into the clip. The clip must then
		// equal heard, from the matching point, across the lead-in, the loud part and 1000 more
		// samples.
		int firstLoud = Array.FindIndex(played, s => s >= 0.2f);
		Assert.InRange(firstLoud, 5000 - 400, 5000);
		int from = heard.FindIndex(s => s >= 0.2f) - firstLoud;
		Assert.Equal(heard.Skip(from).Take(firstLoud + loud + 1000), played.Take(firstLoud + loud + 1000));
	}

	[Fact]
	public void ThePetListensToASoundAndSaysItBack()
	{
		Scene();
		Assert.Equal(State.Idle, repeat.currentState);
		Assert.True(Microphone.IsRecording(null));
		// 3000 quiet, 5000 loud and 40000 silent samples. Within 0.4 s the pet and the parrot are
		// listening and call 0 is logged.
		Say(3000, 5000, 40000);
		Host.Run(0.4f);
		Assert.Equal(State.Listen, repeat.currentState);
		Assert.True(pet.playerAni.GetBool("Listen"));
		Assert.True(parrot.GetBool("Listen"));
		Assert.Equal(new[] { 0 }, calls);

		Assert.Equal(State.Speak, RunUntilSpeak());
		Assert.False(pet.playerAni.GetBool("Listen"));
		Assert.True(pet.playerAni.GetBool("Speak"));
		// Reaching Speak adds calls 1 and 2. After 0.7 s of playback the output holds loud samples
		// and _TalkValNormal lies in [0.5, 1].
		Assert.Equal(new[] { 0, 1, 2 }, calls);
		Assert.True(pet.AudioSet.isPlaying);
		AssertPlaysBackTheSound(5000);
		float[] output = new float[1000];
		Host.Run(0.7f);
		pet.AudioSet.GetOutputData(output, 0);
		Assert.Contains(output, s => s >= 0.2f);
		Assert.InRange(repeat._TalkValNormal, 0.5f, 1f);

		Host.Run(1.5f);
		Assert.Equal(State.Idle, repeat.currentState);
		Assert.False(pet.playerAni.GetBool("Speak"));
		// Once playback ends the machine is Idle again, with calls 3, 1 and 3 added and the
		// microphone still recording.
		Assert.Equal(new[] { 0, 1, 2, 3, 1, 3 }, calls);
		Assert.True(Microphone.IsRecording(null));
	}

	[Fact]
	public void AQuietSoundIsNeverHeardAndWithoutAMicrophoneIdleStaysQuiet()
	{
		Scene();
		// A constant 0.049 never starts listening. Without a microphone the pet stays Idle and
		// raises no call.
		Microphone.Feed(Enumerable.Repeat(0.049f, 30000));
		Host.Run(3f);
		Assert.Equal(State.Idle, repeat.currentState);

		Host.Reset();
		Scene(microphone: false);
		Host.Run(3f);
		Assert.Equal(State.Idle, repeat.currentState);
		Assert.Empty(calls);
	}

	[Fact]
	public void ASpanThatWrapsRoundTheLoopingClipComesBackInOrder()
	{
		Scene(seconds: 3);
		// The quiet lead is sized so the loud part starts at heard index 28000 and runs to 33000,
		// crossing sample 30000 with the 3 s cap.
		Say(30000 - 2000 - heard.Count, 5000, 20000);
		Assert.Equal(State.Speak, RunUntilSpeak());
		AssertPlaysBackTheSound(5000);
	}

	[Fact]
	public void ABusyPetDropsTheRecordingAndStopRestartsTheLoop()
	{
		Scene();
		// Switching the Animator to BigAction mid-listen moves the machine to PlayAction, and call
		// 2 never comes. Back in Idle, the microphone is recording again.
		Say(1000, 20000, 0);
		Host.Run(0.5f);
		Assert.Equal(State.Listen, repeat.currentState);
		pet.playerAni.SetState("action1", "BigAction");
		Host.Frame();
		Assert.Equal(State.PlayAction, repeat.currentState);
		Assert.DoesNotContain(2, calls);
		pet.playerAni.SetState("idle", "Idle");
		Host.Frame();
		Assert.Equal(State.Idle, repeat.currentState);
		Assert.True(Microphone.IsRecording(null));

		Microphone.Feed(new float[20000]);
		Assert.Equal(State.Speak, RunUntilSpeak());
		// Setting Stop during Speak halts playback while the microphone keeps recording.
		repeat.currentState = State.Stop;
		Assert.False(pet.AudioSet.isPlaying);
		Assert.True(Microphone.IsRecording(null));
	}
}
