using UnityEngine;

namespace SkyFlightGame
{
	/// <summary>
	/// Intro Eagle
	/// </summary>
	public class SFGEagleIntro : MonoBehaviour
	{
		// Public members
  		[Tooltip("The camera object that follows the player")]
		public Transform cameraObject;
		[Tooltip("The forward movement speed of the player")]
		public float moveSpeed = 10.0f;
		[Tooltip("The distance at which the eagle resets its position")]
		public float resetDistance = 500.0f;

		void Update() {
			// Always move objekt forward
			transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime, Space.World);
	
			// When the eagle is too far away, move him back
			if(transform.position.z > resetDistance) {
				// Steps back a full resetDistance. With 500, z = 501 becomes 1.
				transform.Translate(Vector3.forward * -resetDistance, Space.World);
			}
	
			// Once in a while, eagle will flap wings
			if(Random.value > 0.997f) {
				// Each frame has a 0.3% chance, so at 60 fps a flap comes about every 5.5 seconds.
				GetComponent<Animator>().Play("Flap");
			}
		}

		/// <summary>
		/// LateUpdate runs after every Update, so the camera uses this frame's final eagle
		/// position.
		/// </summary>
		void LateUpdate() {
			// Make the camera follow the eagle
			cameraObject.position = transform.position;
		}
	}
}
