/*
 * Builds an oblique orthographic projection for the child Camera, shearing depth into screen x and
 * y so objects further along z shift sideways and vertically. The skew values are cached in
 * orthoVars once at runtime but recomputed on every call in the editor, while the matrix is
 * rebuilt on every OrthograficSetup call. Update reruns the setup every frame outside play mode,
 * and during play only after orthographicSize changes.
 */
using TaldeDex;
using UnityEngine;

[ExecuteInEditMode]
public class AlbumCamera : Singleton<AlbumCamera>
{
	private const float ORTOGRAPHIC_ANGLE = 32.0f;
	private const float ORTOGRAPHIC_ZSCALE = 1.2f;
	private const float ORTOGRAPHIC_ZOFFSET = 0.0f;

	/// <summary>
	/// Static tuning value, filled through RemoteGameDesign in the static constructor before any
	/// instance exists.
	/// </summary>
	[GameDesignParam("CAMERA", "", Help = "Inverts the camera for left handed users.")]

	public static bool flipCamera = false;

	struct OrthoVars
	{
		public bool ready;
		public float angle;
		public float zScale;
		public float zOffset;
		public float angleSin;
		public float angleCos;
	}

	static AlbumCamera()
	{
		RemoteGameDesign.ProcessStaticParams(typeof(AlbumCamera));
	}

	public Camera localCamera
	{
		get
		{
			if (_localCamera == null)
			{
				_localCamera = GetComponentInChildren<Camera>();
			}
			return _localCamera;
		}
	}

	public float orthographicSize
	{
		get { return localCamera.orthographicSize; }
		set
		{
			if (localCamera.orthographicSize != value)
			{
				updateCamera = true;
				localCamera.orthographicSize = value;
			}
		}
	}

	OrthoVars orthoVars;
	bool updateCamera = false;
	Camera _localCamera = null;

	// Use this for initialization
	void Start()
	{
		OrthograficSetup();
	}

	public void OrthograficSetup()
	{
		if (!orthoVars.ready || Application.isEditor)
		{
			localCamera.orthographic = true;

			orthoVars.ready = true;
			// Flipping negates the angle, which mirrors the direction of the sideways shear.
			orthoVars.angle = ORTOGRAPHIC_ANGLE * (flipCamera ? -1.0f : 1.0f);
			orthoVars.zScale = ORTOGRAPHIC_ZSCALE;
			orthoVars.zOffset = ORTOGRAPHIC_ZOFFSET;

			// Wide screens divide by aspect, e.g. 32 / 1.6 = 20 degrees; tall screens divide by
			// aspect^0.4, e.g. aspect 0.5 gives 32 / 0.758 ≈ 42.2 degrees.
			if (localCamera.aspect > 1.0f)
			{
				orthoVars.angle /= localCamera.aspect;
			}
			else
			{
				orthoVars.angle /= Mathf.Pow(localCamera.aspect, 0.4f);
			}

			orthoVars.angleSin = Mathf.Sin(Mathf.Deg2Rad * -orthoVars.angle);
			orthoVars.angleCos = Mathf.Cos(Mathf.Deg2Rad * -orthoVars.angle);
		}

		float a = localCamera.orthographicSize;
		float size = a * localCamera.aspect;
		Matrix4x4 m = Matrix4x4.Ortho(-size, size, -a, a, localCamera.nearClipPlane, localCamera.farClipPlane);
		// Column 2 couples z into x and y, scaled by zScale over the half height, so the shear
		// keeps its on-screen size when orthographicSize changes. Column 3 cancels the shear at z
		// equal to zOffset.
		float tmp = orthoVars.zScale / a;
		m[0, 2] = tmp * orthoVars.angleSin;
		m[1, 2] = -tmp * orthoVars.angleCos;
		m[0, 3] = -orthoVars.zOffset * m[0, 2];
		m[1, 3] = -orthoVars.zOffset * m[1, 2];
		localCamera.projectionMatrix = m;
	}

	void Update()
	{
		if (!Application.isPlaying)
		{
			OrthograficSetup();
		}
		else if (updateCamera)
		{
			updateCamera = false;
			OrthograficSetup();
		}
	}

	public Vector3 CalculateViewportToWorld(Vector3 point)
	{
		return CameraManager.CalculateViewportToWorld(point, localCamera);
	}
}
