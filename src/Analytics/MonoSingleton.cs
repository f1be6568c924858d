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
				// Once the instance of T has been destroyed this stays true, so Instance returns
				// null for the rest of the run rather than recreating the object.
				if (MonoSingleton<T>.s_IsDestroyed)
				{
					return null;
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
			// A duplicate leaves the live instance and its lookup as they are.
			if (MonoSingleton<T>.s_Instance && MonoSingleton<T>.s_Instance != this)
			{
				return;
			}
			if (MonoSingleton<T>.s_Instance)
			{
				UnityEngine.Object.Destroy(MonoSingleton<T>.s_Instance);
			}
			MonoSingleton<T>.s_Instance = null;
			MonoSingleton<T>.s_IsDestroyed = true;
		}
	}
}
