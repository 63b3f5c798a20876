// Stand-in for UnityEngine.RectTransformUtility (Unity engine, not available here): no projection is rebuilt, so a
// screen point is taken as a world point and brought into the rectangle's local space.
using System;

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			if (rect == null)
			{
				localPoint = Vector2.zero;
				return false;
			}
			Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}
