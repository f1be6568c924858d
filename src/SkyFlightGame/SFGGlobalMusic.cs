using UnityEngine;

namespace SkyFlightGame
{
    /// <summary>
    /// Because we want the music to be playing non-stop between levels
    /// There is this script to dynamically destroy music objects when required
    /// </summary>
	public class SFGGlobalMusic : MonoBehaviour
	{
		// Public member
		[Tooltip("The tag of the music source")]
        public string musicTag = "Music";
		
		// Private members
		internal float instanceTime = 0.0f;

		/// <summary>
		/// Awake runs before Start, so the object can be destroyed here before DontDestroyOnLoad
		/// keeps it.
		/// </summary>
		void Awake() {
			// Find all objects tagged as music
			GameObject[] musicObjects = GameObject.FindGameObjectsWithTag(musicTag);
			
			// Look for too many tagged items
			if(musicObjects.Length > 1) {
				// Now look at tagged name
				foreach(GameObject musicObject in musicObjects) {
					// Look at the music object for the SFGGlobalMusic script 
					if(musicObject.GetComponent<SFGGlobalMusic>() && musicObject.GetComponent<SFGGlobalMusic>().instanceTime <= 0.0f)
						Destroy(this.gameObject);
				}
			}
		}
		
		void Start () {
			// The object survives scene loads, so the next scene's copy sees more than one tagged
			// music object in its Awake.
			DontDestroyOnLoad(gameObject);
		}
	}
}
