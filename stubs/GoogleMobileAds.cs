// Stand-in for the mobile ad service (GoogleMobileAds.Api), not rebuilt: an ad loads at once,
// showing prints which ad unit is shown and uses the ad up. Only the members the game calls.
using System;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }

    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public Builder AddKeyword(string keyword) => this;
            public Builder SetGender(Gender gender) => this;
            public Builder SetBirthday(DateTime birthday) => this;
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) => this;
            public Builder AddExtra(string key, string value) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Ad
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        protected Ad(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("Showing ad unit " + adUnitId);
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        // Releases the ad: it can no longer be shown and its handlers are dropped.
        public void Destroy()
        {
            loaded = false;
            AdLoaded = AdOpened = AdClosing = AdClosed = AdLeftApplication = null;
            AdFailedToLoad = null;
        }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
    }
}
