using UnityEngine;

/// <summary>
/// Find-or-create singleton of the game's managers; the lookup is Analytics.MonoSingleton's.
/// </summary>
public class Singleton<T> : Analytics.MonoSingleton<T> where T : MonoBehaviour
{
}
