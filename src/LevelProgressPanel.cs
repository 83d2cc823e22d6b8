/*
 * Shows the current level's progress in one of two slider styles chosen by progressSliderType.
 * Awake activates the chosen slider and hides the other, and Fill forwards a value only to the
 * slider of that type. While enabled, the panel listens to LevelManager.OnProgressChange and
 * refills with current progress divided by required progress. Buttons reset progress or move
 * between levels through LevelManager.
 */
using UnityEngine;
using Wooplex.Panels;

public class LevelProgressPanel : WooPanel
{
    public enum ProgressSliderType
    {
        Stage,
        Fill
    }

    [SerializeField] private ProgressSliderType progressSliderType;

    [SerializeField] private StageProgressSlider stageProgressSlider;
    [SerializeField] private FillProgressSlider fillProgressSlider;

    public void ResetLevel()
    {
        LevelManager.Instance.AddProgress(-10000000000f);
        LevelManager.Instance.ResetProgressByLevel();
    }

    public void GoToNextLevel()
    {
        LevelManager.Instance.GoToNextLevel();
    }

    public void GoToPreviousLevel()
    {
        LevelManager.Instance.GoToPreviousLevel();
    }

    public void Fill(float value)
    {
        switch (progressSliderType)
        {
            case ProgressSliderType.Stage:
                stageProgressSlider.Fill = value;
                break;

            case ProgressSliderType.Fill:
                fillProgressSlider.Fill = value;
                break;
        }
    }

    private void FillFromLevelManager()
    {
        // For example, progress 3 of a required 4 gives 0.75. Both slider Fill setters then clamp
        // the value to 0..1.
        Fill(LevelManager.Instance.GetCurrentProgress() / LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress);
    }

    /// <summary>
    /// The visible slider is chosen only here, while Fill reads progressSliderType on every call.
    /// </summary>
    protected override void Awake()
    {
        switch (progressSliderType)
        {
            case ProgressSliderType.Stage:
                stageProgressSlider.gameObject.SetActive(true);
                fillProgressSlider.gameObject.SetActive(false);
                break;

            case ProgressSliderType.Fill:
                stageProgressSlider.gameObject.SetActive(false);
                fillProgressSlider.gameObject.SetActive(true);
                break;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The subscription lasts only while enabled, so a disabled panel is not refilled.
        LevelManager.Instance.OnProgressChange.AddListener(FillFromLevelManager);
    }

    /// <summary>
    /// Instance is checked because during teardown the manager may already be gone when this panel
    /// is disabled.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        if (LevelManager.Instance != null)
            LevelManager.Instance.OnProgressChange.RemoveListener(FillFromLevelManager);
    }

}
