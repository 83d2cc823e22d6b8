/*
 * Checks the score panel's texts and popups as points come in, that several panels open and close,
 * and that the level complete panel closes itself.
 */
using System.Linq;
using TMPro;
using Wooplex.Panels;
using Xunit;

public class PanelTests : GameTest
{
    [Fact]
    public void ScorePanelShowsTheScoreTheBestAndPopups()
    {
        ScorePanel panel = PanelManager.GetPanel<ScorePanel>();
        // Pressing until two points gives two +1 popups. Setting the score to 0 updates the text,
        // but the best stays at 2.
        Program.Play(5, () => ScoreManager.Instance.Score >= 2, () => true);
        Assert.Equal("2", panel.ScoreText.text);
        Assert.Equal(new[] { "+1", "+1" }, panel.Content.GetComponentsInChildren<TextPopUp>().Select(popUp => popUp.GetComponent<TextMeshProUGUI>().text));

        ScoreManager.Instance.Score = 0;
        Assert.Equal("0", panel.ScoreText.text);
        Assert.Equal("Best: 2", panel.BestScoreText.text);
    }

    [Fact]
    public void TheOtherPanelsOpenAndClose()
    {
        OpensAndCloses<NearMissPanel>();
        OpensAndCloses<NoAdsPanel>();
        OpensAndCloses<SettingsPanel>();
        OpensAndCloses<TestButtonsPanel>();
    }

    [Fact]
    public void LevelCompletePanelClosesItselfOnceOpened()
    {
        LevelCompletePanel panel = PanelManager.Open<LevelCompletePanel>();
        Assert.Equal("LEVEL 1 COMPLETE!", panel.CompleteText.text);
        // The panel sets its text yet is already closed when Open returns.
        Assert.False(Program.IsOpen<LevelCompletePanel>());
    }

    private static void OpensAndCloses<T>() where T : WooPanel
    {
        PanelManager.Open<T>();
        Assert.True(Program.IsOpen<T>());
        PanelManager.Close<T>();
        Assert.False(Program.IsOpen<T>());
    }
}
