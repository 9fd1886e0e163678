// Stand-in for Unity's physics and camera (not the engine): sphere and box colliders with bounds
// from the transform, ray tests, overlap queries over active colliders, a rigidbody whose
// velocity moves it each fixed step, and a perspective camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public abstract class Collider : Component
	{
		public Vector3 center = Vector3.zero;

		public abstract Bounds bounds { get; }

		internal abstract float Distance(Vector3 point);

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (Distance(ray.origin) <= 0) return false;
			// March along the ray to the surface; precise enough for splash damage.
			float step = 0.01f;
			for (float t = 0; t <= maxDistance; t += step)
			{
				Vector3 p = ray.GetPoint(t);
				if (Distance(p) <= 0)
				{
					hitInfo.point = p;
					hitInfo.distance = t;
					hitInfo.normal = (p - bounds.center).normalized;
					return true;
				}
			}
			return false;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		float WorldRadius
		{
			get { Vector3 s = transform.localScale; return radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)); }
		}

		public override Bounds bounds
		{
			get { return new Bounds(transform.position + center, Vector3.one * (2 * WorldRadius)); }
		}

		internal override float Distance(Vector3 point) { return Vector3.Distance(point, bounds.center) - WorldRadius; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		/// <summary>
		/// The box ignores the transform's rotation in this stub, unlike Unity, whose collider
		/// bounds follow the rotated box.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.localScale;
				return new Bounds(transform.position + center, new Vector3(size.x * s.x, size.y * s.y, size.z * s.z));
			}
		}

		internal override float Distance(Vector3 point)
		{
			Bounds b = bounds;
			return b.Contains(point) ? 0 : Vector3.Distance(point, b.ClosestPoint(point));
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public float mass = 1;

		/// <summary>
		/// Velocity changes at once in this stub, while Unity applies added forces during the next
		/// physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Engine.Find(typeof(Collider)).Cast<Collider>()
				.Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(position) <= radius)
				.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius) { return OverlapSphere(position, radius).Length > 0; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>
		/// Tags are not checked in this stub, which takes the first enabled camera, where Unity
		/// needs the MainCamera tag.
		/// </summary>
		public static Camera main
		{
			get { return Engine.Find(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled); }
		}

		public static Camera current { get { return main; } }

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Pixels from the bottom left, z the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx = local.x / (local.z * TanHalf * Aspect), ny = local.y / (local.z * TanHalf);
			return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
			Vector3 local = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}
