/*
 * Drives the ads manager through timed play, deaths, wins and its on/off switch, and checks which
 * interstitials, banners, cross promos and rewards follow. Results are read from the calls that
 * VoodooSauce records, so each test first sets the VoodooSauce answers it needs: no ad is
 * available by default. The tests also read the AB test panel's texts, which show the cohort and
 * how far away the next ad is.
 */
using UnityEngine;
using Wooplex.Panels;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// Counts every ShowInterstitial in the recorded calls. Tests compare this count before and
    /// after an action to see what that action added.
    /// </summary>
    private static int Interstitials()
    {
        return VoodooSauce.Calls.FindAll(call => call == "ShowInterstitial").Count;
    }

    [Fact]
    public void AfterTheStartDelayAnAdShowsAndRestartsTheTimer()
    {
        // The time gate can only show an ad once one is available, so availability is set before
        // the play.
        VoodooSauce.InterstitialAvailable = true;
        AdsManager ads = AdsManager.Instance;
        // The banner is already in the recorded calls, having been requested during the start.
        Assert.Contains("ShowBanner", VoodooSauce.Calls);
        // A tower of one platform at a time keeps the half minute of frames cheap.
        Rebuild(90, 1);
        // Plays until the game clock passes 30.05 s, just past the half minute this test treats as
        // the start delay. The last argument never presses, so the ball only bounces.
        Program.Play(60, () => Time.time > 30.05f, () => false);
        ads.ShowInterstitialAfterDeath();
        ads.IncrementDeathCount();
        ads.ShowInterstitialAfterDeath();

        // Immune until the first ad, the time gate shows it; the next death waits for the counters.
        Assert.Single(VoodooSauce.Calls, call => call == "ShowInterstitial");
    }

    // D is a death, W a win, each followed by its interstitial check; the result marks the ads.
    [Theory]
    [InlineData("30/30/3/0", "DWDDDDD", "0100010")]
    [InlineData("Control 1", "DWDDDDD", "0001000")]
    [InlineData("No such cohort", "DWDDDDD", "0001000")]
    public void TheCohortPicksDeathsAndWinsOrGamesBetweenAds(string cohort, string games, string shown)
    {
        // Both the cohort and availability must be set before SetupABTests reads the cohort.
        VoodooSauce.PlayerCohort = cohort;
        VoodooSauce.InterstitialAvailable = true;
        AdsManager ads = AdsManager.Instance;
        ads.SetupABTests();
        // An available ad completes and ends the start immunity. From here on, each game in the
        // loop is judged only by the cohort's counters.
        ads.ShowInterstitial();
        string result = "";
        // Trace for "30/30/3/0": the win shows an ad at once, and the fourth death after it shows
        // the next. For "Control 1", and for an unknown name, only the fourth game shows one, so
        // an unknown name gets the Control 1 behaviour.
        foreach (char game in games)
        {
            int before = Interstitials();
            if (game == 'W')
            {
                ads.IncrementWinsCount();
                ads.ShowInterstitialAfterWin();
            }
            else
            {
                ads.IncrementDeathCount();
                ads.ShowInterstitialAfterDeath();
            }
            // Appends this game's ad count as a digit, so result lines up with games character by
            // character.
            result += Interstitials() - before;
        }

        Assert.Equal(shown, result);
    }

    [Fact]
    public void BeforeTheFirstAdNothingCountsAndNoAdShows()
    {
        AdsManager ads = AdsManager.Instance;
        ABTestPanel panel = PanelManager.Open<ABTestPanel>();
        // An unavailable ad does not complete, so it leaves the immunity on.
        ads.ShowInterstitial();
        VoodooSauce.InterstitialAvailable = true;
        ads.IncrementDeathCount();
        ads.IncrementWinsCount();
        ads.ShowInterstitialAfterWin();
        ads.ShowInterstitialAfterDeath();
        // The panel texts are only checked after a frame has run.
        Program.Frame();

        Assert.Equal(0, Interstitials());
        Assert.Equal("Ad Immunity: True", panel.AdImmunityText.text);
        // The count stays at 3 although a death was counted, because that death came while immune.
        Assert.Equal("Deaths Left: 3 (Immune)", panel.DeathsUntilNextAdText.text);

        // Once available, the ad completes and lifts the immunity. One death then takes the count
        // from 3 to 2.
        ads.ShowInterstitial();
        ads.IncrementDeathCount();
        Program.Frame();
        Assert.Equal("Ad Immunity: False", panel.AdImmunityText.text);
        Assert.Equal("Deaths Left: 2", panel.DeathsUntilNextAdText.text);
    }

    [Fact]
    public void TheAbTestPanelShowsTheNewCohortAndItsCounters()
    {
        ABTestPanel panel = PanelManager.Open<ABTestPanel>();
        VoodooSauce.PlayerCohort = "60/45/3";
        // The panel is expected to pick up the new cohort on this click, so PlayerCohort is set
        // before it.
        panel.OnAppleNewCohortClick();
        Program.Frame();

        Assert.Equal("60/45/3", panel.CohortName.text);
        Assert.Equal("Time Left: 59", panel.TimeUntilNextAdText.text);
        Assert.Equal("Games Left: 3 (Immune)", panel.GamesUntilNextAdText.text);
        // Under this cohort the deaths and wins counters are shown as N/A, while the time and
        // games counters are given.
        Assert.Equal("Deaths Left: N/A (Immune)", panel.DeathsUntilNextAdText.text);
        Assert.Equal("Wins Left: N/A (Immune)", panel.WinsUntilNextAdText.text);

        panel.OnCohortClick();
        Assert.Contains("ShowCohortDebugMenu", VoodooSauce.Calls);
    }

    [Theory]
    [InlineData(true, "ShowBanner ShowCrossPromo ShowCrossPromo ShowInterstitial ShowRewardedVideo Watched=False", false)]
    [InlineData(false, "HideBanner HideCrossPromo", true)]
    public void AdsOffHideBannerAndCrossPromoBlockInterstitialsAndGrantRewards(bool enabled, string calls, bool rewarded)
    {
        VoodooSauce.InterstitialAvailable = true;
        // Cleared here so the expected order holds only this test's own calls.
        VoodooSauce.Calls.Clear();
        AdsManager.Instance.SetAdsEnabled(enabled);
        PanelManager.Open<StartPanel>();
        AdsManager.Instance.ShowInterstitial();
        // Starts as the opposite of the expected value, so the assertion fails unless the callback
        // ran. With ads off the reward is granted without any rewarded video call; with ads on,
        // the video runs and its Watched=False result withholds the reward.
        bool granted = !rewarded;
        AdsManager.Instance.ShowRewardedVideo(watched => granted = watched);

        Assert.Equal(calls, string.Join(" ", VoodooSauce.Calls));
        Assert.Equal(rewarded, granted);
    }
}
