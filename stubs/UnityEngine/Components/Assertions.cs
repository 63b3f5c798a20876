// Stand-in for UnityEngine.Assertions (Unity engine, not available here): failed assertions are logged as errors, as Unity does.
using System;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
	}

	public static class Assert
	{
		public static bool raiseExceptions = false;

		private static void Fail(string message, string userMessage)
		{
			if (raiseExceptions)
			{
				throw new AssertionException(message, userMessage);
			}
			Debug.LogError(userMessage == null ? message : message + "\n" + userMessage);
		}

		public static void IsTrue(bool condition) { IsTrue(condition, null); }
		public static void IsTrue(bool condition, string message) { if (!condition) { Fail("Value was False", message); } }
	}
}
