using UnityEngine;

namespace Velnotia
{
	/// <summary>
	/// Owns the more-apps button; Instance is the one in the scene.
	/// </summary>
	public class MoreAppsHandler : MonoBehaviour
	{
		public static MoreAppsHandler Instance;

		public GameObject MoreAppsButton;

		void Awake()
		{
			Instance = this;
		}

		public void HideButton()
		{
			MoreAppsButton.SetActive(false);
		}

		public void ShowButton()
		{
			MoreAppsButton.SetActive(true);
		}
	}
}
