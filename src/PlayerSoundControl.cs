/*
 * Plays head-touch sounds through PlayerAniController.PlayAudio, taking the controller from the
 * same object when none is assigned; ClickHeadDelay calls HeadStarSound.
 */
using UnityEngine;

public class PlayerSoundControl : MonoBehaviour 
{
	public PlayerAniController PlayerControl;
	
	[Header("HeadSound__________")]
	public AudioClip ClickHeadAudio;
	public AudioClip HeadAudio1;
	public AudioClip HeadStarAudio;
	// Use this for initialization
	void Start () 
	{
		if(PlayerControl == null)
		{
			PlayerControl = this.GetComponent<PlayerAniController>();
		}
	}
	
	public void ClickHeadSound()
	{
		PlayerControl.repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
		// Played as a one-shot so it layers over the current clip.
		PlayerControl.PlayAudio(ClickHeadAudio, true, true);
	}

	public void HeadSound(int type = 0)
	{
		if(PlayerControl.CurrentPlayerType == PlayerAniController.PlayerType.Cat) 
		{
			PlayerControl.repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
			// Cat also returns repeatSet to PlayAction; for every character the clip is skipped
			// while it is already playing.
			PlayerControl.PlayAudio(HeadAudio1, false);
		}
		else
		{
			PlayerControl.PlayAudio(HeadAudio1, false);
		}
	}

	public void HeadStarSound()
	{
		PlayerControl.PlayAudio(HeadStarAudio, false);
	}
}
