/*
 * Shows AdMob banner and interstitial ads using two countdowns set in Start. Each ShowWithReload
 * call lowers the interstitial countdown. On the thirtieth call it shows the interstitial if one
 * has loaded and starts loading the next; on every other call it takes the banner path. The banner
 * path keeps its own countdown and requests a fresh banner every tenth call before showing it.
 * Start must run before the show methods, since they use the ad objects it creates.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class AdBehaviour : MonoBehaviour
{
    /// <summary>
    /// Counts down from 10; reaching zero requests a new banner.
    /// </summary>
    private int _bannerReloadCounter;
    /// <summary>
    /// Counts down from 30 ShowWithReload calls.
    /// </summary>
    private int _showInterestialCounter;
    private BannerView _bannerView;
    private InterstitialAd _interestial;
    
    void Start()
    {
        // Initialize AdMob
        string appId = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
        MobileAds.Initialize(appId);

        // Set banner reload counter
        _bannerReloadCounter = 10;

        // Set interestial show counter
        _showInterestialCounter = 30;

        // Load banner (not visisble before show)
        this.LoadBanner();

        // Load interstitial
        this.LoadInterestial();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowWithReload()
    {
        // Example: after Start sets 30, the thirtieth call reaches zero. The counter resets to 30
        // whether or not an interstitial is ready, so an unloaded ad is skipped and nothing shows
        // on that call.
        _showInterestialCounter--;
        if (_showInterestialCounter == 0)
        {
            // Show interestial
            _showInterestialCounter = 30;
            if (_interestial.IsLoaded())
            {
                _interestial.Show();
                // After a show, a new interstitial object is created and loaded.
                this.LoadInterestial();
            }
        }
        else
        {
            // Show banner
            this.ShowBannerWithReload();
        }
    }

    public void ShowBannerWithReload()
    {
        _bannerReloadCounter--;
        if (_bannerReloadCounter == 0)
        {
            // Load new
            this.LoadBanner();
            // Reset after the reload so the next request comes ten calls later.
            _bannerReloadCounter = 10;
        }

        // Show (no reload should be necessary
        _bannerView.Show();
    }

    public void LoadBanner(bool hide = false)
    {
        string unitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        // The view is created once and reused; later calls only send a new load request to it.
        if (null == _bannerView)
        {
            // Create first instance
            _bannerView = new BannerView(unitId, AdSize.Banner, AdPosition.Top);
        }

        // Load banner (not visisble before show)
        var request = new AdRequest.Builder().Build();
        _bannerView.LoadAd(request);

        // Hide directly if specified
        if (hide)
        {
            // Lets a caller load a banner without leaving it visible.
            _bannerView.Hide();
        }
    }

    public void ShowBanner()
    {
        if (null != _bannerView)
        {
            _bannerView.Show();
        }
    }

    public void HideBanner()
    {
        if (null != _bannerView)
        {
            _bannerView.Hide();
        }
    }

    public void DestroyBanner()
    {
        if (null != _bannerView)
        {
            _bannerView.Destroy();
        }
    }

    public void LoadInterestial()
    {
        string unitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        _interestial = new InterstitialAd(unitId);
        AdRequest request = new AdRequest.Builder().Build();
        _interestial.LoadAd(request);
    }
}
