// Stand-ins for the Unity Ads SDK and the AdMob plugin. There is no ad network here: each ad is
// written to the console, and a rewarded video always reports that it was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished, Skipped, Failed }
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }
    public static class Advertisement
    {
        static string GameId;
        public static void Initialize(string gameId) { GameId = gameId; }
        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("Unity Ads " + GameId + ": video " + placementId);
            options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace admob
{
    public enum AdSize { SmartBanner }
    public enum AdPosition { BOTTOM_CENTER }
    public class Admob
    {
        static Admob Single = new Admob();
        string BannerId;
        string InterstitialId;
        bool InterstitialLoaded;
        public static Admob Instance() { return Single; }
        public void initAdmob(string bannerId, string interstitialId) { BannerId = bannerId; InterstitialId = interstitialId; }
        public void loadInterstitial() { InterstitialLoaded = true; }
        public bool isInterstitialReady() { return InterstitialLoaded; }
        public void showInterstitial() { Console.WriteLine("AdMob: interstitial " + InterstitialId); }
        public void showBannerRelative(AdSize size, AdPosition position, int marginY, string instanceName)
        {
            Console.WriteLine("AdMob: " + size + " banner " + BannerId + " at " + position + " (" + instanceName + ")");
        }
    }
}
