/*
 * Runs a games menu scene, with a banner shown on start and hidden on destroy. The player can load
 * a chosen scene, or open or install a listed app. Escape leaves for GameScene, usually through an
 * ad. OpenGameLink maps a tapped index into GamesList and hands it to the package check. That
 * check's callback launches the app or opens its store page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class UIGames : MonoBehaviour {
	
	public GameObject LoadingPanel;
	public SetDownLoadState[] SetState;
	
	public GameObject[] TopLinkGames;
	
	/// <summary>
	/// Position in SetState, kept across calls so each call resumes where the last one stopped.
	/// </summary>
	private int CurrentIndex=0;
	
	
	private string[] GamesList={"talking.toy.parrot","talking.toy.parrot","toy.funny.parrot.bubble","talking.girl.friend","talking.toy.pet.match",
	"talking.toy.panda.run","talking.myasia.girl","game.funny.match.candy","toy.funny.panda.bubble","com.zone.animals.bubble",
	"com.friends.catrun","com.laugh.talking.dragon","com.laugh.doghome","talking.toy.panda.run","talking.mypretty.girl"};
	
	
	// Use this for initialization
	void Start () {
		if(Singleton<MobileAdsManager>.Instance)
		{
			Singleton<MobileAdsManager>.Instance.ShowBannerAds(TextAnchor.LowerCenter);
		}
		Time.timeScale=1f;
		SetDownloadState();
	}
	public void SetDownloadState()
	{
		if(CurrentIndex>=SetState.Length)
			return;
		
		// Inactive entries are skipped by recursing with the next index. For example, with entries
		// 0 and 1 inactive, one call updates entry 2 and leaves CurrentIndex at 3.
		if(!SetState[CurrentIndex].gameObject.activeSelf)
		{
			CurrentIndex++;
			SetDownloadState();
			return;
		}
		
		if(SetState[CurrentIndex].gameObject.activeSelf)
		{
			SetState[CurrentIndex].SetInstallState();
			CurrentIndex++;
		}	
	}
	
	public void ExitGames()
	{
		if(PlayerPrefsKey.IsMouseOveUGUI)
			return;
		
		// The integer overload of Range excludes the upper bound, so AdsIndex is 0 or 1 with even
		// odds. It decides whether the video or the interstitial is tried first, with a direct
		// scene load as the last fallback.
		int AdsIndex=Random.Range(0,2);
		if(AdsIndex==0)
		{
			if(Singleton<MobileAdsManager>.Instance.isVideoAdReady2())
			{
				ShowOptions options = new ShowOptions ();
				// The result is ignored, so a finished, skipped or failed video all lead into
				// GameScene.
				options.resultCallback = result => {
					SceneManager.LoadScene ("GameScene");
				};
				Advertisement.Show("video", options);
			}
			else if(Singleton<MobileAdsManager>.Instance.IsInterstitialReady())
			{
				Singleton<MobileAdsManager>.Instance.ShowInterstitialAds("GameScene");
			}
			else
			{
				SceneManager.LoadScene("GameScene");
			}
		}
		else
		{
			if(Singleton<MobileAdsManager>.Instance.IsInterstitialReady())
			{
				Singleton<MobileAdsManager>.Instance.ShowInterstitialAds("GameScene");	
			}
			else if(Singleton<MobileAdsManager>.Instance.isVideoAdReady2())
			{
				ShowOptions options=new ShowOptions();
				options.resultCallback=result=>{
					SceneManager.LoadScene("GameScene");
				};
				Advertisement.Show("video",options);
			}
			else
			{
				SceneManager.LoadScene("GameScene");
			}
		}
	}
	
	public void SelectGames(string number)
	{
		if(PlayerPrefsKey.IsMouseOveUGUI)
			return;
		// The panel is shown before the async load so it covers the wait. The argument is used as
		// the scene name.
		LoadingPanel.SetActive(true);
		SceneManager.LoadSceneAsync(number);
	}
	
	public void OpenGameLink(string indexSet)
	{
		if(PlayerPrefsKey.IsMouseOveUGUI)
			return;
		
		// The text must parse as an integer that is a valid GamesList index.
		int index=int.Parse(indexSet);
		// Subscribes once however often it is tapped, and the handler unsubscribes itself, so the
		// first check result is handled once.
		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
		AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
		AndroidNativeUtility.Instance.CheckIsPackageInstalled(GamesList[index]);
	}
	
	/// <summary>
	/// Success here means the package is installed, so it is started; otherwise its store page
	/// opens.
	/// </summary>
	private void OnPackageCheckResult(AN_PackageCheckResult res){
		if (res.IsSucceeded) {
			AndroidNativeUtility.Instance.StartApplication (res.packageName);
		} else {
			Application.OpenURL("market://details?id="+res.packageName);
		}
		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ExitGames();
		}
	}
	
	void OnDestroy()
	{
		if(Singleton<MobileAdsManager>.Instance)
		{
			Singleton<MobileAdsManager>.Instance.HideBannerAds();
		}
	}
}
