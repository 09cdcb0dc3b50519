// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad plays, Show reports TestResult at once.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Finished,
		Skipped,
		Failed
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		// The result Show reports; a test may set it.
		public static ShowResult TestResult = ShowResult.Finished;

		public static bool IsReady(string placementId) {
			return true;
		}

		public static void Show(string placementId, ShowOptions options) {
			Debug.Log("Advertisement: an ad would play for " + placementId + " (" + TestResult + ")");
			if (options.resultCallback != null)
				options.resultCallback(TestResult);
		}
	}
}
