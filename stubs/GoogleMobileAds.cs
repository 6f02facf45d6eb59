// Stand-in for Google Mobile Ads (GoogleMobileAds.Api, plug-in v5 API): an interstitial loads at once and Show closes it at once.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api {
    public class BannerView { }

    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; }
    }

    public class AdRequest {
        public List<string> TestDevices { get; } = new List<string>();

        public class Builder {
            readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public AdRequest Build() => request;
        }
    }

#pragma warning disable CS0067 // OnAdFailedToLoad: loading never fails here
    public class InterstitialAd {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The request and its test devices are ignored here; the real plug-in sends them when it
        /// fetches the ad.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() => loaded;

        public void Show() {
            if (!loaded) return;
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }
}

namespace GoogleMobileAds.Api.Mediation.UnityAds { }
