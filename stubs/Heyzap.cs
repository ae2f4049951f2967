// Stand-in for the Heyzap ad SDK, which is not rebuilt here: only what AdManager calls, and no network.
// An interstitial is available once the SDK has started, a reward video once fetched; each call that
// does something prints one line, so a run shows which ads showed.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static bool started;

        public static void Start(string publisherId, int options)
        {
            started = true;
            HZIncentivizedAd.fetched = false;
            Console.WriteLine("[ads] started");
        }

        public static void SetGdprConsent(bool consent) => Console.WriteLine("[ads] GDPR consent given: " + consent);
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;
        public static bool IsAvailable() => HeyzapAds.started;

        public static void Show()
        {
            Console.WriteLine("[ads] interstitial shown");
            listener?.Invoke("show", "");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        internal static bool fetched;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;
        public static bool IsAvailable() => fetched;

        public static void Fetch()
        {
            fetched = HeyzapAds.started;
            Console.WriteLine("[ads] reward video fetched");
        }

        /// <summary>The video is watched to the end and used up.</summary>
        public static void Show()
        {
            fetched = false;
            Console.WriteLine("[ads] reward video shown");
            listener?.Invoke("show", "");
            listener?.Invoke("incentivized_result_complete", "");
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options) => Console.WriteLine("[ads] banner shown at the " + options.Position);
    }
}
