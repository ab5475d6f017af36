// Stand-in for Unity's Transform and RectTransform: parent and children, local and world position, rotation, scale, UI rectangle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;

		internal Transform() { }

		// Used when a GameObject's Transform is replaced by a RectTransform.
		internal void MoveStateTo(Transform other)
		{
			other.parentT = parentT;
			other.children = children;
			other.localPos = localPos;
			other.localRot = localRot;
			other.localScl = localScl;
			foreach (Transform c in children) c.parentT = other;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = other;
			children = new List<Transform>();
			parentT = null;
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		/// <summary>
		/// Internal in this stub, so game code cannot read it, while Unity's Transform.root is
		/// public.
		/// </summary>
		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentT != null) t = t.parentT;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		// Path of direct children by name ("a/b"), inactive children included.
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, this)) return;
			for (Transform a = p; a != null; a = a.parentT) if (ReferenceEquals(a, this)) return;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool before = gameObject.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Frames.ActiveChanged(gameObject, before);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void SetAsFirstSibling() { SetSibling(0); }
		public void SetAsLastSibling() { if (parentT != null) SetSibling(parentT.children.Count - 1); }

		void SetSibling(int index)
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(index, this);
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		/// <summary>
		/// Internal in this stub; Unity's lossyScale is a public read-only property.
		/// </summary>
		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScl;
				for (Transform p = parentT; p != null; p = p.parentT) s = Vector3.Scale(s, p.localScl);
				return s;
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>
		/// TransformPoint and InverseTransformPoint are internal in this stub, while Unity makes
		/// both public.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 v = localRot * Vector3.Scale(localScl, point) + localPos;
			return parentT == null ? v : parentT.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = (parentT == null ? point : parentT.InverseTransformPoint(point)) - localPos;
			v = Quaternion.Inverse(localRot) * v;
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}

		public void Translate(Vector3 translation) { position = position + rotation * translation; }

		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// Unity exposes anchorMin, anchorMax and pivot as public properties; this stub keeps them
		/// as internal fields, so game code can change the rectangle only through sizeDelta,
		/// anchoredPosition and the offsets.
		/// </summary>
		internal Vector2 anchorMinV = new Vector2(0.5f, 0.5f);
		internal Vector2 anchorMaxV = new Vector2(0.5f, 0.5f);
		internal Vector2 pivotV = new Vector2(0.5f, 0.5f);
		internal Vector2 sizeDeltaV = new Vector2(100f, 100f);

		internal RectTransform() { }

		public Vector2 sizeDelta { get { return sizeDeltaV; } set { Vector2 a = anchoredPosition; sizeDeltaV = value; anchoredPosition = a; } }

		// Size of the parent's rectangle (a plain Transform parent or none counts as the screen).
		Rect ParentRect()
		{
			RectTransform p = parentT as RectTransform;
			if (p != null) return p.rect;
			return new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height);
		}

		// Point in the parent's space that anchoredPosition is measured from.
		Vector2 AnchorReference()
		{
			Rect pr = ParentRect();
			Vector2 a = anchorMinV + (anchorMaxV - anchorMinV) * pivotV;
			return pr.position + (pr.size * a);
		}

		public Vector2 anchoredPosition
		{
			get { Vector2 r = AnchorReference(); return new Vector2(localPos.x - r.x, localPos.y - r.y); }
			set { Vector2 r = AnchorReference(); localPos = new Vector3(value.x + r.x, value.y + r.y, localPos.z); }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = sizeDeltaV;
				if (anchorMinV != anchorMaxV) size += ParentRect().size * (anchorMaxV - anchorMinV);
				return new Rect(-pivotV.x * size.x, -pivotV.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - (sizeDeltaV * pivotV); }
			set
			{
				Vector2 offset = value - offsetMin;
				Vector2 a = anchoredPosition;
				sizeDeltaV -= offset;
				anchoredPosition = a + offset * (Vector2.one - pivotV);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + sizeDeltaV * (Vector2.one - pivotV); }
			set
			{
				Vector2 offset = value - offsetMax;
				Vector2 a = anchoredPosition;
				sizeDeltaV += offset;
				anchoredPosition = a + (offset * pivotV);
			}
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
