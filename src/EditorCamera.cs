/*
 * A preview camera that is disabled at Start and removes its own component outside the editor. On
 * every gizmo draw it applies the same oblique orthographic projection as CameraManager, but with
 * a fixed 32° angle and no aspect-ratio adjustment.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EditorCamera : UnityEngine.MonoBehaviour
{
	private const float ORTOGRAPHIC_ANGLE = 32.0f;
	private const float ORTOGRAPHIC_ZSCALE = 1.2f;
	private const float ORTOGRAPHIC_ZOFFSET = 0.0f;

	Camera localCamera;

	void Start () 
	{
		if(localCamera == null)
		{
			localCamera = GetComponent<Camera>();
		}

		localCamera.enabled = false;

		if (!Application.isEditor)
		{
			// Destroys only this component; the Camera stays, disabled.
			Destroy(this);
		}
	}

	void OnDrawGizmos()
	{
		if(localCamera == null)
		{
			localCamera = GetComponent<Camera>();
		}

		localCamera.orthographic = true;
		
		float halfHeight = localCamera.orthographicSize;
		float halfWidth = localCamera.aspect * halfHeight;
		Matrix4x4 projection = Matrix4x4.Ortho(-halfWidth, halfWidth, -halfHeight, halfHeight, localCamera.nearClipPlane, localCamera.farClipPlane);
		
		float scaleZ = ORTOGRAPHIC_ZSCALE / halfHeight;
		
		projection[0,2] = scaleZ*Mathf.Sin( -ORTOGRAPHIC_ANGLE * Mathf.Deg2Rad );
		projection[1,2] = -scaleZ*Mathf.Cos( -ORTOGRAPHIC_ANGLE * Mathf.Deg2Rad );
		
		projection[0,3] = -ORTOGRAPHIC_ZOFFSET*projection[0,2];
		projection[1,3] = -ORTOGRAPHIC_ZOFFSET*projection[1,2];
		
		localCamera.projectionMatrix = projection;
	}
}
