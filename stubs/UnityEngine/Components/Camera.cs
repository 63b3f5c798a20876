// Stand-in for UnityEngine.Camera, Canvas and CanvasGroup (Unity engine, not available here): state only;
// no projection is rebuilt, so screen and world points map one to one.
using System;

namespace UnityEngine
{
	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
		MotionVectors = 4
	}

	public class Camera : Behaviour
	{
		public Camera() { }

		/// <summary>
		/// With no enabled camera tagged MainCamera, this stub gives the first camera found, where
		/// Unity gives null.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.gameObject.CompareTag("MainCamera"))
					{
						return c;
					}
					if (first == null)
					{
						first = c;
					}
				}
				return first;
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public DepthTextureMode depthTextureMode { get; set; }

		/// <summary>
		/// Both conversions return the point unchanged, where Unity projects it through the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 WorldToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 forward = transform != null ? transform.rotation * Vector3.forward : Vector3.forward;
			return new Ray(position, forward);
		}
	}

	public class Canvas : Behaviour
	{
		private Camera m_WorldCamera;

		public Canvas() { }

		public int sortingOrder { get; set; }

		public Camera worldCamera
		{
			get { return m_WorldCamera != null ? m_WorldCamera : Camera.main; }
			set { m_WorldCamera = value; }
		}
	}

	public class CanvasGroup : Behaviour
	{
		public CanvasGroup() { }

		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
