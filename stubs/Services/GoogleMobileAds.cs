// Stand-in for the banner and interstitial ad service (GoogleMobileAds.Api), beside the
// AdFailedToLoadEventArgs that src/ holds. Plain: an ad loads at once, showing and hiding print a
// line, and a shown interstitial is closed at once.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }

        public static void SetApplicationVolume(float volume) { }

        public static void SetApplicationMuted(bool muted) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable CS0067 // src/ subscribes to it; the stand-in never leaves the application.
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                Console.WriteLine("interstitial shown");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy() { loaded = false; }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { }

        public void Show() { Console.WriteLine("banner shown"); }

        public void Hide() { Console.WriteLine("banner hidden"); }
    }
}
