// Stand-in for the Unity engine (not Unity's code): Camera, perspective/orthographic projection between world, viewport and screen.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// These are plain fields here, where Unity has properties, so reflection and property-only
		/// code see them differently.
		/// </summary>
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float depth;
		public int eventMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		float m_Aspect = -1f;

		// width / height of the pixel rect unless set
		public float aspect
		{
			get => m_Aspect > 0f ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
			set => m_Aspect = value;
		}

		int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
		int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public Rect pixelRect => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);
		public int pixelWidth => (int)(rect.width * TargetWidth);
		public int pixelHeight => (int)(rect.height * TargetHeight);

		// the first active, enabled camera tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (var cam in Object.FindObjectsOfType<Camera>())
					if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.CompareTag("MainCamera")) return cam;
				return null;
			}
		}

		// camera space looks down -Z, as in OpenGL
		public Matrix4x4 worldToCameraMatrix
		{
			get => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
		}
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
		}

		// viewport (0..1, z = distance in front of the camera) to world
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 p = projectionMatrix;
			float zView = -position.z;
			float w = p.m32 * zView + p.m33;
			var clip = new Vector4((position.x * 2f - 1f) * w, (position.y * 2f - 1f) * w, p.m22 * zView + p.m23, w);
			Vector4 world = (p * worldToCameraMatrix).inverse * clip;
			return new Vector3(world.x / world.w, world.y / world.w, world.z / world.w);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
			return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, -view.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

		// from the near plane through the point
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

		/// <summary>
		/// Empty in this stub: nothing is drawn and targetTexture is left as it is, whereas Unity's
		/// Render draws the camera's view at once.
		/// </summary>
		public void Render() { }
	}
}
