/*
 * Runs a three-page horizontal carousel of promoted apps, with one indicator dot per page. Update
 * reads the panel's clip offset each frame to find the page on screen and switches the dots. Next
 * and Previous jump straight to a page and wrap around. ShowTag is the shared page index, and
 * DownLoad opens the store page for that page.
 */
using UnityEngine;

public class UIFullScreenMore : MonoBehaviour {
	
	
	public GameObject[] ScrollBarTag;
	/// <summary>
	/// Current page index. It is -1 until Update first places the panel, and SetDot needs it set
	/// before it can index with it.
	/// </summary>
	private int ShowTag=-1;
	private int UpShowTag=-1;
	private bool IsPanelMoreShow=false;
	
	
	public UIPanel scrollViewPanel;
	private Vector3 Setvec;
	
	void SetDot()
	{
		ScrollBarTag[ShowTag].SetActive(true);
		for(int i=0;i<ScrollBarTag.Length;i++){
			if(i!=ShowTag&&ScrollBarTag[i].activeSelf)
				ScrollBarTag[i].SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Pages sit 480 units apart, so the bands split between page positions: an offset of 500
		// falls in 240..700 and selects page 1.
		float offset=scrollViewPanel.clipOffset.x;
		
		if(offset<240)
		{
			if(ShowTag!=0)
			{
				UpShowTag=ShowTag;
				ShowTag=0;
				
				ScrollBarTag[0].SetActive(true);
			}
		}
		else if(offset>240&&offset<700)
		{
			if(ShowTag!=1)
			{
				UpShowTag=ShowTag;
				ShowTag=1;
				
				ScrollBarTag[1].SetActive(true);
			}
		}
		else if(offset>700&&offset<960)
		{
			if(ShowTag!=2)
			{
				UpShowTag=ShowTag;
				ShowTag=2;
				
				ScrollBarTag[2].SetActive(true);
			}
		}
		
		
		
		
		
		// True only on the frame the page changed. The starting -1 fails the range test, so no dot
		// is turned off then.
		if(UpShowTag!=ShowTag)
		{
			if(UpShowTag>=0&&UpShowTag<=2)
			{
				if(ScrollBarTag[UpShowTag].activeSelf)
					ScrollBarTag[UpShowTag].SetActive(false);
			}
			UpShowTag=ShowTag;
		}
		
	}
	public void DownLoad()
	{
		if(ShowTag==0)
		{
			Application.OpenURL("market://details?id=talking.toy.pet.match");
		}
		else if(ShowTag==1)
		{
			Application.OpenURL("market://details?id=game.funny.match.candy");
		}
		else
		{
			Application.OpenURL("market://details?id=toy.funny.panda.bubble");
		}
	}
	
	public void Next()
	{
		if(ShowTag==0)
		{
			ShowTag=1;
			Setvec.Set(480,0,0);
		}
		else if(ShowTag==1)
		{
			ShowTag=2;
			Setvec.Set(960,0,0);
		}
		else
		{
			ShowTag=0;
			Setvec.Set(0,0,0);
		}
		// The panel moves by minus the offset while its clip shifts by the same amount, so the
		// visible page changes. For page 1 the panel goes to -480 and the clip to 480.
		scrollViewPanel.transform.localPosition=-Setvec;
		scrollViewPanel.clipOffset=new Vector2(Setvec.x,Setvec.y);
		SetDot();
	}
	public void Previous()
	{
		if(ShowTag==2)
		{
			ShowTag=1;
			Setvec.Set(480,0,0);
		}
		else if(ShowTag==1)
		{
			ShowTag=0;
			Setvec.Set(0,0,0);
		}
		else
		{
			ShowTag=2;
			Setvec.Set(960,0,0);
		}
		scrollViewPanel.transform.localPosition=-Setvec;
		scrollViewPanel.clipOffset=new Vector2(Setvec.x,Setvec.y);
		SetDot();
	}
}
