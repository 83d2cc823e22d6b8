/*
 * Death screen. On open it fills in score, best score, level and progress, and shows the revive
 * button only when a rewarded video is available. The button's timer drains over about four
 * seconds and then hides it. Closing restarts the game after an interstitial unless a completed
 * rewarded video revived the player, which clears shouldRestartGame before closing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Wooplex.Panels;

public class DiePanel : WooPanel
{
    public TextMeshProUGUI BestScoreText;
    public TextMeshProUGUI ScoreText;
    public TextMeshProUGUI CompleteAmountText;
    public TextMeshProUGUI LevelText;

    public Image TimerImage;

    public GameObject ReviveButton;

    private bool shouldRestartGame;

    #region Callbacks

    private void OnInit()
    {
    }

    private void OnOpen()
    {
        shouldRestartGame = true;

        ReviveButton.SetActive(VoodooSauce.IsRewardedVideoAvailable());

        TimerImage.fillAmount = 1;
        BestScoreText.text = "Best: " + ScoreManager.Instance.BestScore.ToString();
        ScoreText.text = ScoreManager.Instance.Score.ToString();
        // Progress is shown as a percentage capped at 99, so a failed run never reads 100; 45 of
        // 60 gives 75.
        float levelComplete = LevelManager.Instance.GetCurrentProgress() / LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress;
        levelComplete *= 100;
        levelComplete = Mathf.Clamp(levelComplete, 0, 99);
        CompleteAmountText.text = ((int)levelComplete).ToString() + "% COMPLETED";
        LevelText.text = "Level " + LevelManager.Instance.Level.ToString();
    }

    #endregion

    private void OnOpenEnd()
    {
    }

    private void OnClose()
    {
        if (shouldRestartGame)
        {
            AdsManager.Instance.ShowInterstitialAfterDeath();
            StackFallManager.Instance.RestartGame();
        }
    }

    private void OnCloseEnd()
    {
    }

    /// <summary>
    /// An unfinished video still closes the panel with shouldRestartGame true, so OnClose restarts
    /// the game.
    /// </summary>
    public void OnRewardComplete(bool complete)
    {
        if (complete)
        {
            Singleton<StackFallManager>.Instance.Revive();
            shouldRestartGame = false;
            Close();
        }
        else
        {
            Close();
        }
    }

    public void OnReviceButtonClick()
    {
        Singleton<AdsManager>.Instance.ShowRewardedVideo(OnRewardComplete);
    }

    private void PanelUpdate()
    {
        if (ReviveButton.activeSelf)
        {
            if (TimerImage.fillAmount > 0)
            {
                // The fill starts at 1 and loses deltaTime/4 each update, so it empties in about
                // four seconds.
                TimerImage.fillAmount -= Time.deltaTime / 4;
            }
            else
            {
                ReviveButton.SetActive(false);
            }
        }
    }
}
