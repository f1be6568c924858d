// Stand-in for the Unity engine's sound, animation and renderers (UnityEngine): clips with real
// samples, a microphone fed by the host, an Animator whose states the host sets. Not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float[] data = new float[0];
		float clipLength;

		public int samples { get { return data.Length; } }
		public int frequency { get; private set; } = 44100;
		public float length { get { return data.Length > 0 ? (float)data.Length / frequency : clipLength; } }

		/// <summary>A silent clip of that many samples.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, data = new float[lengthSamples], frequency = frequency };
		}

		/// <summary>The stand-in's own: an imported clip of that many seconds, for sounds whose samples don't matter.</summary>
		public static AudioClip OfLength(string name, float seconds) { return new AudioClip { name = name, clipLength = seconds, asset = true }; }

		public bool GetData(float[] buffer, int offsetSamples)
		{
			for (int i = 0; i < buffer.Length; i++) buffer[i] = data.Length == 0 ? 0 : data[(offsetSamples + i) % data.Length];
			return true;
		}

		public bool SetData(float[] source, int offsetSamples)
		{
			for (int i = 0; i < source.Length && data.Length > 0; i++) data[(offsetSamples + i) % data.Length] = source[i];
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float time;
		bool playing;

		/// <summary>The stand-in's own record of the one-shots played.</summary>
		public List<AudioClip> oneShots = new List<AudioClip>();

		public bool isPlaying { get { return playing && clip; } }

		public void Play() { time = 0; playing = clip; }

		public void Stop() { playing = false; time = 0; }

		public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }

		/// <summary>The samples played last, ending at the current play position.</summary>
		public void GetOutputData(float[] samples, int channel)
		{
			int end = isPlaying ? (int)(time * clip.frequency) : 0;
			for (int i = 0; i < samples.Length; i++)
			{
				int at = end - samples.Length + i;
				samples[i] = isPlaying && !mute && at >= 0 && at < clip.samples ? clip.data[at] : 0;
			}
		}

		internal override void Tick(float deltaTime)
		{
			if (!isPlaying) return;
			time += deltaTime;
			if (time < clip.length) return;
			if (loop && clip.length > 0) time %= clip.length;
			else Stop();
		}
	}

	/// <summary>The device: the host plugs microphones in and feeds what they hear.</summary>
	public static class Microphone
	{
		static readonly List<string> plugged = new List<string>();
		static readonly Queue<float> heard = new Queue<float>();
		static AudioClip recording;
		static bool looping;
		static int position;
		static double owed;

		public static string[] devices { get { return plugged.ToArray(); } }

		/// <summary>The stand-in's own: plugs a microphone in.</summary>
		public static void Plug(string deviceName) { plugged.Add(deviceName); }

		/// <summary>The stand-in's own: samples the microphones will hear next, one per sample at the recording frequency.</summary>
		public static void Feed(IEnumerable<float> samples) { foreach (float s in samples) heard.Enqueue(s); }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			if (plugged.Count == 0) return null;
			recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			looping = loop;
			position = 0;
			owed = 0;
			AudioClip clip = recording;
			Host.EveryFrame(() => Record(clip));
			return recording;
		}

		static bool Record(AudioClip clip)
		{
			if (recording != clip || recording == null) return false;
			owed += Time.unscaledDeltaTime * recording.frequency;
			for (; owed >= 1; owed--)
			{
				if (position >= recording.samples)
				{
					if (!looping)
					{
						recording = null;
						return false;
					}
					position = 0;
				}
				recording.data[position++] = heard.Count > 0 ? heard.Dequeue() : 0;
			}
			return true;
		}

		public static int GetPosition(string deviceName) { return recording == null ? 0 : position % Math.Max(1, recording.samples); }

		public static bool IsRecording(string deviceName) { return recording != null; }

		public static void End(string deviceName) { recording = null; }

		internal static void Reset()
		{
			plugged.Clear();
			heard.Clear();
			recording = null;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string stateName, stateTag;

		internal AnimatorStateInfo(string name, string tag) { stateName = name; stateTag = tag; }

		public bool IsName(string name) { return stateName == name; }

		public bool IsTag(string tag) { return stateTag == tag; }
	}

	/// <summary>There are no animation controllers: parameters are stored, and the host sets the states.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		readonly Dictionary<string, string> stateTags = new Dictionary<string, string>();
		string current = "", next;

		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(current); }

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return Info(next); }

		public bool IsInTransition(int layerIndex) { return next != null; }

		public void Play(string stateName) { current = stateName; next = null; }

		/// <summary>The stand-in's own: makes a state current, with its tag.</summary>
		public void SetState(string name, string tag = "")
		{
			stateTags[name] = tag;
			Play(name);
		}

		/// <summary>The stand-in's own: starts a transition to a state, or ends it with null.</summary>
		public void SetNextState(string name, string tag = "")
		{
			if (name != null) stateTags[name] = tag;
			next = name;
		}

		AnimatorStateInfo Info(string name)
		{
			return name == null ? default : new AnimatorStateInfo(name, stateTags.TryGetValue(name, out string tag) ? tag : "");
		}
	}

	public class Renderer : Component
	{
		Material[] slots = new Material[1];
		bool ownMaterial;

		/// <summary>This renderer's own copy of its first material, made the first time it is read, as Unity gives.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial) slots[0] = slots[0] == null ? new Material { name = "Default-Material" } : (Material)Object.Instantiate(slots[0]);
				ownMaterial = true;
				return slots[0];
			}
			set { slots[0] = value; ownMaterial = false; }
		}

		/// <summary>A copy of the slots, as Unity gives.</summary>
		public Material[] materials { get { return (Material[])slots.Clone(); } set { slots = (Material[])value.Clone(); ownMaterial = false; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		readonly Dictionary<int, float> weights = new Dictionary<int, float>();

		public float GetBlendShapeWeight(int index) { return weights.TryGetValue(index, out float w) ? w : 0; }

		public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
