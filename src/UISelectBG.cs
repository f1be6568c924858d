/*
 * Sets the scene background sprite from a saved index and lets the player change it. Sprites come
 * from Resources paths when IsDynamicLoading is set, or else from SpriteSet. ChangeState toggles a
 * menu between two positions with animator triggers and swaps the button texture.
 */
using UnityEngine;

public class UISelectBG : MonoBehaviour {
	
	public SpriteRenderer SpriteBG;
	public Sprite[] SpriteSet;
	public bool IsDynamicLoading=false;
	public string[] SpritePath;
	
	public UITexture DownButton;
	public Texture[] TextureSet;
	
	public Animator UIMove;
	
	private bool IsDown=false;
	
	public int DefaultIndex=0;
	
	// Use this for initialization
	void Start () {
		GameObject BackGround=GameObject.FindGameObjectWithTag("BG");
		if(BackGround)
		{
			SpriteBG=BackGround.GetComponent<SpriteRenderer>();
		}
		// BGIndex falls back to DefaultIndex when unsaved. It must be a valid index for whichever
		// array is in use.
		int index=PlayerPrefs.GetInt("BGIndex",DefaultIndex);
		if(IsDynamicLoading)
		{
			SpriteBG.sprite=Resources.Load(SpritePath[index],typeof(Sprite)) as Sprite;
		}
		else
		{
			SpriteBG.sprite=SpriteSet[index];
		}
	}
	
	public void SelectBG(string index)
	{
		int BGindex=int.Parse(index);
		PlayerPrefs.SetInt("BGIndex",BGindex);
		if(IsDynamicLoading)
		{
			SpriteBG.sprite=Resources.Load(SpritePath[BGindex],typeof(Sprite)) as Sprite;
		}
		else
		{
			SpriteBG.sprite=SpriteSet[BGindex];
		}
	}
	
	public void ChangeState()
	{
		if(IsDown)
		{
			IsDown=false;
			DownButton.mainTexture=TextureSet[0];
			UIMove.SetTrigger("Back");
			
		}
		else
		{
			IsDown=true;
			DownButton.mainTexture=TextureSet[1];
			UIMove.SetTrigger("Move");
		}
		
		
	}
}
