/*
 * Start screen. It shows the cross-promo while open and hides it in OnClose. Its buttons show the
 * level-complete text and the leaderboard.
 */
using UnityEngine;
using TMPro;

public class StartPanel : Wooplex.Panels.WooPanel
{
    public TextMeshProUGUI LevelCompleteText;
    public GameObject CrossPromoGameObject;

    private void OnInit()
    {

    }

    public void ShowLevelCompleteText()
    {
        LevelCompleteText.enabled = true;
    }

    public void ShowLeaderboard()
    {
        LeaderboardManager.Instance.ShowLeaderboard();
    }

    private void OnOpen()
    {
        AdsManager.Instance.ShowCrossPromo();
    }

    private void OnOpenEnd()
    {

    }

    private void OnClose()
    {
        AdsManager.Instance.HideCrossPromo();
    }

    private void OnCloseEnd()
    {

    }

    private void PanelUpdate()
    {

    }

}
