// Stand-in for the Soomla core library's logging helper.
using UnityEngine;

namespace Soomla {
	public static class SoomlaUtils {
		public static void LogDebug(string tag, string message) {
			Debug.Log("SOOMLA " + tag + ": " + message);
		}

		public static void LogError(string tag, string message) {
			Debug.LogError("SOOMLA " + tag + ": " + message);
		}
	}
}
