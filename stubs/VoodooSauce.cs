// A plain stand-in for the VoodooSauce ads and analytics SDK, written for this project from the
// game's calls: it records and prints what it is asked, and answers from settings that the start
// or a test sets. By default no ad is available.
using System;
using System.Collections.Generic;

public static class VoodooSauce
{
    public static List<string> Calls = new List<string>();

    public static bool InterstitialAvailable;
    public static bool RewardedVideoAvailable;
    public static bool RewardedVideoWatched;
    public static string PlayerCohort = "Control 1";

    public static void Reset()
    {
        Calls.Clear();
        InterstitialAvailable = false;
        RewardedVideoAvailable = false;
        RewardedVideoWatched = false;
        PlayerCohort = "Control 1";
    }

    private static void Record(string call)
    {
        Calls.Add(call);
        Console.WriteLine("[ads] " + call);
    }

    public static void TrackCustomEvent(string eventName, Dictionary<string, object> eventData)
    {
        // "Level Fail" with Level 1 and Score 5 gives "TrackCustomEvent Level Fail Level=1 Score=5".
        string call = "TrackCustomEvent " + eventName;
        foreach (KeyValuePair<string, object> pair in eventData)
        {
            call += " " + pair.Key + "=" + pair.Value;
        }

        Record(call);
    }

    public static void OnGameStarted()
    {
        Record("OnGameStarted");
    }

    public static void OnGameFinished(bool levelComplete, float score)
    {
        Record("OnGameFinished Complete=" + levelComplete + " Score=" + score);
    }

    public static void ShowBanner()
    {
        Record("ShowBanner");
    }

    public static void HideBanner()
    {
        Record("HideBanner");
    }

    public static void ShowCrossPromo()
    {
        Record("ShowCrossPromo");
    }

    public static void HideCrossPromo()
    {
        Record("HideCrossPromo");
    }

    public static void SetInterstitialAdsDisplayConditions(int delayBeforeFirstAd, int delayBetweenAds, int gamesBetweenAds)
    {
        Record("SetInterstitialAdsDisplayConditions " + delayBeforeFirstAd + " " + delayBetweenAds + " " + gamesBetweenAds);
    }

    public static bool IsInterstitialAvailable()
    {
        return InterstitialAvailable;
    }

    public static void ShowInterstitial(Action onComplete)
    {
        // A shown interstitial completes at once.
        Record("ShowInterstitial");
        onComplete.Invoke();
    }

    public static bool IsRewardedVideoAvailable()
    {
        return RewardedVideoAvailable;
    }

    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        Record("ShowRewardedVideo Watched=" + RewardedVideoWatched);
        onComplete.Invoke(RewardedVideoWatched);
    }

    public static string GetPlayerCohort()
    {
        return PlayerCohort;
    }

    public static void ShowCohortDebugMenu()
    {
        Record("ShowCohortDebugMenu");
    }
}
