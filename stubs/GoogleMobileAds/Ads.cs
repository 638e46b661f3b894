// Stand-in for GoogleMobileAds.Api (Google Mobile Ads plugin: banner, interstitial, rewarded video, native express ads), written for this project, not Google's code.
using System;

// Loads never fail here, so the OnAdFailedToLoad events are never raised.
#pragma warning disable 0067

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();

        AdSize()
        {
        }
    }

    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Every load succeeds (the network is always there) and reports it on a later frame.
    /// </summary>
    static class AdNetwork
    {
        internal static void Load(Action loaded)
        {
            UnityEngine.Engine.Later(loaded);
        }

        internal static void Print(string line)
        {
            Console.WriteLine("ad: " + line);
        }
    }

    /// <summary>
    /// A banner: LoadAd fires OnAdLoaded on a later frame; Show and Hide print
    /// "ad: banner shown" / "ad: banner hidden".
    /// </summary>
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Load(() =>
            {
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public void Show()
        {
            AdNetwork.Print("banner shown");
        }

        public void Hide()
        {
            AdNetwork.Print("banner hidden");
        }
    }

    /// <summary>
    /// A full-screen ad: loaded on a later frame after LoadAd; Show prints
    /// "ad: interstitial shown", uses the ad up, and the person closes it at once (OnAdClosed
    /// on a later frame).
    /// </summary>
    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Load(() =>
            {
                loaded = true;
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            AdNetwork.Print("interstitial shown");
            UnityEngine.Engine.Later(() =>
            {
                if (OnAdClosed != null)
                {
                    OnAdClosed(this, EventArgs.Empty);
                }
            });
        }
    }

    /// <summary>
    /// A rewarded video. GPGSMng never creates one, so it asks only IsLoaded and Show, and
    /// none is ever loaded.
    /// </summary>
    public class RewardBasedVideoAd
    {
        public bool IsLoaded()
        {
            return false;
        }

        public void Show()
        {
        }
    }

    /// <summary>
    /// A native express ad view. GPGSMng never creates one, so it only declares Show and Hide.
    /// </summary>
    public class NativeExpressAdView
    {
        public void Show()
        {
        }

        public void Hide()
        {
        }
    }
}
