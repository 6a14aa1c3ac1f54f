// Stand-in for the Google Mobile Ads plug-in (an ad service, not rebuilt): ads load at once, a shown
// ad is announced on the console, and a rewarded video that is shown plays through at once, raising
// its reward, then its close.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class Reward : EventArgs { }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, int x, int y) { }

        public void LoadAd(AdRequest request) { Console.WriteLine("[ad] banner shown"); }

        public void Destroy() { Console.WriteLine("[ad] banner closed"); }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            loaded = false;
            Console.WriteLine("[ad] interstitial shown");
        }

        public void Destroy() { loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            loaded = false;
            Console.WriteLine("[ad] rewarded video played");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
