/*
 * Runs the Heyzap ad SDK for the game. Start initializes the SDK, registers display listeners,
 * fetches a rewarded ad, shows a bottom banner and opens a 5-second gate before any interstitial.
 * Interstitials show only when the timeCheck flag is true and one is loaded. Each interstitial
 * shown and each completed rewarded ad closes the gate again and reopens it 30 seconds later. A
 * completed rewarded ad also runs the adSuccess callback once and fetches the next rewarded ad.
 */
using System;
using UnityEngine;

public class AdManager : MonoBehaviour {
    const int startGameDelayTime = 5;
    const int ad2adDelayTime = 30;

    public static AdManager instance;
    /// <summary>
    /// Gate for interstitials: false from each reklamAralariAyarlamasi call until its Invoke fires
    /// timeCheckActivate.
    /// </summary>
    bool timeCheck;
    Action adSuccess;

    
    void Awake(){
        instance = this;
    }

    /// <summary>
    /// Stored as 0 or 1 because PlayerPrefs has no bool; an absent key reads as 0.
    /// </summary>
    int HAS_ACCEPTED_GDPR{
        get{ return PlayerPrefs.GetInt ("HAS_ACCEPTED_GDPR", 0); }
        set{ PlayerPrefs.SetInt ("HAS_ACCEPTED_GDPR", value); }
    }

	void Start(){
        Heyzap.HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", 0);

        Heyzap.HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate(string adState, string adTag) {
            if (adState.Equals ("incentivized_result_complete")) {
                onIncentivizedAdSuccess ();
            }
        };

        Heyzap.HZInterstitialAd.AdDisplayListener interstitialListener = delegate(string adState, string adTag) {
        };

        Heyzap.HZInterstitialAd.SetDisplayListener (interstitialListener);
        Heyzap.HZIncentivizedAd.SetDisplayListener (incentivizedListener);

        fetchIncentivizedAd ();

        var options = new Heyzap.HZBannerShowOptions ();
        options.Position = "bottom";
        Heyzap.HZBannerAd.ShowWithOptions (options);
        reklamAralariAyarlamasi (startGameDelayTime);

        // Consent is sent only on the run that finds the key at 0, then the key is set to 1.
        if (HAS_ACCEPTED_GDPR == 0) {
            HAS_ACCEPTED_GDPR = 1;
            Heyzap.HeyzapAds.SetGdprConsent (true);
        }
	}

    /// <summary>
    /// CancelInvoke first, so only the latest delay counts; e.g. a show at t=100 with delay 30
    /// allows the next interstitial from t=130.
    /// </summary>
    public void reklamAralariAyarlamasi(int delayTime)
    {
        timeCheck = false;
        CancelInvoke("timeCheckActivate");
        Invoke("timeCheckActivate", delayTime);
    }

    void timeCheckActivate()
    {
        timeCheck = true;
    }

	public void showAd(){
        Debug.Log ("Try showing Ad");
		if(canShowAd ()){
                Heyzap.HZInterstitialAd.Show ();
                reklamAralariAyarlamasi(ad2adDelayTime);
        }
	}

	public bool canShowAd(){
        Debug.Log("timeCheck : " + timeCheck);
        Debug.Log("isInterstitialAdAvailable : " + isInterstitialAdAvailable());
		if (timeCheck && isInterstitialAdAvailable ()) {
			return true;
		} else {
			return false;
		}
   }

	public void showIncentivizedAd()
    {
		if(Heyzap.HZIncentivizedAd.IsAvailable()){
				Heyzap.HZIncentivizedAd.Show ();
		}
    } 
	public void fetchIncentivizedAd(){
        if (!isIncentivizedAvailable()){
				Heyzap.HZIncentivizedAd.Fetch ();
		}
    }
        
	public bool isIncentivizedAvailable(){
        return Heyzap.HZIncentivizedAd.IsAvailable ();
    }

	public bool isInterstitialAdAvailable(){
        return Heyzap.HZInterstitialAd.IsAvailable ();
    }

	public void onIncentivizedAdSuccess(){
        reklamAralariAyarlamasi(ad2adDelayTime);
        if (adSuccess != null) {
            adSuccess ();
            // Cleared after the call so a stored callback runs once per completed ad.
            adSuccess = null;
        }
        Heyzap.HZIncentivizedAd.Fetch ();
    }

}
