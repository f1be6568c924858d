using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 女孩设置信息.
/// </summary>
[Serializable]
public class GirlDressSuit
{
	/// <summary>
	/// 服装对应的费用.
	/// </summary>
	public int Price;

	/// <summary>
	/// 材质的路径
	/// </summary>
	public string[] MaterialPath;

    /// <summary>
    /// 是否显示右肩围巾
    /// </summary>
    public bool[] showScarf;
}

/// <summary>
/// 控制女孩衣服.
/// </summary>
public class DressControlGirl : MonoBehaviour
{
	/// <summary>
	/// The dress set.
	/// </summary>
	public GirlDressSuit DressSet;

	/// <summary>
	/// 每套衣服的价格
	/// </summary>
	public int[] Price;

	/// <summary>
	/// 每个相应的材质球状态.
	/// </summary>
	public SkinnedMeshRenderer EarRing;
	public SkinnedMeshRenderer Eyes;
	public SkinnedMeshRenderer Hair1;
	public SkinnedMeshRenderer Hair2;
	public SkinnedMeshRenderer Pants;
	public SkinnedMeshRenderer Shoes;
	public SkinnedMeshRenderer Top;

    /// <summary>
    /// 右肩围巾
    /// </summary>
    public SkinnedMeshRenderer scarfObj;

	/// <summary>
	/// 当前衣服的下标.
	/// </summary>
	private int CurrentIndex;

	/// <summary>
	/// 在商店场景下的选择衣服的panel.
	/// </summary>
	public GameObject Panel_Select;

	/// <summary>
	/// 没有金币的Panel.
	/// </summary>
	public GameObject Panel_NoCoin;

	/// <summary>
	/// 所有衣服按钮附着的对象
	/// </summary>
	public Transform ButtonParent;

	/// <summary>
	/// 包含了点击对号的所有对象
	/// </summary>
	public List<GameObject> SelectState;

	/// <summary>
	/// 包含所有显示需要花钱的购买的对象
	/// </summary>
	public List<GameObject> BuyState;

	/// <summary>
	/// 所有价格面板的显示.
	/// </summary>
	public List<UILabel> BuyPrice;

	/// <summary>
	/// Coin显示的文字.
	/// </summary>
	public UILabel CoinLabel;

	/// <summary>
	/// 播放声音.
	/// </summary>
	public AudioSource AudioSet;
	public AudioClip ClickClip;
	public AudioClip BuyClip;

	/// <summary>
	/// 是否在商店场景.
	/// </summary>
	public bool InStoreScene = true;

	/// <summary>
	/// 是否触摸松开了
	/// </summary>
	private bool HaveTouch;


	/// <summary>
	/// 开始.
	/// </summary>
	void Start ()
	{
		if(CoinLabel != null)
			CoinLabel.text = (PlayerPrefsKey.GetGameCoins()).ToString();

		// The store shows the select panel with price and check marks. Other scenes only apply the
		// saved outfit.
		if (InStoreScene) {
			
			for (int i = 0; i < BuyPrice.Count; i++) {
				// BuyPrice.Count must not exceed Price.Length.
				BuyPrice[i].text = Price[i].ToString();
			}
			SelectPlayer();
		}
		else {
			GetIndex();
			SetPlayerDress();
		}
	}

	/// <summary>
	/// 获取女孩的风格.
	/// </summary>
	private void SelectPlayer ()
	{	
		if (!Panel_Select.activeSelf) {
			Panel_Select.SetActive(true);
		}
		
		GetIndex();
		SetPlayerDress();
		InitDressState();
	}


	/// <summary>
	/// 获取之前保存的风格.
	/// </summary>
	/// <returns>The index.</returns>
	private int GetIndex ()
	{
		// Defaults to outfit 0 when nothing has been saved.
		CurrentIndex = PlayerPrefs.GetInt("CurrentGirlIndex", 0);
		return CurrentIndex;
	}

