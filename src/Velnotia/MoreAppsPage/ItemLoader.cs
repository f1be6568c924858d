/*
 * Holds inspector-set app entries, each an icon, name and id, in separate Android and iOS arrays,
 * with no logic of its own.
 */
using UnityEngine;
using Velnotia.MoreAppsPage;

namespace Velnotia.MoreAppsPage
{
	[AddComponentMenu("More Apps/Item Loader")]
	public class ItemLoader : MonoBehaviour
	{
		[System.Serializable]
		public class ItemElement
		{
			public Sprite AppIcon;
			public string AppName;
			public string AppId;
		}
		
		public ItemElement[] AndroidApps;
		public ItemElement[] IosApps;
	}
}
