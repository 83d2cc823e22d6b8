/*
 * Walks the game through a death, level changes, delayed restarts and the menu, then checks the
 * level, score, state and open panels. Each new game is seen as an OnGameStarted in the
 * VoodooSauce calls. Games() counts those calls, so the game from the start makes the base count 1
 * and each restart adds one.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Wooplex.Panels;
using Xunit;

public class FlowTests : GameTest
{
    [Fact]
    public void ClosingTheDiePanelStartsANewGameAtTheSameLevel()
    {
        VoodooSauce.InterstitialAvailable = true;
        LevelManager.Instance.GoToNextLevel();
        // The play stops when the die panel opens. It presses once some score is made or when
        // Program.Careful answers true, and the press is released before the panel is closed.
        Program.Play(60, () => Program.IsOpen<DiePanel>(), () => ScoreManager.Instance.Score > 0 || Program.Careful());
        Program.Release();
        int score = ScoreManager.Instance.Score;
        // Cleared so the expected list holds only what the two closes add.
        VoodooSauce.Calls.Clear();

        PanelManager.Close<DiePanel>();
        // The second close must add nothing: there is one fail event and one game end in the list,
        // not two.
        PanelManager.Close<DiePanel>();

        // Level=2 because GoToNextLevel ran before the play. The new game starts at that same
        // level with score 0.
        Assert.Equal(new[] { "TrackCustomEvent Level Fail Level=2 Score=" + score, "OnGameFinished Complete=False Score=" + score,
            "OnGameStarted", "ShowCrossPromo" }, VoodooSauce.Calls);
        Assert.True(score > 0 && Program.IsOpen<StartPanel>());
        Assert.Equal((0, 2, GameState.Game), (ScoreManager.Instance.Score, LevelManager.Instance.Level, GameManager.Instance.State));
    }

    [Fact]
    public void LevelProgressPanelShowsTheProgressAndLevelsAndItsButtonsChangeThem()
    {
        LevelProgressPanel panel = PanelManager.GetPanel<LevelProgressPanel>();
        StageProgressSlider slider = panel.GetComponentInChildren<StageProgressSlider>();
        // Presses until progress reaches 2. The slider then labels levels 1 and 2 and has two
        // filled images.
        Program.Play(5, () => LevelManager.Instance.GetCurrentProgress() >= 2, () => true);
        Assert.Equal(new[] { "1", "2" }, slider.GetComponentsInChildren<TextMeshProUGUI>().Select(text => text.text));
        Assert.Equal(2, Filled(slider));

        panel.ResetLevel();
        Assert.Equal(0, Filled(slider));

        // The next level relabels the slider 2 and 3 once a frame has run. Its restart makes the
        // games count 2.
        panel.GoToNextLevel();
        Program.Frame();
        Assert.Equal(new[] { "2", "3" }, slider.GetComponentsInChildren<TextMeshProUGUI>().Select(text => text.text));
        Assert.Equal(100, slider.GetComponentsInChildren<Image>().Length);
        Assert.Equal(2, Games());
    }

    [Theory]
    [InlineData(0, 1, 1)]
    [InlineData(2, 2, 4)]
    public void PreviousLevelGoesNoLowerThanOne(int nextClicks, int level, int games)
    {
        LevelProgressPanel panel = PanelManager.GetPanel<LevelProgressPanel>();
        for (int i = 0; i < nextClicks; i++)
        {
            panel.GoToNextLevel();
        }
        panel.GoToPreviousLevel();
        Assert.Equal(level, LevelManager.Instance.Level);
        Assert.Equal(games, Games());
    }

    [Theory]
    [InlineData(GameState.BeforeStart, 2)]
    [InlineData(GameState.Pause, 1)]
    public void ALevelChangeRestartsOnlyBeforeStartOrWhilePlaying(GameState state, int games)
    {
        // A level change in BeforeStart restarts (count 2). In Pause it does not (count stays 1).
        GameManager.Instance.State = state;
        LevelManager.Instance.GoToNextLevel();
        Assert.Equal(games, Games());
    }

    [Fact]
    public void RestartWithADelayWaits()
    {
        // One-second delay: half a second in there is still one game, and after another second
        // there are two.
        GameManager.Instance.RestartGame(1);
        Program.Play(0.5f, () => false, () => false);
        Assert.Equal(1, Games());
        Program.Play(1, () => false, () => false);
        Assert.Equal(2, Games());
    }

    [Fact]
    public void MenuEndsTheGameAndOpensGamePanelWhichRestartsTheLevel()
    {
        // Start on the menu ends the running game and opens the game panel. The panel's restart
        // sets Game again and starts the second game.
        PanelManager.Open<MenuPanel>().OnStartGameClick();
        Assert.Equal(GameState.End, GameManager.Instance.State);
        Assert.True(Program.IsOpen<GamePanel>());

        PanelManager.GetPanel<GamePanel>().RestartLevel();
        Assert.Equal(GameState.Game, GameManager.Instance.State);
        Assert.Equal(2, Games());
    }

    private static int Filled(StageProgressSlider slider)
    {
        // An image counts as filled when its alpha is above 0.6.
        return slider.GetComponentsInChildren<Image>().Count(image => image.color.a > 0.6f);
    }

    private static int Games()
    {
        return VoodooSauce.Calls.Count(call => call == "OnGameStarted");
    }
}
