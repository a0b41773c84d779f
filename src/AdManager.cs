using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    public GameManager gameManager;
    public LevelManager levelManager;
    public MainMenuManager mainMenuManager;
    public OtherDialogsManager otherDialogsManager;

    private InterstitialAd interstitial;
    private BannerView bannerView;
    private AdRequest request;

    public bool isInMenu;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        MobileAds.SetApplicationVolume(0);
        MobileAds.SetApplicationMuted(true);
        RequestInterstitial();
        RequestBanner(); 
    }
    public void RequestInterstitial()
    {

        if (interstitial != null)
        {
            interstitial.Destroy();
        }
#if UNITY_ANDROID
        string adUnitId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
#elif UNITY_IPHONE
            string adUnitId = "INSERT_IOS_INTERSTITIAL_AD_UNIT_ID_HERE";
#else
            string adUnitId = "unexpected_platform";
#endif
        interstitial = new InterstitialAd(adUnitId);
        request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;
    }

    public void RequestInterstitialAgain()
    {
        interstitial.LoadAd(request);
    }

    public void ShowInterStitital()
    {
        if (gameManager.adsDisabled==false)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
        }
       
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        if (gameManager.adsDisabled == false)
        {
            RequestInterstitialAgain();
        }
        else
        {
            return;
        }
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        RequestInterstitial();
    }

    private void RequestBanner()
    {
#if UNITY_ANDROID
        string adUnitId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
#elif UNITY_IPHONE
            string adUnitId = "INSERT_IOS_BANNER_AD_UNIT_ID_HERE";
#else
            string adUnitId = "unexpected_platform";
#endif
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        
        // Load a banner ad.
        request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        bannerView.Hide();
    }

    public void ShowBanner()
    {
        if (gameManager.adsDisabled==false)
        {
            bannerView.Show();
        }
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    public void ShowRewardedVideo()
    {
        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show("rewardedVideo", options);
    }

    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            otherDialogsManager = GameObject.FindGameObjectWithTag("OtherDialogsManager").GetComponent<OtherDialogsManager>();
            gameManager.AddGem(5);
            otherDialogsManager.YouGotGemsFadeIn(5);
        }
        else if (result == ShowResult.Skipped)
        {
            return;
        }
        else if (result == ShowResult.Failed)
        {
            return;
        }
    }

}
