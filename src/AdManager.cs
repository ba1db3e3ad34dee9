/*
 * Keeps one persistent ad object that sets up the AdMob controller, preloads an interstitial and
 * loads a new one after each is closed. The load callback sets hasInterstitial and a show clears
 * it. All ad work is skipped until the clock passes a fixed date.
 */
using UnityEngine;
using System;

public class AdManager : MonoBehaviour {

    static bool hasInterstitial = false;
    /// <summary>
    /// Lowered on every ShowIntersitital call while ads are enabled, and reset to 1 after each
    /// show.
    /// </summary>
    static int counter = 0;

    public static bool ShouldShowAds()
    {
        return DateTime.Now.CompareTo(new DateTime(2016, 5, 21))>0;
    }

	static AdManager Instance = null;

	public void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			MyInit ();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void MyInit()
	{
		SA_Singleton<AndroidAdMobController>.Instance.Init("YOUR_ADMOB_BANNER_UNIT_ID","YOUR_ADMOB_INTERSTITIAL_UNIT_ID");

		SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += OnInterstitialLoaded;
		SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialClosed += OnInterstitialClosed;

        if(ShouldShowAds())
        {
            SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
        }
    }

    void OnInterstitialLoaded()
    {
        hasInterstitial = true;
    }

    void OnInterstitialClosed()
    {
        SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
    }

    public static void ShowIntersitital()//Show Interstitial Ad
    {
        if (ShouldShowAds())
        {
            counter--;
            if (hasInterstitial)
            {
                // After a show resets counter to 1, the next call brings it to 0, which already
                // passes this check, so a loaded ad can show on back-to-back calls.
                if (counter <= 0)
                {
                    counter = 1;
                    SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
                    hasInterstitial = false;
                }
            }
            else
            {
                // While no ad is loaded, every call asks for another load.
                SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
            }
        }
    }
}
