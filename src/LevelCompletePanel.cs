/*
 * When OnOpen runs, this panel writes the current level into a completion message, e.g. "LEVEL 3
 * COMPLETE!". It closes itself in OnOpenEnd.
 */
using UnityEngine;
using TMPro;

public class LevelCompletePanel : Wooplex.Panels.WooPanel
{
    public TextMeshProUGUI CompleteText;

    private void OnInit()
    {

    }

    private void OnOpen()
    {
        CompleteText.text = "LEVEL " + LevelManager.Instance.Level + " COMPLETE!";
    }

    private void OnOpenEnd()
    {
        Close();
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
