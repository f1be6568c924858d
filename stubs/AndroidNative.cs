// Stand-in for the ad, Android and share plug-in (GoogleMobileAd, AndroidNativeUtility,
// UM_ShareUtility, SA.Common.Pattern): no ad fills and no app is installed unless a test says so;
// answers come on a later frame. Not the plug-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
	/// <summary>The one in the scene, or a new one kept across loads.</summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null) instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}
	}
}

public enum GADBannerSize { SMART_BANNER }

public enum GADInAppResolution { IN_APP_RESOLUTION_NONE }

public class GoogleMobileAdBanner
{
	public int id { get; internal set; }
	public bool ShowOnLoad = true;
	public bool IsVisible { get; private set; }
	public event Action<GoogleMobileAdBanner> OnLoadedAction;

	public void Show() { IsVisible = true; }

	public void Hide() { IsVisible = false; }

	internal void Load()
	{
		if (ShowOnLoad) IsVisible = true;
		OnLoadedAction?.Invoke(this);
	}
}

public static class GoogleMobileAd
{
	/// <summary>The stand-in's own: whether banners and interstitials fill.</summary>
	public static bool bannersFill, interstitialsFill;

	/// <summary>The stand-in's own: the banners not destroyed, the interstitials shown, the last in-app answer.</summary>
	public static List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();
	public static int interstitialsShown;
	public static GADInAppResolution? inAppResolution;

	static int lastId;
	static bool interstitialLoaded;

	public static bool IsInited { get; private set; }
	public static event Action OnInterstitialClosed;
	public static event Action<string> OnAdInAppRequest;

	public static void Init() { IsInited = true; }

	/// <summary>Loads on the first frame that banners fill.</summary>
	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner { id = ++lastId };
		banners.Add(banner);
		Host.EveryFrame(() =>
		{
			if (!banners.Contains(banner)) return false;
			if (!bannersFill) return true;
			banner.Load();
			return false;
		});
		return banner;
	}

	public static void DestroyBanner(int id) { banners.RemoveAll(b => b.id == id); }

	public static void StartInterstitialAd() { LoadInterstitialAd(); }

	public static void LoadInterstitialAd() { interstitialLoaded = true; }

	public static bool IsInterstitialReady { get { return interstitialLoaded && interstitialsFill; } }

	/// <summary>A ready interstitial is shown and closes on the next frame.</summary>
	public static void ShowInterstitialAd()
	{
		if (!IsInterstitialReady) return;
		interstitialLoaded = false;
		interstitialsShown++;
		Host.Later(() => OnInterstitialClosed?.Invoke());
	}

	/// <summary>The stand-in's own: a shown ad asks for an in-app purchase; the game records its answer.</summary>
	public static void RequestInApp(string productId) { OnAdInAppRequest?.Invoke(productId); }

	public static void RecordInAppResolution(GADInAppResolution resolution) { inAppResolution = resolution; }

	internal static void Reset()
	{
		bannersFill = interstitialsFill = interstitialLoaded = IsInited = false;
		banners.Clear();
		interstitialsShown = 0;
		inAppResolution = null;
		OnInterstitialClosed = null;
		OnAdInAppRequest = null;
	}
}

public class AN_PackageCheckResult
{
	public string packageName { get; internal set; }
	public bool IsSucceeded { get; internal set; }
}

/// <summary>The device.</summary>
public class AndroidNativeUtility : SA.Common.Pattern.Singleton<AndroidNativeUtility>
{
	/// <summary>The stand-in's own: the packages installed on the device, and the apps started.</summary>
	public static HashSet<string> installed = new HashSet<string>();
	public static List<string> started = new List<string>();

	public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

	/// <summary>Answers on the next frame.</summary>
	public void CheckIsPackageInstalled(string packageName)
	{
		AN_PackageCheckResult result = new AN_PackageCheckResult { packageName = packageName, IsSucceeded = installed.Contains(packageName) };
		Host.Later(() => OnPackageCheckResult?.Invoke(result));
	}

	public void StartApplication(string bundle) { started.Add(bundle); }

	internal static void Reset()
	{
		installed.Clear();
		started.Clear();
		OnPackageCheckResult = null;
	}
}

public static class UM_ShareUtility
{
	/// <summary>The stand-in's own: what was shared, caption and text.</summary>
	public static List<(string caption, string message)> shared = new List<(string, string)>();

	public static void ShareMedia(string caption, string message) { shared.Add((caption, message)); }
}
