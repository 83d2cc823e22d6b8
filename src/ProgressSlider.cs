/*
 * Base for level progress sliders. Initialize writes the current and next level into two labels,
 * e.g. 4 and 5. It runs on Start and on every OnLevelChange while the component is enabled.
 */
using UnityEngine;
using TMPro;

public abstract class ProgressSlider : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI currentLevelIndicator;
    [SerializeField] private TextMeshProUGUI nextLevelIndicator;

    public virtual void Initialize()
    {
        currentLevelIndicator.text = LevelManager.Instance.Level.ToString();
        nextLevelIndicator.text = (LevelManager.Instance.Level + 1).ToString();
    }

    protected virtual void Start()
    {
        Initialize();
    }

    protected virtual void OnEnable()
    {
        LevelManager.Instance.OnLevelChange.AddListener(Initialize);
    }

    protected virtual void OnDisable()
    {
        // Skips unsubscribing if the manager is already gone during teardown.
        if (LevelManager.Instance != null)
            LevelManager.Instance.OnLevelChange.RemoveListener(Initialize);
    }
}
