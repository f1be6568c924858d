/*
 * Holds a list of reactions; Start initialises each one, and React fires each one, in array order.
 */
using UnityEngine;

public class ReactionCollection : MonoBehaviour
{
	public Reaction[] reactions = new Reaction[0];

	private void Start()
	{
		for (int i = 0; i < this.reactions.Length; i++)
		{
			// Init and React are hidden with new rather than overridden, so only this cast makes a
			// DelayedReaction build its wait and run delayed.
			DelayedReaction delayedReaction = this.reactions[i] as DelayedReaction;
			if (delayedReaction)
			{
				delayedReaction.Init();
			}
			else
			{
				this.reactions[i].Init();
			}
		}
	}

	public void React()
	{
		for (int i = 0; i < this.reactions.Length; i++)
		{
			DelayedReaction delayedReaction = this.reactions[i] as DelayedReaction;
			if (delayedReaction)
			{
				delayedReaction.React(this);
			}
			else
			{
				this.reactions[i].React(this);
			}
		}
	}
}
