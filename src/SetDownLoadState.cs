/*
 * This asks the native Android utility whether PackageName is installed. On success it swaps the
 * download icon for the open icon. Either way it then unsubscribes its one-shot handler and tells
 * GamesSet.
 */
using UnityEngine;
using SA.Common.Pattern;

public class SetDownLoadState : MonoBehaviour {
	public string PackageName;
	public GameObject DownLoadSprite;
	public GameObject OpenSprite;
	public UIGames GamesSet;

	public void SetInstallState()
	{
		AndroidNativeUtility.OnPackageCheckResult += OnPackageCheckResult;
		Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled(PackageName);
	}

	void OnPackageCheckResult(AN_PackageCheckResult res){
		if(res.IsSucceeded) {
			DownLoadSprite.SetActive(false);
			if(OpenSprite)
				OpenSprite.SetActive(true);
			
		}
		AndroidNativeUtility.OnPackageCheckResult -= OnPackageCheckResult;

		GamesSet.SetDownloadState();
	}
}
