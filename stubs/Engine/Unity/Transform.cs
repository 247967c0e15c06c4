// Stand-in for the Unity runtime's Transform: the object hierarchy and local/world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World position = parent.position + parent.rotation * Scale(parent.lossyScale, localPosition).
	/// Rotation only turns positions; lossyScale is the product of the local scales.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Vector3 mLocalPosition;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;
		[NonSerialized] Transform mParent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		internal Transform() { }
		internal void Attach(GameObject go) { mGameObject = go; }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get
			{
				if (mParent == null) return mLocalPosition;
				// This differs from Unity's matrices whenever a rotated transform sits under a
				// non-uniformly scaled ancestor; there Unity's result shears the position.
				return mParent.position + mParent.rotation * Vector3.Scale(mParent.lossyScale, mLocalPosition);
			}
			set
			{
				if (mParent == null) { mLocalPosition = value; return; }
				Vector3 d = Quaternion.Inverse(mParent.rotation) * (value - mParent.position);
				mLocalPosition = Vector3.Scale(d, Inverse(mParent.lossyScale));
			}
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		static Vector3 Inverse(Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);
		}

		/// <summary>Setting it keeps the world placement, as SetParent(p, true).</summary>
		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// Out of range, this throws the list's ArgumentOutOfRangeException, unlike Unity, which
		/// throws its own exception.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.mParent) if (t == p) return true; return false; }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, mParent)) return;
			if (p != null && p.IsChildOf(this)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool before = gameObject.activeInHierarchy;
			if (mParent != null) mParent.children.Remove(this);
			else Runtime.roots.Remove(gameObject);
			mParent = p;
			if (p != null) p.children.Add(this);
			else if (gameObject.Live) Runtime.roots.Add(gameObject);
			if (worldPositionStays)
			{
				rotation = wr;
				mLocalScale = p == null ? ws : Vector3.Scale(ws, Inverse(p.lossyScale));
				position = wp;
			}
			bool after = gameObject.activeInHierarchy;
			if (before != after) Runtime.ActivationChanged(gameObject, after);
		}

		/// <summary>A direct child by name, or a path of names separated by '/'.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}


		internal void Detach()
		{
			if (mParent != null) mParent.children.Remove(this);
			else Runtime.roots.Remove(gameObject);
			mParent = null;
		}
		internal void AttachChildQuiet(Transform child) { child.mParent = this; children.Add(child); }
	}
}
