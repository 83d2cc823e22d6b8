/*
 * Keeps the score and best-score labels in sync with ScoreManager events while enabled, and spawns
 * floating text pop-ups from one of two prefabs under Content. A pop-up is placed either at a
 * world point, converted to screen space through the main camera, or where the prefab's own
 * RectTransform puts it. Text, and optionally a color, is passed on through TextPopUp.ShowPopup.
 * Shorter overloads fix the type, and the parameterless ones use the texts "PERFECT!" and "+1".
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class ScorePanel : Wooplex.Panels.WooPanel
{
    public enum TextPopUpType
    {
        Score,
        Perfect
    }
    public RectTransform Content;
    public TextMeshProUGUI ScoreText;
    public TextMeshProUGUI BestScoreText;
    public TextPopUp ScorePopupTextPrefab;
    public TextPopUp PerfectPopupTextPrefab;
    
    private TextPopUp InstantiatePopUp(Vector3 worldPosition, TextPopUpType textPopUpType)
    {
        // An enum value other than Score or Perfect leaves textPopUp null, and the access after
        // the switch then throws NullReferenceException.
        TextPopUp textPopUp = null;
        switch (textPopUpType)
        {
            case TextPopUpType.Score:
                textPopUp = Instantiate(ScorePopupTextPrefab, Content);
                break;
            case TextPopUpType.Perfect:
                textPopUp = Instantiate(PerfectPopupTextPrefab, Content);
                break;
        }
            
        // The screen point is assigned as a world position. This lines up on a screen-space
        // overlay canvas, where world units are screen pixels. Camera.main must exist.
        textPopUp.GetComponent<RectTransform>().position = Camera.main.WorldToScreenPoint(worldPosition);

        return textPopUp;
    }

    public TextPopUp ShowTextPopUpAtWorldPosition(Vector3 worldPosition, TextPopUpType textPopUpType, string text, Color color)
    {
        TextPopUp textPopUp = InstantiatePopUp(worldPosition, textPopUpType);
        textPopUp.ShowPopup(text, color);
        
        return textPopUp;
    }

    /// <summary>
    /// Same as the colored overload, but the prefab's text color is kept.
    /// </summary>
    public TextPopUp ShowTextPopUpAtWorldPosition(Vector3 worldPosition, TextPopUpType textPopUpType, string text)
    {
        TextPopUp textPopUp = InstantiatePopUp(worldPosition, textPopUpType);
        textPopUp.ShowPopup(text);
        
        return textPopUp;
    }

    /// <summary>
    /// Unlike InstantiatePopUp, this does not reposition the pop-up, so it stays where the prefab
    /// places it under Content.
    /// </summary>
    public TextPopUp ShowTextPopUp(TextPopUpType textPopUpType, string text)
    {
        TextPopUp textPopUp = null;
        switch (textPopUpType)
        {
            case TextPopUpType.Score:
                textPopUp = Instantiate(ScorePopupTextPrefab, Content);
                break;
            case TextPopUpType.Perfect:
                textPopUp = Instantiate(PerfectPopupTextPrefab, Content);
                break;
        }

        textPopUp.ShowPopup(text);

        return textPopUp;
    }

    public TextPopUp ShowTextPopUpPerfectAtWorldPosition(Vector3 worldPosition, string text)
    {
        return ShowTextPopUpAtWorldPosition(worldPosition, TextPopUpType.Perfect, text);
    }

    public TextPopUp ShowTextPopUpScoreAtWorldPosition(Vector3 worldPosition, string text)
    {
        return ShowTextPopUpAtWorldPosition(worldPosition, TextPopUpType.Score, text);
    }

    public TextPopUp ShowTextPopUpPerfect(string text)
    {
        return ShowTextPopUp(TextPopUpType.Perfect, text);
    }

    public TextPopUp ShowTextPopUpScore(string text)
    {
        return ShowTextPopUp(TextPopUpType.Score, text);
    }

    public void ShowTextPopUpPerfect()
    {
        ShowTextPopUp(TextPopUpType.Perfect, "PERFECT!");
    }

    public void ShowTextPopUpScore()
    {
        ShowTextPopUp(TextPopUpType.Score, "+1");
    }

    private void OnScoreChange(int score)
    {
        ScoreText.text = score.ToString();
    }

    /// <summary>
    /// For example, 12 gives "Best: 12".
    /// </summary>
    private void OnBestScoreChange(int bestScore)
    {
        BestScoreText.text = "Best: " + bestScore;
    }

    /// <summary>
    /// The labels are not filled here, so they change only on the next event after the panel is
    /// enabled.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        ScoreManager.Instance.OnScoreChange.AddListener(OnScoreChange);
        ScoreManager.Instance.OnBestScoreChange.AddListener(OnBestScoreChange);
    }

    /// <summary>
    /// Skips unsubscribing if the manager is already gone during teardown.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        if (ScoreManager.Instance != null)
        {
            ScoreManager.Instance.OnScoreChange.RemoveListener(OnScoreChange);
            ScoreManager.Instance.OnBestScoreChange.RemoveListener(OnBestScoreChange);
        }
    }

}
