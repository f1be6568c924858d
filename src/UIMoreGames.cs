/*
 * Shows a one-time promotion panel for an app in GameLink that the device lacks, starting from the
 * index saved last run. This happens only on first load and only if no ad was shown before. Each
 * package check callback either shows that app's panel or, if the app is installed, checks the
 * next one. It also saves the next index, so later runs rotate through the apps.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UIMoreGames : MonoBehaviour {
	
	public GameObject[] MorePanel;
	public GameObject ClickButton;
	public GameObject CloseButton;
	
	private int CurrentIndex=0;
	private int ShownIndex=0;
	private int FirstIndex=0;
	
	private string[] GameLink={"com.friends.catbubble","com.forestfruit.crush","talking.myasia.girl"};
	
	// Use this for initialization
	void Start () {
		if(PlayerPrefsKey.IsFirstLoad && !PlayerPrefsKey.IsShowAdsBefore)
		{
			PlayerPrefsKey.IsFirstLoad=false;
			CurrentIndex=FirstIndex=PlayerPrefs.GetInt ("MoreGameLink",0);
			AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
			AndroidNativeUtility.Instance.CheckIsPackageInstalled(GameLink[CurrentIndex]);
		}
	}
	
	void ResetShow()
	{
		AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
		AndroidNativeUtility.Instance.CheckIsPackageInstalled(GameLink[CurrentIndex]);
	}
	
	private void OnPackageCheckResult(AN_PackageCheckResult res){
		// Each subscription serves one result, because ResetShow subscribes again for the next
		// app.
		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
		if (res.IsSucceeded) {
			
		} else {
			MorePanel[CurrentIndex].SetActive(true);
			ShownIndex=CurrentIndex;
			ClickButton.SetActive(true);
			CloseButton.SetActive(true);
			PlayerPrefsKey.IsShowNativeMore=true;
			Singleton<MobileAdsManager>.Instance.HideBannerAds();
		}
		// Wraps round the three links, so after index 2 the next check starts at 0.
		CurrentIndex++;
		if(CurrentIndex>=GameLink.Length)
		{
			CurrentIndex=0;
		}
		PlayerPrefs.SetInt("MoreGameLink",CurrentIndex);
		// An installed app hands the promotion on to the next one, until each app was checked once.
		if(res.IsSucceeded && CurrentIndex!=FirstIndex)
		{
			ResetShow();
		}
	}
	
	public void ClickDownLoad()
	{
		Application.OpenURL("market://details?id="+GameLink[ShownIndex]);
	}
	
	public void CloseMore()
	{
		this.gameObject.SetActive(false);
		PlayerPrefsKey.MoreCloseTime=Time.time;
		PlayerPrefsKey.IsShowNativeMore=false;
		Singleton<MobileAdsManager>.Instance.ShowBannerAds(TextAnchor.LowerCenter);
	}
}
