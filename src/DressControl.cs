/*
 * Runs an outfit shop for two parrots. Tapping a parrot in the 3D scene moves the camera to it,
 * opens the selection panel and shows the outfit saved for it. PlayerPrefs holds ownership under
 * "HaveBuy"+SaveName and each parrot's chosen outfit under its PlayerName, and coins go through
 * PlayerPrefsKey. CurrentIndex and PlayerType are shared state: GetIndex fills CurrentIndex from
 * the saved choice, then SetPlayerDress and InitDressState read both, so PlayerType must be set
 * first. Outfit buttons call ClickButton to wear or buy, and leaving may show an interstitial or
 * video ad before GameScene loads.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using DG.Tweening;

[System.Serializable]
public class DressMaterials
{
    /// <summary>
    /// A Price of 0 makes the outfit count as owned without a purchase, both in HaveBuy and in
    /// InitDressState.
    /// </summary>
    public int Price;
    public string MaterialName;
    /// <summary>
    /// This is the value stored under a parrot's PlayerName key, the name GetIndex matches, and the
    /// suffix of the "HaveBuy" ownership key.
    /// </summary>
    public string SaveName;
    public Material Body;
    public Material Tail;
    public Material Wings;
}

[System.Serializable]
public class PlayerMaterials
{
    public string PlayerName;
    /// <summary>
    /// The SaveName GetIndex falls back on when nothing is stored under PlayerName yet.
    /// </summary>
    public string DefaultSkinName;
    public SkinnedMeshRenderer Body;
    public SkinnedMeshRenderer Tail;
    public SkinnedMeshRenderer Wings;
}

public class DressControl : MonoBehaviour
{
    public List<DressMaterials> DressSet;
    public List<PlayerMaterials> Players;
    public Transform CurrentCamera, CameraDefaultPos, Camerapos1, Camerapos2;
    private int CurrentIndex;
    /// <summary>
    /// -1 means no parrot is being edited, so the first SelectPlayer call for either parrot passes
    /// its same-parrot check.
    /// </summary>
    private int PlayerType = -1;
    public GameObject Panel_Select, Panel_NoCoin, BackButton, GuideLabel, GuideTouch;
    public List<GameObject> SelectState;
    public List<GameObject> BuyState;
    public UILabel CoinLabel;
    public UILabel DressNameLabel;
    public AudioSource AudioSet;
    public AudioClip ClickClip, BuyClip;

    /// <summary>
    /// Set by the first tap that hits a collider, so the delayed hand hint stays hidden once the
    /// player has interacted.
    /// </summary>
    private bool HaveTouch;

    void Start()
    {
        CoinLabel.text = PlayerPrefsKey.GetGameCoins().ToString();
        HaveTouch = false;
        if (GuideTouch.activeSelf)
        {
            GuideTouch.SetActive(false);
        }
        // Shows the tap hint after 2 seconds unless a tap has landed first.
        Invoke("DelayShowHand", 2);
        InitPlayerDress();
    }

    void InitPlayerDress()
    {
        // Applies each parrot's saved outfit by pointing PlayerType at it in turn. Resetting it to
        // -1 afterwards makes the first tap on either parrot run the full refresh in SelectPlayer.
        PlayerType = 0;
        GetIndex();
        SetPlayerDress();
        PlayerType = 1;
        GetIndex();
        SetPlayerDress();
        PlayerType = -1;
    }

    void DelayShowHand()
    {
        if (!GuideTouch.activeSelf && !HaveTouch)
        {
            GuideTouch.SetActive(true);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit Hit;
            // Only colliders on the Default layer within 800 units count. Any such hit hides the
            // guides, even if it is not a parrot.
            if (Physics.Raycast(ray, out Hit, 800, (1 << LayerMask.NameToLayer("Default"))))
            {
                if (GuideLabel.activeSelf)
                {
                    GuideLabel.SetActive(false);
                }
                HaveTouch = true;
                if (GuideTouch.activeSelf)
                {
                    GuideTouch.SetActive(false);
                }
                if (Hit.collider.name.CompareTo("ParrotOne") == 0)
                {
                    PlaySound(ClickClip);
                    // The collider name picks the Players entry: "ParrotOne" is index 0 and
                    // "ParrotTwo" is index 1. The camera tween takes 0.5 seconds.
                    CurrentCamera.DOMove(Camerapos1.position, 0.5f).SetAutoKill(true);
                    SelectPlayer(0);
                }
                else if (Hit.collider.name.CompareTo("ParrotTwo") == 0)
                {
                    PlaySound(ClickClip);
                    CurrentCamera.DOMove(Camerapos2.position, 0.5f).SetAutoKill(true);
                    SelectPlayer(1);
                }
            }
        }
    }

    void SelectPlayer(int type)
    {
        if (!Panel_Select.activeSelf)
        {
            Panel_Select.SetActive(true);
            BackButton.SetActive(true);
        }
        // Tapping the parrot already being edited only reopens the panel and leaves outfit and
        // button states as they are.
        if (PlayerType == type)
        {
            return;
        }
        PlayerType = type;
        GetIndex();
        SetPlayerDress();
        InitDressState();
    }

    void InitDressState()
    {
        // Only the marker at CurrentIndex is left active, and every other marker is turned off.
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
        // BuyState lines up with DressSet by index, so it must not be longer than DressSet. A buy
        // badge shows only for a priced outfit whose "HaveBuy" flag is not 1.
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

    /// <summary>
    /// Needs PlayerType to be 0 or 1 and CurrentIndex inside DressSet. Without SetData it only
    /// changes what is shown; with SetData the choice is also saved.
    /// </summary>
    void SetPlayerDress(bool SetData = false)
    {
        Players[PlayerType].Body.material = DressSet[CurrentIndex].Body;
        Players[PlayerType].Wings.material = DressSet[CurrentIndex].Wings;
        Players[PlayerType].Tail.material = DressSet[CurrentIndex].Tail;
        DressNameLabel.text = DressSet[CurrentIndex].MaterialName;
        if (SetData)
        {
            PlayerPrefs.SetString(Players[PlayerType].PlayerName, DressSet[CurrentIndex].SaveName);
        }
    }

    int GetIndex()
    {
        // Reads the saved SaveName for the current parrot and takes the first DressSet entry with
        // that name.
        string SaveKey = PlayerPrefs.GetString(Players[PlayerType].PlayerName, Players[PlayerType].DefaultSkinName);
        for (int index = 0; index < DressSet.Count; index++)
        {
            if (DressSet[index].SaveName.CompareTo(SaveKey) == 0)
            {
                CurrentIndex = index;
                return index;
            }
        }
        // When no entry matches, CurrentIndex keeps its earlier value, which can be the other
        // parrot's index or the last clicked outfit.
        return CurrentIndex;
    }

    public void ClickButton(string index)
    {
        // The button passes its DressSet index as text, and int.Parse throws on anything that is
        // not a whole number.
        int SaveIndex = int.Parse(index);
        if (HaveBuy(SaveIndex))//判断是否已经购买
        {
            CurrentIndex = SaveIndex;
            SetPlayerDress(true);
            InitDressState();
            PlaySound(ClickClip);
        }
        else
        {
            int CurrentPrice = DressSet[SaveIndex].Price;
            // A price equal to the balance is enough: a price of 100 with 100 coins buys the
            // outfit and leaves 0.
            if (CurrentPrice <= PlayerPrefsKey.GetGameCoins())//判断是否足够金币
            {
                PlaySound(BuyClip);
                PlayerPrefsKey.AddGameCoins(-CurrentPrice);
                // The ownership flag is written after the coins are taken. The outfit is then worn
                // and saved the same way as an owned one.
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
        // Returns false only for a priced outfit that has no "HaveBuy" flag.
        if (PlayerPrefs.GetInt("HaveBuy" + SaveKey, 0) == 0 && Price != 0)
        {
            return false;
        }
        return true;
    }

    public void ClickHideSelect()
    {
        PlaySound(ClickClip);
        Panel_Select.SetActive(false);
        BackButton.SetActive(false);
        CurrentCamera.DOMove(CameraDefaultPos.position, 0.5f).SetAutoKill(true);
    }

    public void ClickBackToHome()
    {
        PlaySound(ClickClip);
        // Range with int bounds excludes the upper bound, so AdsIndex is 0 or 1, and the two
        // branches try the ad sources in opposite order.
        int AdsIndex = UnityEngine.Random.Range(0, 2);
        if (AdsIndex == 0)//AdMob
        {
            if (GoogleMobileAd.IsInterstitialReady)
            {
                // AdsHomeCall does the scene change once the interstitial closes, so BackToHome is
                // not called here.
                GoogleMobileAd.OnInterstitialClosed += AdsHomeCall;
                GoogleMobileAd.ShowInterstitialAd();
            }
            else if (Singleton<MobileAdsManager>.Instance.isVideoAdReady2())
            {
                var options = new ShowOptions
                {
                    resultCallback = result =>
                    {
                        // Any result, including skipped or failed, returns home.
                        BackToHome();
                    }
                };
                Advertisement.Show("video", options);
            }
            else
            {
                BackToHome();
            }
        }
        else//Unity
        {
            if (Singleton<MobileAdsManager>.Instance.isVideoAdReady2())
            {
                var options = new ShowOptions
                {
                    resultCallback = result =>
                    {
                        BackToHome();
                    }
                };
                Advertisement.Show("video", options);
            }
            else if (GoogleMobileAd.IsInterstitialReady)
            {
                GoogleMobileAd.OnInterstitialClosed += AdsHomeCall;
                GoogleMobileAd.ShowInterstitialAd();
            }
            else
            {
                BackToHome();
            }
        }
    }

    public void ClickAddCoin()
    {
        PlaySound(ClickClip);
        Panel_NoCoin.SetActive(true);
    }

    public void WatchAds()
    {
        PlaySound(ClickClip);
        // Nothing happens if no rewarded video is ready.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions
            {
                resultCallback = result =>
                {
                    // Only a fully watched video adds 20 coins; a skipped or failed video adds
                    // nothing.
                    if (result == ShowResult.Finished)
                    {
                        PlayerPrefsKey.AddGameCoins(20);
                        CoinLabel.text = PlayerPrefsKey.GetGameCoins().ToString();
                    }
                }
            };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public void CloseAddCoin()
    {
        PlaySound(ClickClip);
        Panel_NoCoin.SetActive(false);
    }

    void AdsHomeCall()
    {
        // Unsubscribes itself so later interstitials do not call it again, and requests the next
        // interstitial before the scene changes.
        GoogleMobileAd.OnInterstitialClosed -= AdsHomeCall;
        GoogleMobileAd.LoadInterstitialAd();
        BackToHome();
    }

    void BackToHome()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
    }

    void PlaySound(AudioClip clip)
    {
        // Each call replaces the clip, so a new sound cuts off any sound still playing on
        // AudioSet.
        AudioSet.clip = clip;
        AudioSet.Play();
    }
}
