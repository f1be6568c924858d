/*
 * Interact runs every reaction in defaultReactionCollection, which must be assigned.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
	public Transform interactionLocation;

	public ReactionCollection defaultReactionCollection;

	public void Interact()
	{
		this.defaultReactionCollection.React();
	}
}
