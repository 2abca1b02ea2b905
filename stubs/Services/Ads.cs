// Stand-in for the ad network: no interstitial is ever cached (showing one would print it), a video never completes and no reward video is offered.
using System;

namespace peldador.Ads
{
    public enum InterstitialVerificationResult { CanShow, NoInterstitialCached }

    public class VideoResult { public bool Success; }

    public static class AdsManager
    {
        public static InterstitialVerificationResult IsInterstitialAndInternetAvailable() => InterstitialVerificationResult.NoInterstitialCached;

        public static void ShowInterstitial(Action onClosed)
        {
            Console.WriteLine("ad: interstitial");
            onClosed();
        }

        // The callback gets the result and the provider's name.
        public static void TryShowVideo(MedievalToyWars.Ads.Videos.VideoScenario scenario, Action<VideoResult, string> onDone) => onDone(new VideoResult(), "none");
    }
}

namespace peldador.MedievalToyWars.Ads.Videos
{
    public enum VideoScenario { Skip }

    public static class VideoRewardManager
    {
        public static bool CanShow() => false;
    }
}
