/*
 * Starts loading WalkScene in the background as soon as this scene starts, and mirrors the load
 * progress on a bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class UILoading : MonoBehaviour {
	
	public UIProgressBar ProgressBar;
	
	protected AsyncOperation _asyncOperation;
	
	// Use this for initialization
	void Start () {
		ProgressBar.value=0;
		StartCoroutine(LoadAsynchronously());
	}
	
	protected virtual IEnumerator LoadAsynchronously()
	{
		_asyncOperation=SceneManager.LoadSceneAsync("WalkScene");
		_asyncOperation.allowSceneActivation=true;
		// Polls once per frame, then fills the bar completely once progress passes 0.98.
		while(_asyncOperation.progress<0.98f)
		{
			ProgressBar.value=_asyncOperation.progress;
			yield return null;
		}
		ProgressBar.value=1f;
	}
}
