/*
 * Clicking this object's collider, or calling OnClickBox, plays the rewardedVideo placement when
 * it is ready; a finished view credits coins, enables GiveCoinAni and updates CoinText.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsVideo : MonoBehaviour {

	public GameObject GiveCoinAni;
	public UILabel CoinText;
	public bool IsReward;
	public bool IsLoad;
	public GameObject ChildBox;
	public bool IsShowImmediately = true;
	private int LoadNumber = 0;

	void Start() {
	}

	void LoadDelay()
	{
		LoadNumber++;
		// On the fourth call, CancelInvoke stops every pending Invoke on this component.
		if(LoadNumber >= 4)
		{
			CancelInvoke();
		}
	}

	void OnMouseDown()
	{
		OnClickBox();
	}

	public void OnClickBox()
	{
		// Rewarded as UIDress.WatchAds rewards: 20 coins for a finished video only.
		if (Advertisement.IsReady ("rewardedVideo")) {
			Advertisement.Show ("rewardedVideo",new ShowOptions(){resultCallback=(result) =>{if(result==ShowResult.Finished){PlayerPrefsKey.AddGameCoins(20);GiveCoinAni.SetActive(true);CoinText.text = PlayerPrefsKey.GetGameCoins ().ToString ();}}});
		}
	}
}
