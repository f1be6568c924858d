/*
 * Runs the main scene's UI: it locates missing scene references, shows the cross-promotion window
 * on launches after the first, shows a bottom banner one second after start, and handles the panel
 * buttons. Opening the rate or exit panel pauses the game by setting Time.timeScale to 0, and
 * closing them restores 1. Escape closes the first open panel in the order more apps, rate, exit,
 * screenshot, and opens the exit panel when none is open. Awake sets the static instance, so it
 * points at the last UIOutDoor that woke.
 */
using UnityEngine;
using Velnotia;

public class UIOutDoor : MonoBehaviour
{

    public static UIOutDoor instance;

    public PlayerAniController playerSet;

    public ScreenShotControl ScreenShot;

    public RepeatStateMachine repeatSet;

    public GameObject MainPanel;//关于 帮助界面

    //更多游戏界面
    public GameObject MoreAppPanel;

    public GameObject RatePanel;//评分的面板

    //退出
    public GameObject ExitPanel;

    /// <summary>
    /// Indexed by ClickMoreApp through the numeric button name; valid indices are 0 to 26.
    /// </summary>
    string[] moreApp = new string[27] { "market://details?id=talking.toy.funny.pumpkin",
            "market://details?id=talking.toy.funny.elephant",
            "market://details?id=talking.toy.funny.donkey",
            "market://details?id=talking.toy.funny.chicken",
            "market://details?id=talking.toy.funny.giraffe",
            "market://details?id=talking.toy.funny.monkey",
            "market://details?id=talking.toy.funny.scarecrow",
            "market://details?id=talking.toy.bear.plush",
            "market://details?id=talking.toy.dog.crazy",
            "market://details?id=talking.toy.santa.claus",
            "market://details?id=talking.toy.pretty.girl",
            "market://details?id=talking.toy.funny.couple",
            "market://details?id=talking.toy.funny.ostrich",
            "market://details?id=talking.toy.funny.panda",
            "market://details?id=talking.toy.funny.lion",
            "market://details?id=talking.toy.teddy.bear",
            "market://details?id=talking.toy.sweet.girl",
            "market://details?id=talking.toy.tyrannosaurus.rex",
            "market://details?id=toy.funny.panda.bubble",
            "market://details?id=game.funny.match.candy",
            "market://details?id=talking.toy.pet.match",
            "market://details?id=talking.toy.panda.run",
            "market://details?id=toy.funny.parrot.bubble",
            "market://details?id=talking.myasia.girl",
            "market://details?id=talking.santa.claus.run",
            "market://details?id=talking.girl.friend",
            "market://details?id=talking.toy.parrot"};

    /// <summary>
    /// Counts ShowAds calls so only every third one shows an interstitial.
    /// </summary>
    int showAdsNumber;

    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () {


        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (playerSet == null)
        {
            playerSet = GameObject.FindObjectOfType<PlayerAniController>();
        }

        if (repeatSet == null)
        {
            repeatSet = GameObject.FindObjectOfType<RepeatStateMachine>();
        }

        if(ScreenShot == null)
        {
            ScreenShot = GameObject.FindObjectOfType<ScreenShotControl>();
        }


        // Resets time scale, since the rate and exit panels leave it at 0 until closed.
        Time.timeScale = 1;
        showAdsNumber = 0;

    
        // On the first launch the flag is only set and no promotion appears; later launches show
        // the promotion window unless PlayerPrefsKey.IsShowNetMore is true.
        if (PlayerPrefs.GetInt("FirstLoadMore", 0) == 0 || PlayerPrefsKey.IsShowNetMore)
        {
            PlayerPrefs.SetInt("FirstLoadMore", 1);
        }
        else// 显示cross
        {
            if (Velnotia.CrossPromo.CrossPromoController.Instance != null)
            {
                Velnotia.CrossPromo.CrossPromoController.Instance.ShowPromoWindow();
            }

        }




        // Invoked by method name, so renaming ShowBannerAds breaks the delayed call.
        Invoke("ShowBannerAds", 1);
	}

