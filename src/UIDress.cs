/*
 * The dress-up screen shows the coin balance, kept current through PlayerPrefsKey.OnCoinChange
 * while enabled. It opens and closes the no-coin panel and grants 20 coins for a finished rewarded
 * video. On back, it shows an ad when one is ready before loading GameScene.
 */
using UnityEngine;
using System . Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class UIDress : MonoBehaviour {
	public UILabel CoinLabel;
	public GameObject Panel_NoCoin;
	public GameObject Panel_Select;

	public AudioSource AudioSet;
	public AudioClip ClickClip;
	public AudioClip BuyClip;

	void Start () {
		CoinLabel.text = PlayerPrefsKey.GetGameCoins ().ToString ();
	}

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps the static event from calling a
		// disabled screen.
		PlayerPrefsKey.OnCoinChange += CoinChange;
	}

	void OnDisable()
	{
		PlayerPrefsKey.OnCoinChange -= CoinChange;
	}

	void CoinChange()
	{
		CoinLabel.text = PlayerPrefsKey.GetGameCoins ().ToString ();
	}

	public void ClickBackToHome()
	{
		PlaySound (ClickClip);
		// The integer Range excludes its maximum, so this gives 0 or 1 and default is never
		// reached. 0 prefers the interstitial and 1 prefers the video; both load the scene
		// directly when no ad is ready.
		int AdsRandom=UnityEngine.Random.Range(0,2);
		switch (AdsRandom) {
		case 0:
			if (GoogleMobileAd.IsInterstitialReady) {
				// The handler is added before showing, and AdsHomeCall removes it again.
				GoogleMobileAd.OnInterstitialClosed+=AdsHomeCall;
				GoogleMobileAd.ShowInterstitialAd ();
			} else {
				if (Singleton<MobileAdsManager>.Instance.isVideoAdReady2()) {
					// The callback loads the scene whatever the result, including skipped or
					// failed.
					Advertisement.Show("video",new ShowOptions(){resultCallback=(result) =>{BackToHome();}});
				} else {
					BackToHome ();
				}
			}
			break;
		case 1:
			if (Singleton<MobileAdsManager>.Instance.isVideoAdReady2()) {
				Advertisement.Show("video",new ShowOptions(){resultCallback=(result) =>{BackToHome();}});
			} else if (GoogleMobileAd.IsInterstitialReady) {
				GoogleMobileAd.OnInterstitialClosed+=AdsHomeCall;
				GoogleMobileAd.ShowInterstitialAd ();
			} else {
				BackToHome ();
			}
			break;
		default:
			break;
		}
	}

	public void ClickAddCoin()
	{
		PlaySound (ClickClip);
		Panel_NoCoin.SetActive (true);
	}

	public void WatchAds()
	{
		PlaySound (ClickClip);
		if (Advertisement.IsReady ("rewardedVideo")) {
			// Coins are granted only when the result is Finished.
			Advertisement.Show ("rewardedVideo",new ShowOptions(){resultCallback=(result) =>{if(result==ShowResult.Finished){PlayerPrefsKey.AddGameCoins(20);CoinLabel.text = PlayerPrefsKey.GetGameCoins ().ToString ();}}});
		}
	}

	public void CloseAddCoin()
	{
		PlaySound (ClickClip);
		Panel_NoCoin.SetActive (false);
	}

	void AdsHomeCall()
	{
		GoogleMobileAd.OnInterstitialClosed -= AdsHomeCall;
		// The next interstitial is requested before leaving the scene.
		GoogleMobileAd.LoadInterstitialAd ();
		BackToHome ();
	}

	void BackToHome()
	{
		SceneManager.LoadScene ("GameScene");
	}

	void PlaySound(AudioClip clip)
	{
		AudioSet.clip = clip;
		AudioSet.Play ();
	}
}
