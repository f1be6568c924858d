/*
 * Holds static state shared across scenes: pointer-over-UI checks used by the character
 * controller, ad counters that AnimalAniSet reads and updates, and a coin balance, a strength
 * value and a strength timestamp kept in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerPrefsKey : MonoBehaviour
{
    public static bool IsFirstLoad = true;

    public delegate void EventHandle();

    public static event EventHandle OnCoinChange;

    public static int GameSceneAdsShowNum = 0;

    /// <summary>
    /// Presses allowed before an ad; AnimalAniSet raises it and stops showing ads once it reaches
    /// 20.
    /// </summary>
    public static int GameSceneAdsShowNumMax = 2;

    public static bool IsShowAdsBefore = false;
    public static bool IsShowNativeMore = false;
    public static bool IsShowNetMore = false;

    public static float MoreCloseTime;

    public static bool IsMouseOverUI
    {
        get
        {
            // True when the UICamera raycast hits any collider at the pointer.
            GameObject hitCollider = UICamera.Raycast(Input.mousePosition) ? UICamera.lastHit.collider.gameObject : null;
            if (hitCollider != null)
            {
                return true;
            }

            return false;
        }
    }

    public static bool IsMouseOveUGUI
    {
        get
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return true;
            }
            // Also counts as over UI for 0.5 s after the time stored in MoreCloseTime.
            if (Time.time - MoreCloseTime < 0.5f)
            {
                return true;
            }

            return false;
        }
    }

    #region 设置游戏金币
    /// <summary>
    /// 游戏金币计算
    /// </summary>
    public static void AddGameCoins(int Coins)
    {
        // The sum is clamped at 0, so subtracting 80 from 50 stores 0, and OnCoinChange fires even
        // when the value does not change.
        int CoinValue = GetGameCoins() + Coins;
        if (CoinValue < 0)
        {
            PlayerPrefs.SetInt("GameCoins", 0);
        }
        else
        {
            PlayerPrefs.SetInt("GameCoins", CoinValue);
        }

        if (OnCoinChange != null) OnCoinChange();
    }

    public static int GetGameCoins()
    {
        // A player with no saved coins starts with 50.
        return PlayerPrefs.GetInt("GameCoins", 50);
    }

    #endregion

    #region 体力的获取和保存

    /// <summary>
    /// 获得当前体力值
    /// </summary>
    public static int GetStrength()
    {
        return GetStrengthValue();

    }

    //将日、小时、分、秒转换为秒
    public static int timeChangeToSecond(int day, int hour, int minute, int second)
    {
        // A day is counted as 24 hours, so day 1 at 12:00:00 gives 129600 and day 2 at 00:00:00 gives 172800.
        int newTime = second + minute * 60 + hour * 60 * 60 + day * 24 * 60 * 60;
        return newTime;
    }

    /// <summary>
    /// 得到体力保存时间
    /// </summary>
    public static string getStrengthTime()
    {
        return PlayerPrefs.GetString("StrengthTime", "0");
    }

    /// <summary>
    /// 设置时间
    /// </summary>
    public static void SetStrengthTime()
    {
        int month = DateTime.Now.Month;
        int day = DateTime.Now.Day;
        int hour = DateTime.Now.Hour;
        int minute = DateTime.Now.Minute;
        int second = DateTime.Now.Second;
        // Stored as month, a dash, then seconds, so the 3rd of May at 01:00:00 becomes "5-262800".
        // The year is not stored.
        string time = month + "-" + timeChangeToSecond(day, hour, minute, second);
        PlayerPrefs.SetString("StrengthTime", time);
    }

    /// <summary>
    /// 设置体力值
    /// </summary>
    /// <param name="value"></param>
    public static void SetStrengthValue(int value)
    {
        // Values are capped at 100 but not floored, so negatives are stored as given.
        if (value > 100)
        {
            value = 100;
        }
        PlayerPrefs.SetInt("StrengthValue", value);
    }

    public static int GetStrengthValue()
    {
        return PlayerPrefs.GetInt("StrengthValue", 100);
    }
    #endregion
}
