/*
 * Win screen. OnOpen fills the best score, score and level texts from ScoreManager and
 * LevelManager. The close button closes the panel, requests an interstitial, advances the level
 * and opens StartPanel.
 */
using UnityEngine;
using TMPro;

public class LevelPassedPanel : Wooplex.Panels.WooPanel
{
    public TextMeshProUGUI BestScoreText;
    public TextMeshProUGUI ScoreText;
    public TextMeshProUGUI CompleteAmountText;
    public TextMeshProUGUI LevelText;

    private void OnInit()
    {

    }

    private void OnOpen()
    {
        BestScoreText.text = "Best: " + ScoreManager.Instance.BestScore;
        ScoreText.text = ScoreManager.Instance.Score.ToString();
        // The level is read when the panel opens, before OnCloseClick advances it, so it shows the
        // level just finished.
        LevelText.text = "Level " + LevelManager.Instance.Level + " COMPLETED";
    }

    private void OnOpenEnd()
    {
    }
    public void OnCloseClick()
    {
        Close();
        AdsManager.Instance.ShowInterstitialAfterWin();
        StackFallManager.Instance.GoToNextLevel();
        Wooplex.Panels.PanelManager.Open<StartPanel>();
    }
    private void OnClose()
    {

    }

    private void OnCloseEnd()
    {

    }

    private void PanelUpdate()
    {

    }
}
