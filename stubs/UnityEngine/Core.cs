// Stand-in for the Unity engine (UnityEngine): a plain object model with GameObjects, components,
// transforms and MonoBehaviour messages, run on frames that the Host class drives. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal bool destroyed, asset;
		int id = ++nextId;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public override string ToString() { return name; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }

		/// <summary>Assets, as loaded or imported, are not destroyed.</summary>
		public static void DestroyImmediate(Object obj)
		{
			if (obj is null) throw new NullReferenceException();
			if (obj.asset) throw new InvalidOperationException("Destroying assets is not permitted to avoid data loss.");
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// In this stub a non-root object marks its root as kept. Unity, by contrast, only
			// warns and keeps nothing when the target is not a root object.
			if (go) go.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original)
		{
			// A component passed to Instantiate here becomes a shallow copy with no GameObject of
			// its own. Unity would clone the whole GameObject and return the copied component.
			if (!(original is GameObject go))
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.id = ++nextId;
				copy.asset = false;
				return copy;
			}
			GameObject clone = Engine.Clone(go, null);
			clone.name = go.name + "(Clone)";
			if (!Engine.building) Engine.Activate(clone);
			return clone;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.Where(c => type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type t in types) AddComponent(t);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			List<Transform> shown = transform.Walk().Where(t => t.gameObject.activeInHierarchy).ToList();
			active = value;
			if (!was && activeInHierarchy) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(shown);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && !Engine.building) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }

		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		internal IEnumerable<object> GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return transform.Walk().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.Scene().Where(g => g.activeInHierarchy && g.name == path[0]))
			{
				if (name.StartsWith("/") || path.Length > 1)
				{
					if (go.transform.parent != null) continue;
					Transform found = go.transform.Find(string.Join("/", path.Skip(1)));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				else return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Scene().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public bool CompareTag(string value) { return gameObject.tag == value; }
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public void SetParent(Transform value, bool worldPositionStays = true)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (point - position), s = lossyScale;
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		internal IEnumerable<Transform> Walk() { return new[] { this }.Concat(children.ToList().SelectMany(c => c.Walk())); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (gameObject.activeInHierarchy && this is MonoBehaviour) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }

		internal bool awake, started;

		/// <summary>What the engine itself does for this component each frame.</summary>
		internal virtual void Tick(float deltaTime) { }
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int resumeFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.timeAsDouble + time });
		}

		public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.owner == this && i.method == methodName); }

		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }

		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = type.Name;
			return so;
		}
	}

	/// <summary>The stand-in's own machinery: scene objects, messages, invokes, coroutines, frames.</summary>
	static class Engine
	{
		internal class Pending
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Func<bool>> tickers = new List<Func<bool>>();
		internal static List<Action> later = new List<Action>();
		internal static bool building;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<GameObject> Scene() { return objects.Where(g => !g.destroyed && !g.asset).ToList(); }

		static IEnumerable<Component> Live(GameObject go) { return go.components.Where(c => !c.destroyed).ToList(); }

		internal static IEnumerable<Behaviour> Running()
		{
			return Scene().Where(g => g.activeInHierarchy).SelectMany(Live).OfType<Behaviour>().Where(b => b.enabled).ToList();
		}

		static MethodInfo Message(Type type, string name)
		{
			if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return messages[(type, name)] = found;
		}

		internal static void Send(Component c, string message)
		{
			MethodInfo m = Message(c.GetType(), message);
			if (m == null) return;
			try { m.Invoke(c, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		internal static void Wake(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!b.awake)
			{
				b.awake = true;
				if (b is MonoBehaviour) Send(b, "Awake");
			}
			if (b.enabled && b is MonoBehaviour && !c.destroyed && c.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (Transform t in go.transform.Walk().ToList())
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in Live(t.gameObject)) Wake(c);
		}

		/// <summary>Disables the components of the objects that were active in the hierarchy before the call.</summary>
		internal static void Deactivate(List<Transform> shown)
		{
			foreach (Transform t in shown)
			{
				foreach (Component c in Live(t.gameObject))
				{
					coroutines.RemoveAll(r => r.owner == c);
					if (c is MonoBehaviour m && m.enabled && m.awake) Send(m, "OnDisable");
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in Live(go).Reverse()) if (!(c is Transform)) DestroyNow(c);
				go.transform.parent = null;
				go.transform.destroyed = go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is quietly ignored in this stub, whereas Unity logs an
				// error for it.
				if (c is Transform) return;
				if (c is MonoBehaviour m && m.awake)
				{
					if (m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnDisable");
					Send(m, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				invokes.RemoveAll(i => i.owner == c);
				coroutines.RemoveAll(r => r.owner == c);
			}
			else obj.destroyed = true;
		}

		internal static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject go = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			foreach (Component c in Live(original).Where(c => !(c is Transform)))
			{
				// Components are copied field by field, so references that point into the original
				// hierarchy keep pointing at the originals. Unity would remap such references to
				// the matching objects in the clone.
				Component copy = (Component)Object.Instantiate((Object)c);
				copy.gameObject = go;
				if (copy is Behaviour b) b.awake = b.started = false;
				go.components.Add(copy);
			}
			foreach (Transform child in original.transform.children.ToList()) Clone(child.gameObject, go.transform);
			return go;
		}

		/// <summary>Runs a coroutine up to its next yield, which waits a frame or some seconds; a finished one is dropped.</summary>
		internal static void Step(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				coroutines.Remove(c);
				return;
			}
			// Every yield other than WaitForSeconds waits exactly one frame in this stub. That
			// includes null, a nested coroutine and WaitForEndOfFrame. Unity instead waits for the
			// nested coroutine to finish, or for the end of the current frame.
			c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.timeAsDouble + w.seconds : 0;
			c.resumeFrame = Time.frameCount + 1;
		}

		internal static void Frame(float unscaledDelta)
		{
			Time.Advance(unscaledDelta);
			Input.BeginFrame();
			List<Action> due = later;
			later = new List<Action>();
			foreach (Action a in due) a();
			foreach (Func<bool> tick in tickers.ToList())
				if (!tick()) tickers.Remove(tick);
			foreach (Behaviour b in Running()) if (!(b is MonoBehaviour)) b.Tick(Time.deltaTime);
			foreach (Behaviour b in Running())
			{
				if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
				b.started = true;
				Send(b, "Start");
			}
			if (Input.GetMouseButtonDown(0) && Camera.main)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, Physics.DefaultRaycastLayers))
					foreach (MonoBehaviour m in hit.collider.GetComponents<MonoBehaviour>()) if (m.enabled) Send(m, "OnMouseDown");
			}
			Pass("Update");
			foreach (Pending p in invokes.OrderBy(i => i.due).ToList())
			{
				if (p.due > Time.timeAsDouble || !invokes.Contains(p)) continue;
				invokes.Remove(p);
				if (p.owner) Send(p.owner, p.method);
			}
			foreach (Coroutine c in coroutines.ToList())
				if (coroutines.Contains(c) && c.resumeFrame <= Time.frameCount && c.resumeAt <= Time.timeAsDouble) Step(c);
			Pass("LateUpdate");
			EndOfFrame();
		}

		static void Pass(string message)
		{
			foreach (Behaviour b in Running())
				if (b is MonoBehaviour && b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, message);
		}

		internal static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				List<Object> queue = destroyQueue;
				destroyQueue = new List<Object>();
				foreach (Object o in queue) DestroyNow(o);
			}
			SceneManagement.SceneManager.LoadPending();
			while (destroyQueue.Count > 0)
			{
				List<Object> queue = destroyQueue;
				destroyQueue = new List<Object>();
				foreach (Object o in queue) DestroyNow(o);
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects = new List<GameObject>();
			destroyQueue.Clear();
			invokes.Clear();
			coroutines.Clear();
			tickers.Clear();
			later.Clear();
			building = false;
		}
	}
}
