// Stand-in for the SocialConnector device share sheet: Share logs what would be shared.
using UnityEngine;

namespace SocialConnector {
    public static class SocialConnector {
        public static void Share(string text, string url) {
            Debug.Log("Share: " + text + " " + url);
        }

        public static void Share(string text, string url, string imgPath) {
            Debug.Log("Share: " + text + " " + url + " image " + imgPath);
        }
    }
}
