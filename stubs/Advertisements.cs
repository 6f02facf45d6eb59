// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy API): every ad shown reports Finished at once.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static void Initialize(string gameId) { }

        public static void Show(string placementId, ShowOptions options) {
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
