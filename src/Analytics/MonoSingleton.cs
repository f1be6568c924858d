using System;
using UnityEngine;

namespace Analytics
{
	/// <summary>
	/// Lazily resolved singleton: an existing scene instance is used first, otherwise a new
	/// GameObject that survives scene loads is created.
	/// </summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_Instance;

		private static bool s_IsDestroyed;

		public static T Instance
		{
			get
			{
				// Once any instance of T has been destroyed this stays true, so Instance returns
				// null for the rest of the run rather than recreating the object.
				if (MonoSingleton<T>.s_IsDestroyed)
				{
					return (T)((object)null);
				}
				if (MonoSingleton<T>.s_Instance == null)
				{
					MonoSingleton<T>.s_Instance = (UnityEngine.Object.FindObjectOfType(typeof(T)) as T);
					if (MonoSingleton<T>.s_Instance == null)
					{
						GameObject gameObject = new GameObject(typeof(T).Name);
						UnityEngine.Object.DontDestroyOnLoad(gameObject);
						MonoSingleton<T>.s_Instance = (gameObject.AddComponent(typeof(T)) as T);
					}
				}
				return MonoSingleton<T>.s_Instance;
			}
		}

		protected virtual void OnDestroy()
		{
			if (MonoSingleton<T>.s_Instance)
			{
				UnityEngine.Object.Destroy(MonoSingleton<T>.s_Instance);
			}
			MonoSingleton<T>.s_Instance = ((T)((object)null));
			// Set even when a duplicate is destroyed, which also blocks later lookups.
			MonoSingleton<T>.s_IsDestroyed = true;
		}
	}
}
