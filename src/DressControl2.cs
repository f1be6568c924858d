/*
 * Runs an outfit shop for one character whose outfits are single materials loaded from Resources.
 * Start fills the price labels and shows the saved outfit. ClickButton then wears an owned outfit
 * or buys it with PlayerPrefsKey coins, and both paths save the choice and refresh the select and
 * buy markers. GetIndex sets the shared CurrentIndex from the SaveName stored under PlayerName,
 * and SetPlayerDress and InitDressState read it, so GetIndex must run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// One outfit of a single character: the Material at MaterialPath. SaveName is the PlayerPrefs value
/// and the "HaveBuy" key suffix.
/// </summary>
[System.Serializable]
public class MouseDressMaterials
{
    /// <summary>
    /// 0 makes the outfit owned from the start.
    /// </summary>
    public int Price;
    public string SaveName;
    public string MaterialPath;
}

public class DressControl2 : MonoBehaviour
{
    public List<MouseDressMaterials> DressSet;
    public SkinnedMeshRenderer PlayerRender;
    /// <summary>
    /// Key prefix for PlayerPrefs: SetPlayerDress writes PlayerName, PlayerName+"Path" and
    /// PlayerName+"Type".
    /// </summary>
    public string PlayerName = "PlayerName";
    /// <summary>
    /// The SaveName GetIndex looks for when nothing is stored under PlayerName.
    /// </summary>
    public string DefaultMaterialName = "Skin";

    private int CurrentIndex;
    private int PlayerType = -1;
    public GameObject Panel_Select;
    public GameObject Panel_NoCoin;
    public Transform ButtonParent;
    public List<GameObject> SelectState;
    public List<GameObject> BuyState;
    public List<UILabel> BuyPrice;
    public UILabel CoinLabel;

    public AudioSource AudioSet;
    public AudioClip ClickClip, BuyClip;

    private bool HaveTouch;

    void Start()
    {
        CoinLabel.text = PlayerPrefsKey.GetGameCoins().ToString();
        // BuyPrice lines up with DressSet by index, so it must not be longer than DressSet.
        for (int index = 0; index < BuyPrice.Count; index++)
        {
            BuyPrice[index].text = DressSet[index].Price.ToString();
        }
        SelectPlayer();
    }

    void SelectPlayer()
    {
        if (!Panel_Select.activeSelf)
        {
            Panel_Select.SetActive(true);
        }
        GetIndex();
        SetPlayerDress();
        InitDressState();
    }

    void InitDressState()
    {
        for (int index = 0; index < SelectState.Count; index++)
        {
            if (CurrentIndex == index)
            {
                SelectState[index].SetActive(true);
            }
            else
            {
                if (SelectState[index].activeSelf)
                {
                    SelectState[index].SetActive(false);
                }
            }
        }
        for (int index = 0; index < BuyState.Count; index++)
        {
            if (DressSet[index].Price == 0 || PlayerPrefs.GetInt("HaveBuy" + DressSet[index].SaveName, 0) == 1)
            {
                if (BuyState[index].activeSelf)
                {
                    BuyState[index].SetActive(false);
                }
            }
            else
            {
                if (!BuyState[index].activeSelf)
                {
                    BuyState[index].SetActive(true);
                }
            }
        }
    }

    void SetPlayerDress(bool SetData = false)
    {
        // The material is loaded by path on every call rather than held as a reference, so
        // MaterialPath must name a Material inside a Resources folder.
        PlayerRender.material = Resources.Load(DressSet[CurrentIndex].MaterialPath, typeof(Material)) as Material;
        if (SetData)
        {
            PlayerPrefs.SetString(PlayerName, DressSet[CurrentIndex].SaveName);
            // PlayerName+"Path" is the key DressInit reads for Mouse, Cat and Dog characters. The
            // index under PlayerName+"Type" is saved next to it.
            PlayerPrefs.SetString(PlayerName + "Path", DressSet[CurrentIndex].MaterialPath);
            PlayerPrefs.SetInt(PlayerName + "Type", CurrentIndex);
        }
    }

    int GetIndex()
    {
        string SaveKey = PlayerPrefs.GetString(PlayerName, DefaultMaterialName);
        for (int index = 0; index < DressSet.Count; index++)
        {
            if (DressSet[index].SaveName.CompareTo(SaveKey) == 0)
            {
                CurrentIndex = index;
                return index;
            }
        }
        // When no entry matches, CurrentIndex stays as it was, which is 0 on the first call.
        return CurrentIndex;
    }

    public void ClickButton(string index)
    {
        int SaveIndex = int.Parse(index);
        if (HaveBuy(SaveIndex))//判断是否已经购买
        {
            CurrentIndex = SaveIndex;
            // An owned outfit is worn and saved with no change to the coins.
            SetPlayerDress(true);
            InitDressState();
            PlaySound(ClickClip);
        }
        else
        {
            int CurrentPrice = DressSet[SaveIndex].Price;
            // A price equal to the balance is enough: 50 coins buy a 50-coin outfit and leave 0.
            if (CurrentPrice <= PlayerPrefsKey.GetGameCoins())//判断是否足够金币
            {
                PlaySound(BuyClip);
                PlayerPrefsKey.AddGameCoins(-CurrentPrice);
                PlayerPrefs.SetInt("HaveBuy" + DressSet[SaveIndex].SaveName, 1);
                CoinLabel.text = PlayerPrefsKey.GetGameCoins().ToString();
                CurrentIndex = SaveIndex;
                SetPlayerDress(true);
                InitDressState();
            }
            else
            {
                PlaySound(ClickClip);
                Panel_NoCoin.SetActive(true);
            }
        }
    }

    bool HaveBuy(int saveIndex)
    {
        string SaveKey = DressSet[saveIndex].SaveName;
        int Price = DressSet[saveIndex].Price;
        // False only for a priced outfit that has no "HaveBuy" flag.
        if (PlayerPrefs.GetInt("HaveBuy" + SaveKey, 0) == 0 && Price != 0)
        {
            return false;
        }
        return true;
    }

    public void ClickHideSelect()
    {
        PlaySound(ClickClip);
        // Only hides the panel; the worn outfit and the saved choice stay as they are.
        Panel_Select.SetActive(false);
    }

    void PlaySound(AudioClip clip)
    {
        AudioSet.clip = clip;
        AudioSet.Play();
    }

}
