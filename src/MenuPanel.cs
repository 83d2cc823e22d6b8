/*
 * Menu screen. It ends the current game when OnOpen runs and opens GamePanel from its start
 * button.
 */
using UnityEngine;
using Wooplex.Panels;

public class MenuPanel : WooPanel
{
    private GameManager gameManager { get { return GameManager.Instance; } }
    private void OnOpen()
    {
        gameManager.EndGame();
    }

    public void OnStartGameClick()
    {
        PanelManager.Open<GamePanel>();
    }
}
