// Stand-in for Unity's engine (UnityEngine): transforms (hierarchy, local/world pose) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform> ();

		internal Transform () { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal virtual void CopyPose (Transform t)
		{
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}

		// Takes t's place in the hierarchy (a RectTransform replacing a Transform).
		internal void Replace (Transform t)
		{
			CopyPose (t);
			m_Parent = t.m_Parent;
			children.AddRange (t.children);
			foreach (var c in children) c.m_Parent = this;
			if (m_Parent != null) m_Parent.children [m_Parent.children.IndexOf (t)] = this;
		}

		public Transform parent { get { return m_Parent; } set { SetParent (value); } }

		public Transform root => m_Parent == null ? this : m_Parent.root;

		public int childCount => children.Count;

		public Transform GetChild (int index) => children [index];

		// "a/b/c": children by name, inactive ones too.
		public Transform Find (string n)
		{
			var t = this;
			foreach (var part in n.Split ('/')) {
				t = t.children.Find (c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position {
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint (localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse (m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint (Vector3 p)
		{
			var v = localRotation * Vector3.Scale (localScale, p) + localPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint (v);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			var v = Quaternion.Inverse (localRotation) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint (p)) - localPosition);
			return new Vector3 (v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void Translate (float x, float y, float z) => position += rotation * new Vector3 (x, y, z);

		public void Rotate (float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler (xAngle, yAngle, zAngle);

		public void SetPositionAndRotation (Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		public void SetParent (Transform p) => SetParent (p, true);

		public void SetParent (Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals (p, m_Parent)) return;
			var g = gameObject;
			bool was = g.activeInHierarchy;
			var wp = position;
			var wr = rotation;
			var sc = root.gameObject.scene;
			if (m_Parent != null) m_Parent.children.Remove (this);
			else EngineLoop.roots.Remove (g);
			m_Parent = p;
			if (p != null) p.children.Add (this);
			else {
				g.scene = sc;
				EngineLoop.AddRoot (g);
			}
			// Only world position and rotation are restored, and localScale stays as it was;
			// Unity's SetParent also adjusts localScale to keep the world scale.
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
			}
			Life.Changed (g, was);
		}
	}

	// Anchors are taken at the parent's centre and the pivot at the middle: anchoredPosition is the local x, y.
	public sealed class RectTransform : Transform
	{
		[SerializeField] internal Vector2 m_SizeDelta;

		internal override void CopyPose (Transform t)
		{
			base.CopyPose (t);
			if (t is RectTransform r) m_SizeDelta = r.m_SizeDelta;
		}

		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		public Rect rect => new Rect (-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);

		public Vector2 offsetMax {
			get { return anchoredPosition + m_SizeDelta / 2; }
			set {
				var min = anchoredPosition - m_SizeDelta / 2;
				m_SizeDelta = value - min;
				anchoredPosition = min + m_SizeDelta / 2;
			}
		}
	}
}
