using Wooplex.Panels;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartBuildsTheLevelsTowerAndShowsThePanels()
    {
        Assert.Equal(GameState.Game, GameManager.Instance.State);
        Assert.NotEmpty(StackFallManager.Instance.Segments);
        Assert.True(Program.IsOpen<StartPanel>() && Program.IsOpen<ScorePanel>() && Program.IsOpen<PerfectPanel>());
        Assert.Contains("OnGameStarted", VoodooSauce.Calls);
    }
}
