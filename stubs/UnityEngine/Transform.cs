// Stands in for the Unity engine's Transform: the parent/child hierarchy with local and world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		Vector3 lp = Vector3.zero;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return parentT != null ? parentT.TransformPoint(lp) : lp; }
			set { lp = parentT != null ? parentT.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return parentT != null ? parentT.rotation * lr : lr; }
			set { lr = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 lossyScale { get { return parentT != null ? Vector3.Scale(parentT.lossyScale, ls) : ls; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
				return parentT != null ? parentT.localToWorldMatrix * m : m;
			}
		}

		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public Transform root { get { return parentT != null ? parentT.root : this; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Enumerates a copy of the child list taken when the enumeration starts, so children
		/// reparented during a foreach neither skip nor repeat here; Unity's own enumerator walks
		/// the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		void SetParent(Transform p)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			SetParentLocal(p);
			position = pos;
			rotation = rot;
			Vector3 ps = p != null ? p.lossyScale : Vector3.one;
			ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			gameObject.Activated();
		}

		internal void SetParentLocal(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return parentT != null ? parentT.TransformPoint(v) : v;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((parentT != null ? parentT.InverseTransformPoint(p) : p) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		public void Rotate(float x, float y, float z) { lr = lr * Quaternion.Euler(x, y, z); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
