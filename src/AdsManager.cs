/*
 * Paces interstitial ads and switches the ad SDK's banner, cross-promo and rewarded video on or
 * off together. Game code reports each win and death through the increment methods. It then calls
 * ShowInterstitialAfterWin or ShowInterstitialAfterDeath, which allow an ad once enough time has
 * passed or enough results have been counted. The SDK's completion callback restarts the timer and
 * clears the counters. Start sets a default pacing, and SetupABTests replaces it based on the
 * player cohort the SDK reports. Each pacing setup turns on immunity, during which results are not
 * counted and only the timer can allow an ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using OneSignalPush.MiniJSON;
using TMPro;
using DG.Tweening;

public class AdsManager : Singleton<AdsManager>
{
    private int timeBetweenStartAndFirstInterstitial;
    private int timeBetweenInterstitials;
    /// <summary>
    /// Each threshold holds the configured count plus one, or -1 when pacing uses the other kind of
    /// result; every -1 is tested before a count is taken modulo it.
    /// </summary>
    private int numberOfDeathsBeforeInterstitial = 1;
    private int numberOfWinsBeforeInterstitial = 1;
    private int numberOfGamesBeforeInterstitial = 1;
    private int deathsCount;
    private int winsCount;
    private int gamesCount;

    /// <summary>
    /// A Time.time in seconds after which the time gate opens: first-ad delay at setup, between-ads
    /// delay after each completed interstitial.
    /// </summary>
    private float nextInterstitialTime;
    private bool adImmunity;
    private bool adsEnabled = true;

    public bool GetAdImmunity()
    {
        return adImmunity;
    }

    public int GetTimeUntilNextAd()
    {
        // The cast truncates, so 17.3 seconds left reads as 17, and a passed deadline is clamped
        // to 0 instead of going negative.
        return Mathf.Max((int)(nextInterstitialTime - Time.time), 0);
    }

    public int GetGamesUntilNextAd()
    {
        if(numberOfGamesBeforeInterstitial == -1)
        {
            return -1;
        }

        // With 3 games configured the divisor is 4, so after 1 counted game this gives 4 - 1 - 1 =
        // 2; the gate itself opens whenever the count is a multiple of 4, including 0 right after
        // a reset.
        return Mathf.RoundToInt(numberOfGamesBeforeInterstitial - 1 - (gamesCount % numberOfGamesBeforeInterstitial));
    }

    public int GetWinsUntilNextAd()
    {
        if (numberOfWinsBeforeInterstitial == -1)
        {
            return -1;
        }

        // Same countdown for wins; with the four-argument setup and 0 wins the divisor is 1, so
        // this is always 0.
        return Mathf.RoundToInt(numberOfWinsBeforeInterstitial - 1 - (winsCount % numberOfWinsBeforeInterstitial));

    }

    public int GetDeathsUntilNextAd()
    {
        if (numberOfDeathsBeforeInterstitial == -1)
        {
            return -1;
        }

        return Mathf.RoundToInt(numberOfDeathsBeforeInterstitial - 1 - (deathsCount % numberOfDeathsBeforeInterstitial));
    }

    private void Awake()
    {

    }

    void OnEnable()
    {

    }

    public void SetAdsEnabled(bool isEnabled)
    {
        if (isEnabled)
        {
            EnableAds();
        }
        else
        {
            DisableAds();
        }
    }

    public void DisableAds()
    {
        adsEnabled = false;
        // ShowCrossPromo, ShowInterstitial and SetupBanner also test the flag, so nothing new is
        // shown while it is false.
        VoodooSauce.HideBanner();
        VoodooSauce.HideCrossPromo();
    }

    public void EnableAds()
    {
        adsEnabled = true;
        VoodooSauce.ShowBanner();
        VoodooSauce.ShowCrossPromo();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Default pacing until SetupABTests runs: 30 s to the first ad, 30 s between ads, deaths
        // counted with divisor 4 and wins with divisor 1.
        VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
        SetGamesBetweenInterstitials(30, 30, 3, 0);
        SetupBanner();
    }

    public void ShowCrossPromo()
    {
        if(!adsEnabled)
        {
            return;
        }

        VoodooSauce.ShowCrossPromo();
    }

    public void HideCrossPromo()
    {
        VoodooSauce.HideCrossPromo();
    }

    public void ShowInterstitialAfterDeath()
    {
        if (!CanShowInterstitialAfterDeath())
        {
            return;
        }

        ShowInterstitial();
    }

    public void ShowInterstitialAfterWin()
    {
        if (!CanShowInterstitialAfterWin())
        {
            return;
        }

        ShowInterstitial();
    }

    void UpdateNextInterstitialTime()
    {
        // Restarts the time gate and ends immunity, then zeroes the counters so the count gates
        // begin a fresh cycle.
        nextInterstitialTime = Time.time + timeBetweenInterstitials;
        adImmunity = false;
        ResetCounters();
    }

    void OnInterstitialComplete()
    {
        UpdateNextInterstitialTime();
    }

    public void ShowInterstitial()
    {
        if (!adsEnabled)
        {
            return;
        }

        // With no interstitial ready the completion callback never runs, so the timer and counters
        // keep their values for the next attempt.
        if (!VoodooSauce.IsInterstitialAvailable())
        {
            return;
        }


        VoodooSauce.ShowInterstitial(OnInterstitialComplete);
    }

    public void ShowRewardedVideo(Action<bool> onComplete)
    {
        if (!adsEnabled)
        {
            // With ads off the callback receives true at once and no video is shown.
            onComplete.Invoke(true);
            return;
        }

        VoodooSauce.ShowRewardedVideo(onComplete);
    }

    public void IncrementWinsCount()
    {
        if(adImmunity)
        {
            return;
        }

        winsCount++;
        gamesCount++;
    }

    public void IncrementDeathCount()
    {
        if (adImmunity)
        {
            return;
        }

        deathsCount++;
        gamesCount++;
    }

    void SetupBanner()
    {
        if (!adsEnabled)
        {
            return;
        }

        VoodooSauce.ShowBanner();
    }

    bool CanShowInterstitialAfterTime()
    {
        // Both CanShow methods test this first, so once the deadline passes an ad is allowed even
        // under immunity and whatever the counts.
        return Time.time > nextInterstitialTime;
    }

    bool CanShowInterstitialAfterGames()
    {
        return (gamesCount % numberOfGamesBeforeInterstitial) == 0;
    }

    public bool CanShowInterstitialAfterWin()
    {
        if (CanShowInterstitialAfterTime())
        {
            return true;
        }

        if(adImmunity)
        {
            return false;
        }

        // -1 means per-result mode, so wins use their own divisor; otherwise wins and deaths share
        // the games count.
        if(numberOfGamesBeforeInterstitial == -1)
        {
            return (winsCount % numberOfWinsBeforeInterstitial) == 0;
        }

        return CanShowInterstitialAfterGames();
    }

    public bool CanShowInterstitialAfterDeath()
    {
        if (CanShowInterstitialAfterTime())
        {
            return true;
        }

        if (adImmunity)
        {
            return false;
        }

        if (numberOfGamesBeforeInterstitial == -1)
        {
            return (deathsCount % numberOfDeathsBeforeInterstitial) == 0;
        }

        return CanShowInterstitialAfterGames();
    }

    /// <summary>
    /// Paces deaths and wins separately and turns games pacing off; a gate opens when its count is
    /// a multiple of n+1, e.g. 0, 4, 8 for 3 deaths. Both overloads restart immunity and set the
    /// first-ad deadline from now.
    /// </summary>
    void SetGamesBetweenInterstitials(int timeBetweenStartAndFirstAd, int timeBetweenAds, int numberOfDeaths, int numberOfWins)
    {
        timeBetweenStartAndFirstInterstitial = timeBetweenStartAndFirstAd;
        timeBetweenInterstitials = timeBetweenAds;
        numberOfDeathsBeforeInterstitial = numberOfDeaths + 1;
        numberOfWinsBeforeInterstitial = numberOfWins + 1;
        numberOfGamesBeforeInterstitial = -1;
        adImmunity = true;

        nextInterstitialTime = Time.time + timeBetweenStartAndFirstAd;
    }

    /// <summary>
    /// Counts wins and deaths together against numberOfGames + 1 and sets the separate win and
    /// death thresholds to -1.
    /// </summary>
    void SetGamesBetweenInterstitials(int timeBetweenStartAndFirstAd, int timeBetweenAds, int numberOfGames)
    {
        timeBetweenStartAndFirstInterstitial = timeBetweenStartAndFirstAd;
        timeBetweenInterstitials = timeBetweenAds;
        numberOfGamesBeforeInterstitial = numberOfGames + 1;
        numberOfDeathsBeforeInterstitial = -1;
        numberOfWinsBeforeInterstitial = -1;
        adImmunity = true;

        nextInterstitialTime = Time.time + timeBetweenStartAndFirstAd;
    }

    string GetPlayerCohort()
    {
        return VoodooSauce.GetPlayerCohort();
    }

    void ResetCounters()
    {
        winsCount = 0;
        deathsCount = 0;
        gamesCount = 0;
    }

    public void SetupABTests()
    {
        // Zeroed first so counts made under the old pacing do not carry into the new divisors.
        ResetCounters();

        // The cohort is fetched again for each comparison. The first matching name sets the pacing
        // and returns, and every branch makes the same SDK display-conditions call.
        if (GetPlayerCohort() == "Control 1")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(30, 30, 3);
            return;

        }

        if (GetPlayerCohort() == "Control 2")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(30, 30, 3);
            return;
        }

        if (GetPlayerCohort() == "30/45/3")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(30, 45, 3);
            return;

        }

        if (GetPlayerCohort() == "45/30/3")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(45, 30, 3);
            return;

        }

        if (GetPlayerCohort() == "45/45/3")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(45, 45, 3);
            return;

        }

        if (GetPlayerCohort() == "60/30/3")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(60, 30, 3);
            return;

        }

        if (GetPlayerCohort() == "60/45/3")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(60, 45, 3);
            return;

        }

        // Names ending in /0 use the four-argument overload; the others count games together.
        if (GetPlayerCohort() == "30/30/3/0")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(30, 30, 3, 0);
            return;
        }

        if (GetPlayerCohort() == "30/45/3/0")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(30, 45, 3, 0);
            return;

        }

        if (GetPlayerCohort() == "45/30/3/0")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(45, 30, 3, 0);
            return;

        }

        if (GetPlayerCohort() == "45/45/3/0")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(45, 45, 3, 0);
            return;

        }

        if (GetPlayerCohort() == "60/30/3/0")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(60, 30, 3, 0);
            return;

        }

        if (GetPlayerCohort() == "60/45/3/0")
        {
            VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
            SetGamesBetweenInterstitials(60, 45, 3, 0);
            return;

        }


        // An unmatched cohort gets the same pacing as both control cohorts.
        VoodooSauce.SetInterstitialAdsDisplayConditions(0, 0, 0);
        SetGamesBetweenInterstitials(30, 30, 3);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
