/*
 * Plays the ball against the tower and checks bounces, smashes, score popups, combos, beeps,
 * perfect charge, delayed death, near misses, revive and the finish. It reads the sounds recorded
 * by the audio source, the texts under the score panel, the open panels and the VoodooSauce calls.
 * SmashSafely is passed as the press condition: on each frame it makes the top platform good, so a
 * run can press without dying.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Wooplex.Panels;
using Xunit;

public class SmashTests : GameTest
{
    private SegmentBreakerBehaviour breaker => Object.FindObjectOfType<SegmentBreakerBehaviour>();
    private AudioSource audio => AudioManager.Instance.GetComponent<AudioSource>();

    /// <summary>
    /// A press that never meets an obstacle: the platform the ball falls on is made safe.
    /// </summary>
    public static bool SmashSafely()
    {
        StackFallManager.Instance.Segments[0].MakeGood();
        return true;
    }

    private string Played(string prefix)
    {
        // Joins, in play order, the clip names that start with the prefix, e.g. "Beep 0 Beep 1".
        return string.Join(" ", audio.PlayedClips.Where(clip => clip.name.StartsWith(prefix)).Select(clip => clip.name));
    }

    private static string Popups()
    {
        return string.Join(" ", PanelManager.GetPanel<ScorePanel>().Content.GetComponentsInChildren<TextMeshProUGUI>().Select(text => text.text));
    }

    [Fact]
    public void BallBouncesWhenNotPressed()
    {
        Transform ball = breaker.transform;
        // Stops at the first vibration, then runs one more frame. By then the ball is squashed and
        // moving up.
        Program.Play(2, () => Handheld.VibrationCount > 0, () => false);
        Program.Frame();

        Assert.NotEmpty(Played("Jump"));
        Assert.NotEqual(Vector3.one, ball.localScale);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.y > 0);
    }

    [Fact]
    public void PressSmashesPlatformsAndScores()
    {
        SegmentBehaviour top = StackFallManager.Instance.Segments[0];
        Program.Press();
        // The press itself closes the start panel and turns on the dash camera.
        Assert.False(Program.IsOpen<StartPanel>());
        Assert.True(StackFallManager.Instance.DashFollowCamera.activeSelf);

        Program.Play(2, () => ScoreManager.Instance.Score > 0, SmashSafely);

        Assert.Equal(1, ScoreManager.Instance.Score);
        Assert.Equal("+1", Popups());
        Assert.Equal("Beep 0", Played("Beep"));
        Assert.Equal(1, LevelManager.Instance.GetCurrentProgress());
        Assert.Equal("1", PanelManager.GetPanel<PerfectPanel>().HitCountText.text);
        // The broken top platform compares equal to null from here on.
        Assert.True(top == null);
        Program.Release();
        Assert.False(StackFallManager.Instance.DashFollowCamera.activeSelf);
    }

    [Theory]
    [InlineData(1, 1 / 60f, "+1 +1 +1 +1", "Beep 0 Beep 0 Beep 1 Beep 1")]
    [InlineData(50, 1 / 60f, "+1 +2 +2 +3", "Beep 0 Beep 0 Beep 1 Beep 1")]
    [InlineData(50, 0.003f, "+1 +2 +2 +2", "Beep 0")]
    public void BreaksScoreByLevelAndComboAndShareABeepWithin10Ms(int level, float frameTime, string popups, string beeps)
    {
        LevelManager.Instance.Level = level;
        // The restart builds the tower for the level just set.
        GameManager.Instance.RestartGame(0);
        for (int i = 0; i < 4; i++)
        {
            StackFallManager.Instance.Segments[0].Break();
            Host.Frame(frameTime);
        }

        Assert.Equal(popups, Popups());
        Assert.Equal(beeps, Played("Beep"));
    }

    [Fact]
    public void PerfectChargeFillsDrainsAndMakesTheNextPlatformsSafe()
    {
        Rebuild(90, 5);
        Image fill = PanelManager.GetPanel<PerfectPanel>().FillImage;
        // Half a second of safe pressing charges the fill. After release, the fill must drain
        // during the next half second but not reach zero.
        Program.Play(0.5f, () => false, SmashSafely);
        float charge = fill.fillAmount;
        Program.Release();
        Program.Play(0.5f, () => false, () => false);
        Assert.InRange(fill.fillAmount, 0.01f, charge - 0.01f);

        bool safe = false;
        // Checked at the moment the perfect ends: every built platform has no obstacles, and
        // destroy animations are still running.
        PerfectManager.Instance.OnPerfectEnd.AddListener(() => safe = StackFallManager.Instance.Segments.TrueForAll(segment => TowerTests.Obstacles(segment) == 0)
            && Object.FindObjectsOfType<DestroyAnimationBehaviour>().Length > 0);
        Program.Play(10, () => safe, SmashSafely);

        Assert.True(safe);
        Assert.Contains("PERFECT!", Popups());
        Assert.Equal("Perfect", Played("Perfect"));
        // A second later every destroy animation has finished.
        Program.Play(1, () => false, () => false);
        Assert.Empty(Object.FindObjectsOfType<DestroyAnimationBehaviour>());
    }

    [Fact]
    public void ObstacleHitWhilePressedKillsAfterADelay()
    {
        // Pressing without protection until an obstacle hit leaves a death pending.
        Program.Play(10, () => breaker.HasDelayedDeath, () => true);
        int vibrations = Handheld.VibrationCount;
        float hitAt = Time.time;
        Program.Play(0.5f, () => Program.IsOpen<DiePanel>(), () => true);
        // The die panel must open within 15 ms of DelayedDeathTime after the hit.
        Assert.InRange(Time.time - hitAt, breaker.DelayedDeathTime - 0.015f, breaker.DelayedDeathTime + 0.015f);

        DiePanel die = PanelManager.GetPanel<DiePanel>();
        StackFallManager manager = StackFallManager.Instance;
        Assert.Equal("2 2% COMPLETED Best: 2", die.ScoreText.text + " " + die.CompleteAmountText.text + " " + die.BestScoreText.text);
        Assert.Equal("Level 1", die.LevelText.text);
        // No rewarded video is available by default, so revive is not offered.
        Assert.False(die.ReviveButton.activeSelf);
        Assert.Equal(GameState.Pause, GameManager.Instance.State);
        Assert.Equal(1, manager.DieParticles.PlayCount);
        Assert.Equal(1, manager.PositiveDieParticles.PlayCount);
        Assert.Equal("Death", Played("Death"));
        Assert.Equal(vibrations + 1, Handheld.VibrationCount);
    }

    [Fact]
    public void ReleaseDuringAPendingDeathIsANearMiss()
    {
        Program.Play(10, () => breaker.HasDelayedDeath, () => true);
        // Releasing while the death is pending averts it. The next frame rescales the perfect
        // panel's background.
        Program.Release();
        Program.Frame();
        Assert.NotEqual(Vector3.one, PanelManager.GetPanel<PerfectPanel>().BackgroundImage.transform.localScale);

        Program.Play(0.5f, () => false, () => false);
        Assert.False(StackFallManager.Instance.IsDead);
        Assert.False(Program.IsOpen<DiePanel>());
    }

    [Fact]
    public void ReviveIsOfferedForFourSecondsAndPlayGoesOn()
    {
        Rebuild(90, 5);
        VoodooSauce.RewardedVideoAvailable = true;
        VoodooSauce.RewardedVideoWatched = true;
        DiePanel die = PanelManager.GetPanel<DiePanel>();
        Program.Play(10, () => Program.IsOpen<DiePanel>(), () => true);
        Assert.True(die.ReviveButton.activeSelf);
        Program.Release();
        // A watched video revives: the die panel closes, play goes on and more points come before
        // the next death.
        die.OnReviceButtonClick();

        Assert.Contains("ShowRewardedVideo Watched=True", VoodooSauce.Calls);
        Assert.False(Program.IsOpen<DiePanel>());
        Assert.True(Program.IsOpen<PerfectPanel>());
        int score = ScoreManager.Instance.Score;
        Program.Play(10, () => Program.IsOpen<DiePanel>(), () => true);
        Assert.True(ScoreManager.Instance.Score > score);

        float diedAt = Time.time;
        // After that next death, the revive button stays up for about four seconds.
        Program.Play(5, () => !die.ReviveButton.activeSelf, () => false);
        Assert.InRange(Time.time - diedAt, 3.95f, 4.05f);
    }

    [Fact]
    public void ReachingTheFinishCompletesTheLevelOnce()
    {
        // A short tower whose platforms are all made good lets the ball fall straight to the
        // finish.
        Rebuild(5, 30);
        StackFallManager.Instance.Segments.ForEach(segment => segment.MakeGood());
        StackFallManager manager = StackFallManager.Instance;
        Program.Play(5, () => manager.FinishCamera.activeSelf, () => true);
        Program.Release();

        Assert.Equal("LEVEL 1 COMPLETE!", PanelManager.GetPanel<LevelCompletePanel>().CompleteText.text);
        Assert.Equal("Level Complete", Played("Level"));
        float reachedAt = Time.time;
        Program.Play(2, () => Program.IsOpen<LevelPassedPanel>(), () => false);
        // The passed panel opens about one second after the finish is reached.
        Assert.InRange(Time.time - reachedAt, 0.95f, 1.05f);
        // A further second must not repeat the completion events, which are expected once each.
        Program.Play(1, () => false, () => false);
        Assert.Single(VoodooSauce.Calls, call => call.StartsWith("TrackCustomEvent Level Complete Level=1"));
        Assert.Single(VoodooSauce.Calls, call => call.StartsWith("OnGameFinished Complete=True"));

        PanelManager.GetPanel<LevelPassedPanel>().OnCloseClick();
        Assert.Equal(2, LevelManager.Instance.Level);
        Assert.True(Program.IsOpen<StartPanel>());
        Assert.False(manager.FinishCamera.activeSelf);
        // Closing moves to level 2 with a new tower of 15 platforms and the finish camera off.
        Assert.Equal(15, StackFallManager.Instance.Segments.Count);
    }
}
