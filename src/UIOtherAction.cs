/*
 * Controls a button that opens DanceScene, unlocked by watching a rewarded video. While the saved
 * HaveBuyAction is 0, the button appears only if a video is ready and uses the first sprite and a
 * marker point. Any other value shows it unlocked with the second sprite.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class UIOtherAction : MonoBehaviour {

	public GameObject Button,ButtonPoint,UpgradeLight;
	public UISprite buttonBg;
	public string[] buttonSpriteName;
	public PlayerAniController playerSet;

	void Awake()
	{
		if(playerSet==null)
		{
			playerSet=FindObjectOfType<PlayerAniController>();
		}
	}

	void OnEnable()
	{
		if(PlayerPrefs.GetInt("HaveBuyAction",0)==0)
		{
			if(Advertisement.IsReady("rewardedVideo"))
			{
				ButtonPoint.SetActive(true);
				Button.SetActive(true);
			}
			else
			{
				Button.SetActive(false);
			}
			if(buttonBg!=null)
			{
				buttonBg.spriteName=buttonSpriteName[0];
			}
		}
		else
		{
			if(buttonBg!=null)
			{
				buttonBg.spriteName=buttonSpriteName[1];
			}
			ButtonPoint.SetActive(false);
			Button.SetActive(true);
		}
		if(UpgradeLight.activeSelf)
		{
			UpgradeLight.SetActive(false);
		}
	}
	
	public void ClickButton()
	{
		if(PlayerPrefs.GetInt("HaveBuyAction",0)!=0)
		{
			StartAction();		
			return;
		}
		
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions { resultCallback = result => {
				// Only a fully watched video unlocks; a skipped or failed one leaves the flag at
				// 0.
				if (result == ShowResult.Finished) {
					PlayerPrefs.SetInt ("HaveBuyAction", 1);
					StartAction ();
					ButtonPoint.SetActive (false);
					UpgradeLight.SetActive (true);
					Invoke("HideLight",3f);
				}
				} };
			Advertisement.Show ("rewardedVideo", options);
		}
	}
	
	public void StartAction()
	{
		Singleton<MobileAdsManager>.Instance.HideBannerAds();
		SceneManager.LoadScene("DanceScene");
	}
	
	void HideLight()
	{
		UpgradeLight.SetActive(false);
	}
}
