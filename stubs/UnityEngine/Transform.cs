// Stand-in for UnityEngine.Transform: parent and children, local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return (object)parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = (object)parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentValue == null ? localRotationValue : Multiply(parentValue.rotation, localRotationValue); }
			set { localRotation = (object)parentValue == null ? value : Multiply(Inverse(parentValue.rotation), Normalize(value)); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)parentValue == null ? localScaleValue : Scale(parentValue.lossyScale, localScaleValue, false); }
		}

		public Vector3 right
		{
			get { return TransformDirection(new Vector3(1f, 0f, 0f)); }
		}

		public Vector3 up
		{
			get { return TransformDirection(new Vector3(0f, 1f, 0f)); }
		}

		public Vector3 forward
		{
			get { return TransformDirection(new Vector3(0f, 0f, 1f)); }
		}

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.parentValue != null)
				{
					t = t.parentValue;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if ((object)t == null)
				{
					return null;
				}
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == parentValue)
			{
				return;
			}
			for (Transform t = p; (object)t != null; t = t.parentValue)
			{
				if (t == this)
				{
					Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child.");
					return;
				}
			}
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			bool was = go.activeInHierarchy;
			if ((object)parentValue != null)
			{
				parentValue.children.Remove(this);
			}
			parentValue = p;
			if ((object)p != null)
			{
				p.children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				localScaleValue = (object)p == null ? worldScale : Scale(worldScale, p.lossyScale, true);
			}
			if (was != go.activeInHierarchy)
			{
				PlayerLoop.HierarchyActivated(go, !was);
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = Rotate(localRotationValue, Scale(localScaleValue, point, false)) + localPositionValue;
			return (object)parentValue == null ? p : parentValue.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = (object)parentValue == null ? point : parentValue.InverseTransformPoint(point);
			return Scale(Rotate(Inverse(localRotationValue), p - localPositionValue), localScaleValue, true);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return Rotate(rotation, direction);
		}

		public void Translate(Vector3 translation)
		{
			position = position + TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = Multiply(localRotationValue, Quaternion.Euler(eulers));
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		private static Vector3 Scale(Vector3 a, Vector3 b, bool divide)
		{
			return divide
				? new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z)
				: new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		private static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m < 1e-6f ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		private static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		private static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		private static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
			float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
			float wx = q.w * x, wy = q.w * y, wz = q.w * z;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
	}
}
