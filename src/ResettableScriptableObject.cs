using UnityEngine;

/// <summary>
/// Base for assets that need to return to a starting state.
/// </summary>
public abstract class ResettableScriptableObject : ScriptableObject
{
	public abstract void Reset();
}