	/// <summary>
	/// 按下了list里面的对应按钮.
	/// </summary>
	/// <param name="index">Index.</param>
	public void ClickButton (string index)
	{	
		// The button passes the outfit index as text, so int.Parse throws on non-numeric input.
		int saveIndex = int.Parse(index);

		// Free or owned outfits switch without a charge, and the choice is saved.
		if (HaveBuy(saveIndex)) {
			CurrentIndex = saveIndex;
			SetPlayerDress(true);
			InitDressState();
			PlaySound(ClickClip);
			return;
		}

		//这里需要花钱了,如果金额小，则提示需要多少钱
		int price = Price[saveIndex];
		// A price equal to the balance is accepted and leaves 0 coins.
		if (price <= PlayerPrefsKey.GetGameCoins()) {
			PlaySound(BuyClip);
			// Coins are taken before the flag is written. HaveBuy and InitDressState read the same
			// "HaveBuyGirlSuit" + index key.
			PlayerPrefsKey.AddGameCoins(-price);
			//把save的值设置为1，标记购买
			PlayerPrefs.SetInt("HaveBuyGirlSuit" + saveIndex, 1);

			CoinLabel.text = (PlayerPrefsKey.GetGameCoins()).ToString();

			CurrentIndex = saveIndex;
			SetPlayerDress(true);
			InitDressState();
		}
		else {
			PlaySound(ClickClip);
			Panel_NoCoin.SetActive(true);
		}
	}

	/// <summary>
	/// 设置女孩的风格.
	/// </summary>
	private void SetPlayerDress (bool SetData = false)
	{
		// Resource names are 1-based: path plus CurrentIndex + 1, so outfit 0 loads path + "1".
		// The renderers use MaterialPath[0..7] in this order.
		EarRing.material = Resources.Load(DressSet.MaterialPath[0] + (CurrentIndex + 1), typeof(Material)) as Material;
		Eyes.material = Resources.Load(DressSet.MaterialPath[1] + (CurrentIndex + 1), typeof(Material)) as Material;
		Hair1.material = Resources.Load(DressSet.MaterialPath[2] + (CurrentIndex + 1), typeof(Material)) as Material;
		Hair2.material = Resources.Load(DressSet.MaterialPath[3] + (CurrentIndex + 1), typeof(Material)) as Material;
		Pants.material = Resources.Load(DressSet.MaterialPath[4] + (CurrentIndex + 1), typeof(Material)) as Material;
		Shoes.material = Resources.Load(DressSet.MaterialPath[5] + (CurrentIndex + 1), typeof(Material)) as Material;
		Top.material = Resources.Load(DressSet.MaterialPath[6] + (CurrentIndex + 1), typeof(Material)) as Material;
		scarfObj.material = Resources.Load(DressSet.MaterialPath[7] + (CurrentIndex + 1), typeof(Material)) as Material;

        scarfObj.gameObject.SetActive(DressSet.showScarf[CurrentIndex]);

		// Only player choices are saved. Start passes false, so loading never rewrites the stored
		// index.
		if (SetData) {
			PlayerPrefs.SetInt("CurrentGirlIndex", CurrentIndex);
		}
	}

	/// <summary>
	/// 初始化每个面板的状态.
	/// </summary>
	private void InitDressState () {
		// Leaves exactly one check mark, at CurrentIndex.
		for (int j = 0; j < SelectState.Count; j++) {
			if (CurrentIndex == j) {
				SelectState[j].SetActive(true);
			}
			else {
				if (SelectState[j].activeSelf) {
					SelectState[j].SetActive(false);
				}
			}
		}

		// The price badge is hidden for free or bought outfits. Price needs at least
		// BuyState.Count entries.
		for (int m = 0; m < BuyState.Count; m++) {
			//点击的是免费的或者已经购买的
			if (Price[m] == 0 || PlayerPrefs.GetInt("HaveBuyGirlSuit" + m, 0) == 1) {
				if (BuyState[m].activeSelf) {
					BuyState[m].SetActive(false);
				}
			}
			else {
				if (!BuyState[m].activeSelf) {
					BuyState[m].SetActive(true);
				}
			}
		} 
	} 

	/// <summary>
	/// 是否已经购买过这个风格.
	/// </summary>
	/// <returns><c>true</c>, if buy was haved, <c>false</c> otherwise.</returns>
	/// <param name="saveIndex">Save index.</param>
	private bool HaveBuy (int saveIndex) {
		int price = Price[saveIndex];
		// A price of 0 counts as owned without any stored flag.
		if (PlayerPrefs.GetInt("HaveBuyGirlSuit" + saveIndex, 0) == 0 && price != 0) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// 隐藏商店选择的.
	/// </summary>
	public void ClickHideSelect() {
		PlaySound(ClickClip);
		Panel_Select.SetActive(false);
	}

	/// <summary>
	/// 播放声音
	/// </summary>
	/// <param name="clip">Clip.</param>
	private void PlaySound(AudioClip clip) {
		// One AudioSource is shared, so a new clip cuts off the previous one.
		AudioSet.clip = clip;
		AudioSet.Play();
	}

}
