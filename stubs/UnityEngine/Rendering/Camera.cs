// Stand-in for Unity's UnityEngine.Camera: holds its settings and projects points for real (perspective or
// orthographic, from its transform, over the whole screen or its target texture). Nothing is rendered.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;

		// The first enabled camera tagged "MainCamera" on an active object; failing that, the first enabled one.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Frames.Objects())
					foreach (Component comp in go.components)
					{
						Camera c = comp as Camera;
						if (ReferenceEquals(c, null) || !c.isActiveAndEnabled) continue;
						if (go.tag == "MainCamera") return c;
						if (first == null) first = c;
					}
				return first;
			}
		}

		public int pixelWidth { get { return Math.Max(1, Screen.width); } }
		public int pixelHeight { get { return Math.Max(1, Screen.height); } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		Vector3 Position { get { return transform == null ? Vector3.zero : transform.position; } }
		Quaternion Rotation { get { return transform == null ? Quaternion.identity : transform.rotation; } }

		// Half the height and width of the view at distance 1 (perspective) or in world units (orthographic).
		void HalfExtents(out float halfW, out float halfH, float depth)
		{
			halfH = orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			halfW = halfH * aspect;
		}

		// Viewport: (0,0) bottom left to (1,1) top right; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(Rotation) * (position - Position);
			float halfW, halfH;
			HalfExtents(out halfW, out halfH, local.z);
			if (halfW == 0f || halfH == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + 0.5f * local.x / halfW, 0.5f + 0.5f * local.y / halfH, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(out halfW, out halfH, position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
			return Position + Rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = new Vector3(position.x / pixelWidth, position.y / pixelHeight, nearClipPlane);
			Vector3 origin = ViewportToWorldPoint(v);
			if (orthographic) return new Ray(origin, Rotation * Vector3.forward);
			return new Ray(Position, origin - Position);
		}
	}
}
