/*
 * Keeps one ad controller alive across scenes. Awake publishes it as Instance, sets up the admob
 * plugin with the two inspector ids and preloads an interstitial. Later calls to ShowInterstitial
 * display it only once the plugin reports it ready.
 */
using admob;
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public string BannerId;
    public string InterstitialId;
    public static AdManager Instance { get; set; }
    void Awake( ) {
		Instance = this;
		DontDestroyOnLoad(gameObject);
		try
		{
            Admob.Instance().initAdmob(BannerId, InterstitialId);
            Admob.Instance().loadInterstitial();
		}
		catch (Exception)
		{} 
	}
    public void ShowBanner()
    {
        Admob.Instance().showBannerRelative(AdSize.SmartBanner, AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
    }
    public void ShowInterstitial()
    {
        if (Admob.Instance().isInterstitialReady())
        {
            Admob.Instance().showInterstitial();
        }
    }
}
