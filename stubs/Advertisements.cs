// Stand-in for the ad service (UnityEngine.Advertisements): a plain stand-in. An ad is always
// ready; showing one prints it, and it ends as finished on the next frame, as a real ad ends after
// it was shown.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static void Initialize(string appId, bool testMode) {
			Console.WriteLine("Ads initialized");
		}

		public static bool IsReady(string zone) {
			return true;
		}

		public static void Show(string zone, ShowOptions options) {
			Console.WriteLine("Ad shown in zone " + (zone ?? "default"));
			Host.nextFrame.Add(() => options.resultCallback(ShowResult.Finished));
		}
	}
}