    void ShowBannerAds()
    {
        if(Singleton<MobileAdsManager>.Instance != null)
        {
            Singleton<MobileAdsManager>.Instance.ShowBannerAds(TextAnchor.LowerCenter);
        }

    }

    public void ShowAds()
    {
        showAdsNumber++;
        // Example: calls one and two only count, the third shows the ad and resets the counter to
        // 0.
        if (showAdsNumber >= 3)
        {
            showAdsNumber = 0;
            Singleton<MobileAdsManager>.Instance.ShowInterstitialAds(string.Empty);
        }

    }


    //篱笆 栅栏 桥 草丛 花 小鸡 苗圃
    public void ClickPlayerAni(string name)
    {

        // Taps over a UGUI element are ignored so they don't also trigger the character.
        if (PlayerPrefsKey.IsMouseOveUGUI)
            return;
        playerSet.ClickAniButton(name);
    }

    public void ShowMoreApp()
    {
        // Does nothing while a screenshot is being taken or its panel is open.
        if (ScreenShot.IsTakeShot || ScreenShot.ScreenShotPanel.activeSelf)
        {
            return;
        }

        if (PlayerPrefsKey.IsMouseOveUGUI)
            return;

        if(MoreAppsHandler.Instance != null)
        {
            MoreAppsHandler.Instance.HideButton();
        }

        MoreAppPanel.SetActive(true);
    }

    public void CloseMoreApp()
    {
        MoreAppPanel.SetActive(false);
        // Stores the close time, in scaled game time, in PlayerPrefsKey.MoreCloseTime.
        PlayerPrefsKey.MoreCloseTime = Time.time;
        if (MoreAppsHandler.Instance != null)
        {
            MoreAppsHandler.Instance.ShowButton();
        }
    }

    public void ClickMoreApp(string ButtonName)
    {
        // A non-numeric name throws FormatException and an index outside 0 to 26 throws
        // IndexOutOfRangeException.
        int id = int.Parse(ButtonName);
        Application.OpenURL(moreApp[id]);
    }


    public void ShowRatePanel()
    {
        Time.timeScale = 0;
        RatePanel.SetActive(true);
    }

    public void CloseRatePanel()
    {
        Time.timeScale = 1;
        RatePanel.SetActive(false);
    }

    public void Share()
    {
        // Closes the panel first so time scale is back to 1 before sharing.
        CloseRatePanel();
        UM_ShareUtility.ShareMedia("Share to Friends", "I find a cool Talking Game, the link is market://details?id=" + Application.identifier + " . Wish play with you.Come join me! ");
    }

    public void Rate()
    {
        CloseRatePanel();
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    //玩多小游戏
    public void SmallGames()
    {
        if (PlayerPrefsKey.IsMouseOveUGUI)
            return;
        if (Singleton<MobileAdsManager>.Instance)
        {
            Singleton<MobileAdsManager>.Instance.HideBannerAds();
            // Hides the banner before showing the interstitial tagged "Games".
            Singleton<MobileAdsManager>.Instance.ShowInterstitialAds("Games");
        }
    }

    public void ShowExitPanel()
    {
        Time.timeScale = 0;
        ExitPanel.SetActive(true);
    }

    public void HideExitPanel()
    {
        Time.timeScale = 1;
        ExitPanel.SetActive(false);
    }

    //退出游戏
    public void Exit()
    {
        // Restores time scale and lets the ads manager run its OnDestroy before the application
        // quits.
        Time.timeScale = 1;
        if (Singleton<MobileAdsManager>.Instance)
        {
            Singleton<MobileAdsManager>.Instance.OnDestroy();
        }
        Application.Quit();
    }

    // Update is called once per frame
    void Update () {

        // Each press handles one panel, so stacked panels close one Escape at a time.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (MoreAppPanel.activeSelf)
            {
                CloseMoreApp();
            }
            else if (RatePanel.activeSelf)
            {
                CloseRatePanel();
            }
            else if(ExitPanel.activeSelf)
            {
                HideExitPanel();
            }
            else if (ScreenShot.ScreenShotPanel.activeSelf)
            {
                ScreenShot.CloseScreenShot();
            }
            else
            {
                ShowExitPanel();
            }
        }
    }
}
