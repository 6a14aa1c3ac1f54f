using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Persistent singleton for the banner, the interstitial and the rewarded video. Screens that offer
/// a reward wait for adFinished, then read rewardEarned and clear it.
/// </summary>
public class AdsHandler : MonoBehaviour {

    public static AdsHandler Instance;

    public string bannerUnitId;
    public string interstitialUnitId;
    public string rewardedVideoUnitId;

    public bool adFinished;
    public bool rewardEarned;

    BannerView bannerView;
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;

    void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        }
        else if (Instance != this) {
            Destroy(gameObject);
        }
    }

    public void RequestBanner() {
        CloseBanner();
        bannerView = new BannerView(bannerUnitId, AdSize.Banner, 0, 0);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    public void CloseBanner() {
        if (bannerView != null) {
            bannerView.Destroy();
            bannerView = null;
        }
    }

    public void RequestInterstitial() {
        if (interstitial != null) {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(interstitialUnitId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitial() {
        if (interstitial != null && interstitial.IsLoaded()) {
            interstitial.Show();
        }
    }

    public void RequestRewardBasedVideo() {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedVideoUnitId);
    }

    /// <summary>
    /// Starts a new wait; the video's close ends it, whether or not the reward was earned.
    /// </summary>
    public void ShowRewardBasedVideo() {
        adFinished = false;
        if (rewardBasedVideo.IsLoaded()) {
            rewardBasedVideo.Show();
        }
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args) {
        rewardEarned = true;
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
        adFinished = true;
    }
}
