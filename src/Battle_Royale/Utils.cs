/*
 * Static helpers for rounding, sorting raycast hits, UI drag positions, random angles, circle
 * points, horizontal distances, and finding networked views and hit targets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public static class Utils {
        /// <summary>
        /// Rounds to three decimals: 1.23456 becomes 1.235.
        /// </summary>
        public static float Drop3(float val) { return Mathf.Round(val * 1000) / 1000; }

        private class DistanceHitComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                var hit = (RaycastHit)x;
                return hit.distance.CompareTo(((RaycastHit)y).distance);
            }
        }

        static readonly DistanceHitComparer distanceHitComparer = new DistanceHitComparer();
        /// <summary>
        /// Sorts only the first length entries by distance, nearest first; later entries are left
        /// untouched.
        /// </summary>
        public static void SortHitsByDistance(RaycastHit[] hits, int length) { Array.Sort(hits, 0, length, distanceHitComparer); }

		public static Vector3 GetDragWorldPos(RectTransform transform,UnityEngine.EventSystems.PointerEventData eventData)
		{
			Vector3 result;
			RectTransformUtility.ScreenPointToWorldPointInRectangle (transform, eventData.position, eventData.pressEventCamera, out result);
			return result;
		}

		public static float RandomAngle()
		{
			return UnityEngine.Random.Range (0, 360);
		}

		/// <summary>
		/// The angle is in degrees from +y toward +x, since sine gives x: angle 90 and radius 2
		/// around the origin give (2, 0).
		/// </summary>
		public static Vector2 CirclePoint(Vector2 center,float radius,float angle)
		{
			return new Vector2(center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad), center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad));
		}

		/// <summary>
		/// Compares squared distance in the XZ plane, ignoring height, so no square root is needed.
		/// </summary>
		public static bool PlaneDistCloser(Vector3 a, Vector3 b, float dist) {
			var xDiff = b.x - a.x;
			var zDiff = a.z - b.z;
			return xDiff * xDiff + zDiff * zDiff < dist * dist;
		}

		public static float PlaneDistSquared(Vector3 a, Vector3 b) {
			var xDiff = b.x - a.x;
			var zDiff = a.z - b.z;
			return xDiff * xDiff + zDiff * zDiff;
		}

		// Character.ViewId adds botFakeViewIdOffset for bots; their PhotonView has the id without it.
		public static PhotonView FindView(int viewId) { int offset = Boot.Data.Game.botSystem.botFakeViewIdOffset; return PhotonView.Find(viewId >= offset ? viewId - offset : viewId); }

		//find for collider owner 
		public static ITarget FindTarget(int ignoreViewId, Collider collider)
		{
			ITarget t = collider.GetComponent<ITarget> ();
			// If the collider has no ITarget, its grandparent is checked, so a target may own
			// colliders two levels below it.
			if (t == null && collider.transform.parent != null && collider.transform.parent.parent != null) {
				t = collider.transform.parent.parent.GetComponent<ITarget>();
			}
			// A target whose ViewId equals ignoreViewId is dropped, returning null.
			if (t != null && ignoreViewId == t.ViewId) {
				t = null;
			}
			return t;
		}
	}
}
