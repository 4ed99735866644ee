// Stand-in for Unity's camera and physics queries (UnityEngine): an orthographic camera of one
// world unit a pixel, and rays along +z that hit the boxes around objects.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault();
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>
		/// Screen point (0,0 bottom left) to the world point under it, looking along +z.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Ray(new Vector3(eye.x + position.x - Screen.width / 2, eye.y + position.y - Screen.height / 2, eye.z), new Vector3(0, 0, 1));
		}

		/// <summary>
		/// Whether a world point lies in the camera's view.
		/// </summary>
		public bool Sees(Vector3 point)
		{
			Vector3 eye = transform.position;
			return System.Math.Abs(point.x - eye.x) <= Screen.width / 2 && System.Math.Abs(point.y - eye.y) <= Screen.height / 2;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Collider collider;
		public float distance;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// A box of the given size around its object's position.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		public bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 p = transform.position;
			if (!enabled || !gameObject.activeInHierarchy || System.Math.Abs(ray.origin.x - p.x) > size.x / 2 || System.Math.Abs(ray.origin.y - p.y) > size.y / 2 || p.z + size.z / 2 < ray.origin.z)
				return false;
			hit.transform = transform;
			hit.collider = this;
			hit.distance = System.Math.Max(0, p.z - size.z / 2 - ray.origin.z);
			return true;
		}
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Player.Objects().SelectMany(go => go.components.OfType<BoxCollider>()).Select(c =>
			{
				RaycastHit hit;
				bool got = c.Raycast(ray, out hit);
				return new { got, hit };
			}).Where(h => h.got).Select(h => h.hit).OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			RaycastHit[] hits = RaycastAll(ray);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
	}
}
