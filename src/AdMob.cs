/*
 * Loads and shows interstitial ads through the Google Mobile Ads plugin, and clears
 * GameManager.Instance.isLoadWait whenever an ad closes, fails to load, is skipped or times out.
 * RequestInterstitial creates the ad that ShowInterstitial later waits on. The
 * is_close_interstitial flag links the two calls and decides whether the previous ad is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.UnityAds;

public class AdMob : MonoBehaviour
{
    private BannerView bannerView;

    private InterstitialAd _interstitial;

    /// <summary>
    /// True once the current ad has closed or failed to load. It starts false and each new request
    /// resets it, so ShowInterstitial skips an ad that is spent.
    /// </summary>
    private bool is_close_interstitial;


    string Android_Interstitial = "ca-app-pub-0000000000000000/0000000000";
    string ios_Interstitial = "ca-app-pub-0000000000000000/1111111111";


    void Awake()
    {
    }

    void Start()
    {
    }

    public void RequestInterstitial()
    {
        Debug.Log("RequestInterstitial called");
        string uid = Android_Interstitial;
        // Only a closed or failed ad is destroyed before it is replaced.
        if (is_close_interstitial) _interstitial.Destroy();
        _interstitial = new InterstitialAd(uid);
        _interstitial.OnAdClosed += HandleAdClosed;
        _interstitial.OnAdFailedToLoad +=HandleAdFailedToLoad;
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")  // My test device
            .Build();
        request.TestDevices.Add("YOUR_SECOND_TEST_DEVICE_ID");

        _interstitial.LoadAd(request);
        is_close_interstitial = false;
    }
    private void HandleAdClosed(object sender, EventArgs e)
    {
        is_close_interstitial = true;
            GameManager.Instance.isLoadWait = false;
    }
    private void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Interstitial Failed to load: " + args.Message);
        is_close_interstitial = true;
            GameManager.Instance.isLoadWait = false;
    }
    public void ShowInterstitial()
    {
        // A closed or failed ad cannot be shown, so the waiting game is released at once.
        if (is_close_interstitial)
        {
            GameManager.Instance.isLoadWait = false;
            return;
        }

        Debug.Log("Android Ad");

        StartCoroutine("DoShowAd");
    }

    IEnumerator DoShowAd()
    {
        // Waits one frame before the first load check.
        yield return 0;
        float time = 0;
        while (true)
        {
            time += Time.deltaTime;
            // The loop polls once per frame and gives up after more than ten seconds of frame
            // time, handing control back to the game as a closed ad does.
            if (time > 10)
            {
                Debug.Log("Timeout");
                GameManager.Instance.isLoadWait = false;
                break;
            }
            if (_interstitial.IsLoaded())
            {
                Debug.Log("Ad show");
                _interstitial.Show();
                break;
            }
            yield return 0;
        }
    }
}
