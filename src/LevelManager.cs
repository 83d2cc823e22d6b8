using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Progress counts the platforms broken in the level; a level's requirement is the number of
/// platforms in its tower.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    public int Level = 1;

    public float MinRequiredProgress = 90;
    public float RequiredProgressPerLevel = 10;
    public float MaxRequiredProgress = 300;

    public UnityEvent OnLevelChange = new UnityEvent();
    public UnityEvent OnProgressChange = new UnityEvent();

    private float progress;

    public LevelProgressRequirement CurrentLevelProgressRequirement
    {
        get
        {
            // Made from the level each time, so it is valid before any reset: 90 on level 1, 100
            // on level 2, at most 300.
            float required = Mathf.Min(MinRequiredProgress + (Level - 1) * RequiredProgressPerLevel, MaxRequiredProgress);
            return new LevelProgressRequirement { RequiredProgress = required };
        }
    }

    public float GetCurrentProgress()
    {
        return progress;
    }

    public void AddProgress(float amount)
    {
        progress = Mathf.Max(progress + amount, 0);
        OnProgressChange.Invoke();
    }

    public void ResetProgressByLevel()
    {
        progress = 0;
        OnProgressChange.Invoke();
    }

    public void GoToNextLevel()
    {
        ChangeLevel(Level + 1);
    }

    public void GoToPreviousLevel()
    {
        if (Level > 1)
        {
            ChangeLevel(Level - 1);
        }
    }

    private void ChangeLevel(int level)
    {
        Level = level;
        progress = 0;
        OnLevelChange.Invoke();
        OnProgressChange.Invoke();
    }
}
