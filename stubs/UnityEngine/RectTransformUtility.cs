// Stands in for the Unity engine: UnityEngine.RectTransformUtility, with Unity's UI formulas.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// Where a screen point hits the rect's plane, in the rect's local space.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Ray ray;
			if (cam != null)
			{
				ray = cam.ScreenPointToRay(screenPoint);
			}
			else
			{
				Vector3 pos = screenPoint;
				pos.z -= 100f;
				ray = new Ray(pos, Vector3.forward);
			}
			Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
			float dist;
			if (!plane.Raycast(ray, out dist)) return false;
			localPoint = rect.InverseTransformPoint(ray.GetPoint(dist));
			return true;
		}
	}
}
