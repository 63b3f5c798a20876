// Stand-in for UnityEngine.WWW and the UnityEngine.Networking namespace (Unity engine, not available here):
// there is no network, so every request is done at once and fails with an error text. The game only imports
// UnityEngine.Networking, so it holds one internal marker type (an empty namespace does not reach other assemblies).
using System;

namespace UnityEngine.Networking
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public WWW(string url) { this.url = url; }

		public string url { get; private set; }
		public string error { get { return "Cannot connect to destination host (no network in this build)"; } }
		public Texture2D texture { get { return null; } }
		public override bool keepWaiting { get { return false; } }

		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
