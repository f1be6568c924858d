// Stand-in for the cross-promotion plug-in (Velnotia.CrossPromo): the promotion loads only when a
// test says so. Not the plug-in.
using UnityEngine;

namespace Velnotia.CrossPromo
{
	public class CrossPromoController : MonoBehaviour
	{
		public static CrossPromoController Instance { get; private set; }

		/// <summary>The stand-in's own: whether the promotion has loaded, and how often its window was shown.</summary>
		public bool loaded;
		public int windowsShown;

		void Awake() { Instance = this; }

		public bool CrossPromoLoaded() { return loaded; }

		public void ShowPromoWindow() { windowsShown++; }
	}
}
