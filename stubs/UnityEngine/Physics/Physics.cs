// Stand-in for Unity's engine (UnityEngine): physics queries and the fixed-step simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int AllLayers = -1;
		static readonly Vector3 gravity = new Vector3 (0, -9.81f, 0);
		const float rolling = 0.1f;	// friction of a body on static ground (as of tyres): a bumped car comes to rest, and a walking character cannot push it
		static readonly List<RaycastHit> found = new List<RaycastHit> ();
		static readonly RaycastHit[] one = new RaycastHit[1];

		// Half sizes of the axis-aligned box around a box of half sizes h rotated by r.
		internal static Vector3 AxisBox (Quaternion r, Vector3 h)
		{
			Vector3 a = r * new Vector3 (h.x, 0, 0), b = r * new Vector3 (0, h.y, 0), c = r * new Vector3 (0, 0, h.z);
			return new Vector3 (Math.Abs (a.x) + Math.Abs (b.x) + Math.Abs (c.x), Math.Abs (a.y) + Math.Abs (b.y) + Math.Abs (c.y), Math.Abs (a.z) + Math.Abs (b.z) + Math.Abs (c.z));
		}

		static bool Usable (Collider c, int mask, QueryTriggerInteraction q)
			=> c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);

		// Slab test; a ray that starts inside the box does not hit it, as in Unity.
		static bool CastBox (Vector3 o, Vector3 d, Vector3 c, Vector3 h, float max, out float t, out Vector3 n)
		{
			float tmin = 0, tmax = max, sign = 0;
			int axis = -1;
			t = 0; n = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				float lo = c[i] - h[i], hi = c[i] + h[i];
				if (Math.Abs (d[i]) < 1e-8f) {
					if (o[i] < lo || o[i] > hi) return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i], s = -1;
				if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false;
			t = tmin; n[axis] = sign;
			return true;
		}

		static int Cast (Vector3 o, Vector3 d, float radius, RaycastHit[] results, float max, int mask, QueryTriggerInteraction q)
		{
			d = d.normalized;
			found.Clear ();
			if (d == Vector3.zero) return 0;
			var r = new Vector3 (radius, radius, radius);
			foreach (var c in Object.FindObjectsOfType<Collider> ()) {
				if (!Usable (c, mask, q)) continue;
				c.GetBox (out Vector3 cc, out Vector3 h);
				if (CastBox (o, d, cc, h + r, max, out float t, out Vector3 n))
					found.Add (new RaycastHit (o + d * t - n * radius, n, t, c));
			}
			// Hits come out nearest first, and when results is too short the nearest are kept;
			// Unity's NonAlloc queries return hits in no set order.
			found.Sort ((a, b) => a.distance.CompareTo (b.distance));
			int k = Math.Min (found.Count, results.Length);
			found.CopyTo (0, results, 0, k);
			return k;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			bool hit = Cast (origin, direction, 0, one, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal) > 0;
			hitInfo = one[0];
			return hit;
		}

		public static int RaycastNonAlloc (Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
			=> Cast (origin, direction, 0, results, maxDistance, layerMask, queryTriggerInteraction);

		public static int RaycastNonAlloc (Ray ray, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
			=> Cast (ray.origin, ray.direction, 0, results, maxDistance, layerMask, queryTriggerInteraction);

		public static bool SphereCast (Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			bool hit = Cast (origin, direction, radius, one, maxDistance, layerMask, queryTriggerInteraction) > 0;
			hitInfo = one[0];
			return hit;
		}

		public static int SphereCastNonAlloc (Ray ray, float radius, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
			=> Cast (ray.origin, ray.direction, radius, results, maxDistance, layerMask, queryTriggerInteraction);

		static int Overlap (Vector3 c, Vector3 h, float radius, Collider[] results, int mask, QueryTriggerInteraction q)
		{
			int k = 0;
			foreach (var col in Object.FindObjectsOfType<Collider> ()) {
				if (k == results.Length) break;
				if (!Usable (col, mask, q)) continue;
				col.GetBox (out Vector3 cc, out Vector3 hh);
				if (radius > 0) {
					float d2 = 0;
					for (int i = 0; i < 3; i++) {
						float e = Math.Max (Math.Abs (c[i] - cc[i]) - hh[i], 0);
						d2 += e * e;
					}
					if (d2 > radius * radius) continue;
				}
				else if (Penetration (c, h, cc, hh, out _, out _) < 0) continue;
				results[k++] = col;
			}
			return k;
		}

		public static int OverlapBoxNonAlloc (Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask, QueryTriggerInteraction queryTriggerInteraction)
			=> Overlap (center, AxisBox (orientation, halfExtents), 0, results, mask, queryTriggerInteraction);

		public static int OverlapSphereNonAlloc (Vector3 position, float radius, Collider[] results, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
			=> Overlap (position, Vector3.zero, radius, results, layerMask, queryTriggerInteraction);

		// Smallest overlap of two boxes (negative: apart), its axis, and the side of a against b.
		static float Penetration (Vector3 ca, Vector3 ha, Vector3 cb, Vector3 hb, out int axis, out float side)
		{
			float best = float.MaxValue;
			axis = 0; side = 1;
			for (int i = 0; i < 3; i++) {
				float d = ca[i] - cb[i], p = ha[i] + hb[i] - Math.Abs (d);
				if (p < best) { best = p; axis = i; side = d < 0 ? -1 : 1; }
			}
			return best;
		}

		sealed class Body { public Collider c; public Rigidbody rb; public Vector3 center, half; }
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)> (), triggers = new HashSet<(Collider, Collider)> ();

		// To the collider's object and, when it is another one, to its rigidbody's object.
		static void Send (Collider c, Rigidbody rb, string msg, object arg)
		{
			c.gameObject.SendMessage (msg, arg, SendMessageOptions.DontRequireReceiver);
			if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage (msg, arg, SendMessageOptions.DontRequireReceiver);
		}

		static bool Has (HashSet<(Collider, Collider)> set, Collider a, Collider b) => set.Contains ((a, b)) || set.Contains ((b, a));

		static bool Dynamic (Rigidbody rb) => rb != null && !rb.isKinematic;

		// Moves x out by delta; along n it keeps no less than the speed v0 (0: it stops against the other).
		static void Push (Body x, Vector3 delta, Vector3 n, float v0 = 0)
		{
			x.rb.transform.position += delta;
			x.center += delta;
			float v = Vector3.Dot (x.rb.velocity, n) - v0;
			if (v < 0) x.rb.velocity -= n * v;
		}

		// One fixed step: integrate the bodies, push them out of solid colliders, report contacts and triggers.
		internal static void Step (float dt)
		{
			foreach (var rb in Object.FindObjectsOfType<Rigidbody> ()) {
				if (!rb.isKinematic) {
					Vector3 v = rb.velocity + rb.force / rb.mass * dt;
					if (rb.useGravity) v += gravity * dt;
					rb.velocity = v * Mathf.Clamp01 (1f - rb.drag * dt);
					rb.transform.position += rb.velocity * dt;
				}
				rb.force = Vector3.zero;
			}
			var bodies = new List<Body> ();
			foreach (var c in Object.FindObjectsOfType<Collider> ()) {
				if (!c.enabled) continue;
				var b = new Body { c = c, rb = c.attachedRigidbody };
				c.GetBox (out b.center, out b.half);
				bodies.Add (b);
			}
			bodies.Sort ((a, b) => (a.rb == null).CompareTo (b.rb == null));
			var nowContacts = new HashSet<(Collider, Collider)> ();
			var nowTriggers = new HashSet<(Collider, Collider)> ();
			var grounded = new HashSet<Rigidbody> ();
			for (int i = 0; i < bodies.Count && bodies[i].rb != null; i++)
				for (int j = i + 1; j < bodies.Count; j++) {
					Body a = bodies[i], b = bodies[j];
					if (a.rb == b.rb) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger, da = Dynamic (a.rb), db = Dynamic (b.rb);
					if (!trigger && !da && !db) continue;
					float p = Penetration (a.center, a.half, b.center, b.half, out int axis, out float side);
					if (trigger ? p <= 0 : p < -0.01f) continue;
					var pair = (a.c, b.c);
					if (trigger) {
						nowTriggers.Add (pair);
						if (!Has (triggers, a.c, b.c)) { Send (a.c, a.rb, "OnTriggerEnter", b.c); Send (b.c, b.rb, "OnTriggerEnter", a.c); }
						continue;
					}
					nowContacts.Add (pair);
					Vector3 n = Vector3.zero;
					n[axis] = side;
					if (da && b.rb == null && axis == 1 && side > 0) grounded.Add (a.rb);
					// Contacts are resolved by moving the overlapping boxes apart along one axis
					// and cancelling their closing speed; the physic materials that Unity uses for
					// bounce and friction play no part here.
					if (p > 0) {
						float share = da && db ? b.rb.mass / (a.rb.mass + b.rb.mass) : 1f;	// two bodies part by their masses
						float common = da && db ? Vector3.Dot (a.rb.velocity, n) * (1f - share) + Vector3.Dot (b.rb.velocity, n) * share : 0f;	// and go on together along n at their momentum's speed
						if (da) Push (a, n * (p * share), n, common);
						if (db) Push (b, -n * (p * (da ? 1f - share : 1f)), -n, -common);
					}
					// Only the enter message is sent here; Unity also sends OnCollisionStay on
					// each step of a contact and OnCollisionExit when it ends, and OnTriggerStay
					// for triggers.
					if (!Has (contacts, a.c, b.c)) {
						Send (a.c, a.rb, "OnCollisionEnter", new Collision { collider = b.c });
						Send (b.c, b.rb, "OnCollisionEnter", new Collision { collider = a.c });
					}
				}
			foreach (var rb in grounded) {
				Vector3 v = rb.velocity, h = new Vector3 (v.x, 0, v.z);
				if (h.magnitude > 0) rb.velocity = v - h * Mathf.Min (1f, rolling * -gravity.y * dt / h.magnitude);
			}
			var live = new HashSet<Collider> ();
			foreach (var b in bodies) live.Add (b.c);
			foreach (var pair in triggers)
				if (!Has (nowTriggers, pair.Item1, pair.Item2) && live.Contains (pair.Item1) && live.Contains (pair.Item2)) {
					Send (pair.Item1, pair.Item1.attachedRigidbody, "OnTriggerExit", pair.Item2);
					Send (pair.Item2, pair.Item2.attachedRigidbody, "OnTriggerExit", pair.Item1);
				}
			triggers = nowTriggers;
			contacts = nowContacts;
		}
	}
}
