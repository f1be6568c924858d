/*
 * The start screen starts a Flurry session on every Awake. It chooses the Android key by exact
 * product name, falling back to the application identifier. On Start it makes sure an interstitial
 * ad is requested and caps the frame rate at 30. It loads FirstLevel after three seconds.
 */
using Analytics;
using UnityEngine;
using MoreMountains.CorgiEngine;
using UnityEngine.SceneManagement;


namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Handles the behavior of the StartScreen scene
	/// </summary>
	public class StartScreen : MonoBehaviour
	{	
		/// the scene to redirect to on start
		[Header("Normal")]
		public string FirstLevel;

		[Header("Flurry")][SerializeField] string _iosApiKey = string.Empty;
		[SerializeField] string _androidApiKey = string.Empty;
		void Awake(){
			IAnalytics flurry = Analytics.MonoSingleton<Flurry>.Instance; 

			// CompareTo returning 0 means an exact, culture-aware match. These names include
			// spaces, unlike the substring checks elsewhere. The first match wins.
			if(Application.productName.CompareTo ("Talking Elephant")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_ELEPHANT";
			else if (Application.productName.CompareTo ("Talking Bunny")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_BUNNY";
			else if (Application.productName.CompareTo ("Talking Parrot Couple")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_PARROT_COUPLE";
			else if(Application.productName.CompareTo("Talking Santa Claus")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_SANTA_CLAUS";
			else if(Application.productName.CompareTo("Talking Lion")==0)
				_androidApiKey="YOUR_FLURRY_API_KEY_LION";
			else if(Application.productName.CompareTo ("Talking Bear Plush")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_BEAR_PLUSH";
			else if(Application.productName.CompareTo ("Talking Panda")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_PANDA";
			else if(Application.productName.CompareTo ("Talking Clown")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_CLOWN";
			else if(Application.identifier.CompareTo ("talking.toy.funny.mouse")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_FUNNY_MOUSE";
			else if(Application.identifier.CompareTo ("talking.toy.funny.cat")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_FUNNY_CAT";
			else if(Application.identifier.CompareTo ("talking.toy.funny.dog")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_FUNNY_DOG";
			else if(Application.identifier.CompareTo ("talking.toy.sweet.girl")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_SWEET_GIRL";
			else if(Application.identifier.CompareTo ("talking.toy.pretty.girl")==0)
				_androidApiKey = "YOUR_FLURRY_API_KEY_PRETTY_GIRL";

			flurry.SetLogLevel (LogLevel.All);
			// If nothing matched, the key set in the inspector is used.
			flurry.StartSession (_iosApiKey, _androidApiKey);
		}

		/// <summary>
		/// On start we set our start actions
		/// </summary>
		protected virtual void Start()
		{	
			// Interstitials are requested only when none is ready, which avoids a second load
			// request.
			if (!Singleton<MobileAdsManager>.Instance.IsInterstitialReady())
				Singleton<MobileAdsManager>.Instance.InitInterstitalAds();
			Application.targetFrameRate = 30;
			// Invoke finds the method by its name string, so renaming WaitToLoadScene without
			// updating this string stops the scene from ever loading.
			Invoke("WaitToLoadScene",3f);
        }

		void WaitToLoadScene()
		{
            // FirstLevel must name a scene included in the build.
            SceneManager.LoadScene (FirstLevel);
		}
	}
}
