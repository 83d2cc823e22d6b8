/*
 * Checks the state right after the start: the game running, a tower built, the time scale a
 * thirtieth of the way from 0.8 to 1, the start, score and perfect panels open, and a game
 * started.
 */
using UnityEngine;
using Wooplex.Panels;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartBuildsTheLevelsTowerAndShowsThePanels()
    {
        Assert.Equal(GameState.Game, GameManager.Instance.State);
        Assert.NotEmpty(StackFallManager.Instance.Segments);
        Assert.Equal(Mathf.Lerp(0.8f, 1, 1 / 30f), Time.timeScale);
        Assert.True(Program.IsOpen<StartPanel>() && Program.IsOpen<ScorePanel>() && Program.IsOpen<PerfectPanel>());
        Assert.Contains("OnGameStarted", VoodooSauce.Calls);
    }
}
