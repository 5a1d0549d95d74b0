// Stand-in for the ad service's Unity plug-in (GoogleMobileAds.Api): no ads are fetched; what would
// be shown or hidden is printed through Engine.Log.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Top
    }

    /// <summary>A banner shows once loaded.</summary>
    public class BannerView
    {
        private bool _isLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            _isLoaded = true;
            Engine.Log("banner loaded");
        }

        public void Show()
        {
            if (_isLoaded)
                Engine.Log("banner shown");
        }

        public void Hide()
        {
            Engine.Log("banner hidden");
        }

        public void Destroy()
        {
            _isLoaded = false;
            Engine.Log("banner destroyed");
        }
    }

    /// <summary>An interstitial shows once a load.</summary>
    public class InterstitialAd
    {
        private bool _isLoaded;

        public InterstitialAd(string adUnitId)
        {
        }

        /// <summary>
        /// This stub marks the ad as loaded at once and sends no request. The real plug-in loads
        /// over the network, which can fail, and IsLoaded stays false until it succeeds.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            _isLoaded = true;
        }

        public bool IsLoaded()
        {
            return _isLoaded;
        }

        public void Show()
        {
            if (!_isLoaded)
                return;
            _isLoaded = false;
            Engine.Log("interstitial shown");
        }
    }
}
