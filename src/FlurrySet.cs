/*
 * On first launch this starts a Flurry analytics session with full logging. It uses the persisted
 * first-load flag, and it picks the Android key by matching substrings of the product name. Later
 * launches skip the whole block, so this component never starts a session again.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class FlurrySet : MonoBehaviour{
    [Header("Flurry Settings")]
    [SerializeField] string _iosApiKey = string.Empty;
    [SerializeField] string _androidApiKey = string.Empty;

    void Awake() {
        if (PlayerPrefsKey.IsFirstLoad)
        {
            // The flag is cleared before the session starts, so the block cannot repeat while the
            // flag stays false.
            PlayerPrefsKey.IsFirstLoad = false;
            // Contains is a substring test and the first matching branch wins. With no match, the
            // inspector value of _androidApiKey is used.
            if (Application.productName.Contains("Talking Elephant"))
                _androidApiKey = "YOUR_FLURRY_API_KEY_ELEPHANT";
            else if (Application.productName.Contains("TalkingBunny"))
                _androidApiKey = "YOUR_FLURRY_API_KEY_BUNNY";
            else if (Application.productName.Contains("TalkingParrotCouple"))
                _androidApiKey = "YOUR_FLURRY_API_KEY_PARROT_COUPLE";
            else if (Application.productName.Contains("TalkingSantaClaus"))
                _androidApiKey = "YOUR_FLURRY_API_KEY_SANTA_CLAUS";


            Analytics.IAnalytics flurry = Analytics.MonoSingleton<Analytics.Flurry>.Instance;
            flurry.SetLogLevel(Analytics.LogLevel.All);
            flurry.StartSession(_iosApiKey, _androidApiKey);
        }
    }

    /// <summary>
    /// Conditional removes every call site unless UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void Assert(bool condition, string message, UnityEngine.Object context) {
        if (condition) return;
        Debug.LogError(message, context);
    }

    [Conditional("UNITY_EDITOR")]
    private void AssertNotNull(object target, string message, UnityEngine.Object context) {
    }
}
