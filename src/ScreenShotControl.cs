using UnityEngine;

/// <summary>
/// Screenshot screen: IsTakeShot is set while a shot is being taken, and ScreenShotPanel shows it.
/// </summary>
public class ScreenShotControl : MonoBehaviour
{
	public bool IsTakeShot;

	public GameObject ScreenShotPanel;

	public void CloseScreenShot()
	{
		ScreenShotPanel.SetActive(false);
	}
}
