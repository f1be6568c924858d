// Stand-in for the Unity engine's modules (UnityEngine.SceneManagement, UnityEngine.UI,
// UnityEngine.EventSystems, UnityEngine.AI): scene loads through the host's builders, uGUI colours
// and pointer hits, and a navigation agent that walks straight. Not Unity.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	/// <summary>A load destroys every object but those kept with DontDestroyOnLoad, then builds the scene.</summary>
	public static class SceneManager
	{
		static string active = "", pending;

		public static Scene GetActiveScene() { return new Scene { name = active }; }

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadScene(string sceneName) { pending = sceneName; }

		public static void LoadScene(int sceneBuildIndex) { pending = Host.BuildScenes[sceneBuildIndex]; }

		/// <summary>Progress rises a quarter each frame up to 0.9; with activation allowed it reaches 1 and the scene loads.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Host.EveryFrame(() =>
			{
				op.progress = Math.Min(0.9f, op.progress + 0.25f);
				if (op.progress < 0.9f || !op.allowSceneActivation) return true;
				op.progress = 1f;
				pending = sceneName;
				return false;
			});
			return op;
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			string scene = pending;
			pending = null;
			Load(scene);
		}

		internal static void Load(string scene)
		{
			foreach (GameObject go in Engine.Scene().Where(g => g.transform.parent == null && !g.kept)) Engine.DestroyNow(go);
			active = scene;
			int before = Engine.objects.Count;
			Engine.building = true;
			try { if (Host.Scenes.TryGetValue(scene, out Action build)) build(); }
			finally { Engine.building = false; }
			foreach (GameObject go in Engine.objects.Skip(before).Where(g => g.transform.parent == null && !g.asset).ToList()) Engine.Activate(go);
		}

		internal static void Reset() { active = ""; pending = null; }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable() { current = this; }

		/// <summary>Whether the pointer is over an active uGUI graphic that takes raycasts.</summary>
		public bool IsPointerOverGameObject()
		{
			return Engine.Running().OfType<UI.Graphic>().Any(g => g.raycastTarget && g.screenRect.Contains(Input.mousePosition));
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		/// <summary>The stand-in's own: where the graphic is drawn, in screen pixels.</summary>
		public Rect screenRect;
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : UIBehaviour { }
}

namespace UnityEngine.AI
{
	/// <summary>Walks its transform straight toward the destination at its speed.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 destination;
		bool hasPath;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		internal override void Tick(float deltaTime)
		{
			if (!hasPath) return;
			transform.position = Vector3.MoveTowards(transform.position, destination, speed * deltaTime);
			hasPath = transform.position != destination;
		}
	}
}
