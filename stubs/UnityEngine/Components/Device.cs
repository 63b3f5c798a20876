// Stand-in for UnityEngine.Screen, SystemInfo and RenderSettings (Unity engine, not available here): a fixed
// portrait phone screen and plain values kept in memory.
using System;

namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920, where Unity reports the actual screen size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 420f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
	}

	public static class SystemInfo
	{
		private static readonly string s_DeviceId = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();

		public static string deviceUniqueIdentifier { get { return s_DeviceId; } }
		public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.OpenGLES3; } }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
