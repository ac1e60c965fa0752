// Stands in for the Unity engine: UnityEngine.Camera. Nothing is rendered; it keeps its projection
// and maps points between world, viewport and screen as Unity does.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private const float FieldOfView = 60f;

		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;

		// Set from scripts at run time; not part of the camera's saved settings.
		[System.NonSerialized] private float customAspect = -1f;
		[System.NonSerialized] private bool hasCustomProjection;
		[System.NonSerialized] private Matrix4x4 customProjection;

		// The first enabled camera tagged "MainCamera" among the active objects.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.gameObject.tag == "MainCamera") return camera;
				}
				return null;
			}
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
		}

		// The screen's width over height unless set.
		public float aspect
		{
			get { return customAspect > 0f ? customAspect : (float)Screen.width / Screen.height; }
			set { customAspect = value; }
		}

		// Built from the camera's settings until a matrix is set.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (hasCustomProjection) return customProjection;
				if (m_Orthographic)
				{
					float h = m_OrthographicSize, w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
				}
				return Matrix4x4.Perspective(FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
			}
			set
			{
				customProjection = value;
				hasCustomProjection = true;
			}
		}

		// World to camera space, which looks down -z: the inverse of the unscaled transform, z flipped.
		private Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1f;
				return flip * Matrix4x4.TR(transform.position, transform.rotation).inverse;
			}
		}

		// x and y from 0 to 1 across the view, z the distance in front of the camera in world units.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Matrix4x4 view = worldToCameraMatrix;
			Vector4 p = new Vector4(position.x, position.y, position.z, 1f);
			Vector4 viewPoint = view * p;
			Vector4 clip = projectionMatrix * viewPoint;
			float w = clip.w == 0f ? 1f : clip.w;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -viewPoint.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		// The ray from the near plane through a screen point.
		internal Ray ScreenPointToRay(Vector3 position)
		{
			Matrix4x4 toWorld = (projectionMatrix * worldToCameraMatrix).inverse;
			float x = position.x / Screen.width * 2f - 1f, y = position.y / Screen.height * 2f - 1f;
			Vector3 near = Unproject(toWorld, new Vector4(x, y, -1f, 1f));
			Vector3 far = Unproject(toWorld, new Vector4(x, y, 1f, 1f));
			return new Ray(near, far - near);
		}

		private static Vector3 Unproject(Matrix4x4 toWorld, Vector4 clip)
		{
			Vector4 p = toWorld * clip;
			return new Vector3(p.x / p.w, p.y / p.w, p.z / p.w);
		}
	}
}
