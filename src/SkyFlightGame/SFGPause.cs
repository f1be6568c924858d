using UnityEngine;

namespace SkyFlightGame
{
	/// <summary>
	/// Pause all scripts that are currently running because we are showing dialogs
	/// </summary>
	public class SFGPause : MonoBehaviour
	{
		// Public member
		[Tooltip("Should we pause on start?")]
		public bool pauseOnStart = true;
		
		// Private members
		internal float prevTimeScale = 1.0f;
		
		void Start() {
			// With pauseOnStart, time stays stopped until Resume is called.
			if(pauseOnStart) {
				Pause();
			}
		}
		
		public void Pause() {
			//Because we don't save the timeScale when we come from the coin screen (timeScale = 0) if we just had restarted the level
			if(Time.timeScale != 0.0f) {
				prevTimeScale = Time.timeScale;
			}
			
			// We will stop the gameplay by setting the timeScale to 0
			Time.timeScale = 0.0f;
		}
		
		public void Resume() {
			// Return the timeScale to its pre-paused state
			Time.timeScale = prevTimeScale;
		}
	}
}
