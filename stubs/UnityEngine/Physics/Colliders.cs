// Stand-in for Unity's engine (UnityEngine): colliders (as world-space boxes), Rigidbody, hits and collisions.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0 }
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1 }
	[Flags] public enum RigidbodyConstraints { FreezeRotationX = 16, FreezeRotationZ = 64 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					var rb = t.GetComponent<Rigidbody> ();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal virtual Vector3 LocalHalfSize => Vector3.zero;

		// The world-space box this collider stands for: rotated, scaled extents folded onto the axes.
		internal void GetBox (out Vector3 c, out Vector3 half)
		{
			Vector3 s = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale (s, t.localScale);
			c = transform.TransformPoint (center);
			half = Physics.AxisBox (transform.rotation, Vector3.Scale (LocalHalfSize, s));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalHalfSize => size * 0.5f;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 LocalHalfSize => new Vector3 (radius, radius, radius);
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Vector3 LocalHalfSize {
			get { var h = new Vector3 (radius, radius, radius); h[direction] = Mathf.Max (height * 0.5f, radius); return h; }
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
		internal Vector3 force;

		public void AddForce (Vector3 f, ForceMode mode) => force += f;
	}

	// The data sits behind one private reference, so that (as with Unity's RaycastHit from its assembly)
	// the compiler treats a declared RaycastHit as assigned.
	public struct RaycastHit
	{
		sealed class Data { public Vector3 point, normal; public float distance; public Collider collider; }
		readonly Data d;

		internal RaycastHit (Vector3 point, Vector3 normal, float distance, Collider collider) { d = new Data { point = point, normal = normal, distance = distance, collider = collider }; }

		public Vector3 point => d.point;
		public Vector3 normal => d.normal;
		public float distance => d.distance;
		public Collider collider => d.collider;
	}

	public class Collision
	{
		public Collider collider;
	}
}
