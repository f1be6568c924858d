/*
 * Base for reactions: Init runs the SpecificInit hook, and React runs ImmediateReaction at once.
 */
using UnityEngine;

public abstract class Reaction : ScriptableObject
{
	public void Init()
	{
		SpecificInit();
	}

	protected virtual void SpecificInit()
	{
	}

	public void React(MonoBehaviour monoBehaviour)
	{
		ImmediateReaction();
	}

	protected abstract void ImmediateReaction();
}
