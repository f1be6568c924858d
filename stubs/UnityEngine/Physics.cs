// Stand-in for the Unity engine's cameras and physics queries (UnityEngine): an orthographic camera
// projection and rays against box colliders. No simulation runs. Not Unity.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>An orthographic projection: orthographicSize world units span half the screen's height.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		public static Camera main
		{
			get { return Engine.Running().OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float u = UnitsPerPixel;
			return transform.position + transform.right * ((position.x - Screen.width / 2f) * u)
				+ transform.up * ((position.y - Screen.height / 2f) * u) + transform.forward * position.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			float u = UnitsPerPixel;
			return new Vector3(Vector3.Dot(d, transform.right) / u + Screen.width / 2f,
				Vector3.Dot(d, transform.up) / u + Screen.height / 2f, Vector3.Dot(d, transform.forward));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	/// <summary>
	/// Only the collider is filled in this stub, while Unity's hit also carries the point, normal
	/// and distance.
	/// </summary>
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		/// <summary>The nearest enabled collider that the ray meets within the distance, on a layer in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			float best = float.PositiveInfinity;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>())
			{
				if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0) continue;
				float d = c.Intersect(ray);
				if (d >= 0 && d <= maxDistance && d < best)
				{
					best = d;
					hitInfo = new RaycastHit { collider = c };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
				return null;
			}
		}

		/// <summary>How far along the ray it is met, or -1.</summary>
		internal virtual float Intersect(Ray ray) { return -1; }
	}

	/// <summary>An axis-aligned box in world space; the transform's rotation is not applied.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override float Intersect(Ray ray)
		{
			Vector3 c = transform.TransformPoint(center), s = Vector3.Scale(transform.lossyScale, size);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - Math.Abs(s.x) / 2, c.y - Math.Abs(s.y) / 2, c.z - Math.Abs(s.z) / 2 };
			float[] hi = { c.x + Math.Abs(s.x) / 2, c.y + Math.Abs(s.y) / 2, c.z + Math.Abs(s.z) / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// A ray that starts inside the box hits it at distance 0 here, whereas Unity's
			// Physics.Raycast does not detect colliders that contain the ray's origin.
			return near > far || far < 0 ? -1 : Math.Max(near, 0);
		}
	}

	public class Rigidbody : Component { }

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
	}

	public class ConfigurableJoint : Joint { }
}
