// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: nothing is ready unless a
// test says which placements are and what the viewer does. Not Unity Ads.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>The placement that IsReady() without a name asks for.</summary>
		public const string defaultPlacement = "video";

		/// <summary>The stand-in's own: the placements ready to show, each with the result its viewer gives.</summary>
		public static Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();

		/// <summary>The stand-in's own: the placements shown, in order.</summary>
		public static List<string> shown = new List<string>();

		public static string gameId { get; private set; } = "";
		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId)
		{
			gameId = appId;
			isInitialized = true;
		}

		public static bool IsReady() { return IsReady(defaultPlacement); }

		public static bool IsReady(string placementId) { return ready.ContainsKey(placementId); }

		public static void Show(string placementId) { Show(placementId, null); }

		/// <summary>A ready placement is shown; its result comes on the next frame.</summary>
		public static void Show(string placementId, ShowOptions options)
		{
			if (!ready.TryGetValue(placementId, out ShowResult result)) return;
			shown.Add(placementId);
			Host.Later(() => options?.resultCallback?.Invoke(result));
		}

		internal static void Reset()
		{
			ready.Clear();
			shown.Clear();
			gameId = "";
			isInitialized = false;
		}
	}
}
