/*
 * Wraps Google Mobile Ads banner and interstitial ads and Unity Ads video in a singleton. Awake
 * initializes the Google plugin if needed, creates a bottom smart banner that stays hidden on
 * load, requests an interstitial and initializes Unity Ads. ShowInterstitialAds and
 * ShowSpecialVideo store an optional scene name in NextSceneName and load that scene once the ad
 * closes or finishes, or at once when no ad is ready. A new interstitial is requested after a
 * shown one closes, or right away when none was ready.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class MobileAdsManager : Singleton<MobileAdsManager>
{
    /// <summary>
    /// 广告条
    /// </summary>
    GoogleMobileAdBanner bannerDown;
    public bool BannerAdsIsTop = false;
    /// <summary>
    /// Empty means stay in the current scene; each show call overwrites it before the ad callbacks
    /// read it.
    /// </summary>
    private string NextSceneName = string.Empty;

    void Awake()
    {
        if(!GoogleMobileAd.IsInited)
        {
            GoogleMobileAd.Init();
        }
        InitBannerAds();
        InitInterstitalAds();
        InitUnityAds();
    }

    void InitBannerAds()
    {
        bannerDown = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
        bannerDown.OnLoadedAction += OnBannerLoadedAction;
        // Kept hidden on load; OnBannerLoadedAction chooses visibility by scene.
        bannerDown.ShowOnLoad = false;
    }

    /// <summary>
    /// 初始化插屏广告
    /// </summary>
    public void InitInterstitalAds()
    {
        GoogleMobileAd.OnAdInAppRequest += OnAdInAppRequest;
        GoogleMobileAd.StartInterstitialAd();
        GoogleMobileAd.LoadInterstitialAd();
    }

    void OnAdInAppRequest(string obj)
    {
        // Every in-app request from an ad is answered with no resolution.
        GoogleMobileAd.RecordInAppResolution(GADInAppResolution.IN_APP_RESOLUTION_NONE);
    }

    void OnBannerLoadedAction(GoogleMobileAdBanner banner)
    {
        // Unhooked first, so only the first load of this banner is handled here.
        banner.OnLoadedAction -= OnBannerLoadedAction;
        // Visible after loading only in the scenes named GameScene or Games; hidden elsewhere
        // until ShowBannerAds is called.
        if (SceneManager.GetActiveScene().name == "GameScene" || SceneManager.GetActiveScene().name == "Games")
        {
            banner.Show();
        }
        else
        {
            banner.Hide();
        }
    }

    /// <summary>
    /// bannner广告,显示位置
    /// </summary>
    /// <param name="anchor"></param>
    public void ShowBannerAds(TextAnchor anchor)
    {
        switch (anchor)
        {
            // No top banner exists, so UpperCenter does nothing.
            case TextAnchor.UpperCenter:
                break;
            case TextAnchor.LowerCenter:
                if (bannerDown != null)
                {
                    bannerDown.Show();
                }else{
                    // With no banner, one is created instead of shown; it appears only if its load
                    // happens in GameScene or Games.
                    InitBannerAds();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// bannner广告,显示位置 显示下方的aBanner
    /// </summary>
    public void ShowBannerAds()
    {
        if (bannerDown != null)
        {
            bannerDown.Show();
        }
    }

    /// <summary>
    /// 隐藏广告
    /// </summary>
    public void HideBannerAds()
    {
        if (bannerDown != null)
        {
            bannerDown.Hide();
        }
    }

    /// <summary>
    /// 调用插屏广告
    /// </summary>
    /// <param name="nextScene"></param>
    public void ShowInterstitialAds(string nextScene = "")
    {
        NextSceneName = nextScene;
        if (GoogleMobileAd.IsInterstitialReady)
        {
            // Added per show and removed in OnInterstitialClosed, so the handler runs once for
            // this ad.
            GoogleMobileAd.OnInterstitialClosed += OnInterstitialClosed;
            GoogleMobileAd.ShowInterstitialAd();
        }
        else if(Advertisement.IsReady("video"))
        {
            // Requests an interstitial for next time, then falls back to the Unity video, whose
            // result handler loads the scene.
            GoogleMobileAd.LoadInterstitialAd();
            ShowSpecialVideo(nextScene);
        }
        else
        {
            GoogleMobileAd.LoadInterstitialAd();
            if (!NextSceneName.Equals(string.Empty))
            {
                SceneManager.LoadScene(NextSceneName);
            }
        }
    }

    public bool IsInterstitialReady()
    {
        return GoogleMobileAd.IsInterstitialReady;
    }

    void OnInterstitialClosed()
    {
        GoogleMobileAd.OnInterstitialClosed -= OnInterstitialClosed;
        GoogleMobileAd.LoadInterstitialAd();
        if (!NextSceneName.Equals(string.Empty))
        {
            SceneManager.LoadScene(NextSceneName);
        }
    }

    /// <summary>
    /// 初始化Unity广告
    /// </summary>
    void InitUnityAds()
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(Advertisement.gameId);
        }
    }

    /// <summary>
    /// 视频广告是否可用
    /// </summary>
    /// <returns></returns>
    public bool isVideoAdReady()
    {
        return Advertisement.IsReady();
    }

    public bool isVideoAdReady2()
    {
        return Advertisement.IsReady("video");
    }

    /// <summary>
    /// 显示视频广告
    /// </summary>
    public void ShowVideoAd()
    {
        // Shows the video placement with no callback, so no scene change follows.
        Advertisement.Show("video");
    }

    public void ShowSpecialVideo(string nextScene = "")
    {
        NextSceneName = nextScene;
        if (Advertisement.IsReady("video"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("video", options);
        }
        else if (!NextSceneName.Equals(string.Empty))
        {
            SceneManager.LoadScene(NextSceneName);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
        // Runs for every result, Failed included, so the scene change never depends on the ad
        // being watched.
        if (!NextSceneName.Equals(string.Empty))
        {
            SceneManager.LoadScene(NextSceneName);
        }
    }

    /// <summary>
    /// 奖励广告是不是准备OK了
    /// </summary>
    /// <returns></returns>
    public bool isRewardedAdReady()
    {
        // Checks the default placement, like isVideoAdReady, not a named one.
        return Advertisement.IsReady();
    }

    public void OnDestroy() 
    {
        if(bannerDown != null)
        {
            // Frees the native banner by id and clears the field.
            GoogleMobileAd.DestroyBanner(bannerDown.id);
            bannerDown = null;
        }
        
    } 
}
