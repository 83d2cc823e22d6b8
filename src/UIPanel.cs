/*
 * In-game UI bar whose audio button mirrors AudioManager.MusicMuted. OnOpen sets the button, and
 * TurnOnOffMusic toggles the Master and Music mute states and then refreshes it. The remaining
 * buttons log a message, and one of them also shows the leaderboard.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class UIPanel : Wooplex.Panels.WooPanel
{
    public ToggleButtonBehaviour AudioButton;
    private void OnOpen()
    {
        AudioButton.SetToggle(AudioManager.Instance.MusicMuted);
    }

    public void TurnOnOffMusic()
    {
        AudioManager.Instance.ToggleMute(AudioManager.AudioType.Master);
        AudioManager.Instance.ToggleMute(AudioManager.AudioType.Music);
        AudioButton.SetToggle(AudioManager.Instance.MusicMuted);
    }

    public void OpenGameCenter()
    {
        Debug.Log("Call OpenGameCenter");
        LeaderboardManager.Instance.ShowLeaderboard();
    }

    public void RestorePurchases()
    {
        Debug.Log("Call RestorePurchases");
    }

    public void NoAds()
    {
        Debug.Log("Call NoAds");
    }
}
