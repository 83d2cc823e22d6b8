/*
 * Panel whose button restarts the game through GameManager with an argument of 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Wooplex.Panels;

public class GamePanel : WooPanel
{
    public void RestartLevel()
    {
        GameManager.Instance.RestartGame(0);
    }
}
