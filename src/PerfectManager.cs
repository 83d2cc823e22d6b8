/*
 * Builds a perfect charge from progress reported to UpdatePerfect, and once the charge reaches
 * perfectTime it runs a coroutine that breaks segments down the tower. OnGameAwake resets the
 * charge, opens PerfectPanel and derives perfectDistance from the level's required progress.
 * Update passes the charge ratio to the panel each frame. OnPerfectStart and OnPerfectEnd bracket
 * each run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Wooplex.Panels;

public class PerfectManager : Singleton<PerfectManager>
{
    public AudioClip PerfectSound;
    public GameObject DestroyAnimationPrefab;

    private PerfectPanel perfectPanel;
    private float currentPerfectTime;
    private float perfectDistance;
    private bool isPerformingPerfect = false;

    private bool isPerfectEnabled;

    private float MinPerfectDistance = 60;
    private float MaxPerfectDistance = 120;

    private float DistanceToProgressRatio = 0.33f;

    private float perfectTime = 1f;

    private void Awake()
    {
        perfectPanel = PanelManager.GetPanel<PerfectPanel>();
    }

    private void OnEnable()
    {
        GameManager.Instance.OnGameAwake.AddListener(OnGameAwake);
    }

    private void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnGameAwake.RemoveListener(OnGameAwake);
        }
    }

    public float GetPerfectDistance()
    {
        return perfectDistance;
    }

    public bool IsReady()
    {
        return currentPerfectTime >= perfectTime;
    }

    private void OnGameAwake()
    {
        currentPerfectTime = 0;
        PanelManager.Open<PerfectPanel>();

        // For example, required progress 150 gives 49.5, clamped up to 60, and 500 gives 165,
        // clamped down to 120.
        perfectDistance = LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress * DistanceToProgressRatio;
        perfectDistance = Mathf.Clamp(perfectDistance, MinPerfectDistance, MaxPerfectDistance);
    }

    public void UpdatePerfect(float progress)
    {
        // Progress is added unchecked, so a negative value drains the charge; UpdatePerfectPanel
        // floors it at zero.
        currentPerfectTime += progress;

        if (IsReady())
        {
            PerformPerfect();
        }
    }

    private void PerformPerfect()
    {
        // While a run is active, further ready calls do nothing, although the charge keeps
        // growing.
        if (!isPerformingPerfect)
        {
            ScorePanel scorePanel = PanelManager.GetPanel<ScorePanel>();
            scorePanel.ShowTextPopUpPerfect();

            // The charge is passed as the volume, so the clip plays at a volume of at least 1 here.
            AudioManager.Instance.PlayOneShot(PerfectSound, AudioManager.AudioType.SFX, currentPerfectTime);
            perfectPanel.HideText();
            perfectPanel.HideImages();

            // The panel's hit count is taken and zeroed before the run starts.
            int hitCount = perfectPanel.HitCount;
            perfectPanel.HitCount = 0;
            StartCoroutine(PerfectCoroutine(hitCount));
        }
    }

    private void Perfect(GameObject segment, bool shouldUseGradient = false, float whiteAmount = 1f)
    {
        // Plain calls are ignored during a run, while the run's own gradient calls always pass.
        if (!shouldUseGradient && isPerformingPerfect)
        {
            return;
        }

        var destroyAnimation = Instantiate(DestroyAnimationPrefab);
        destroyAnimation.transform.position = segment.transform.position;
        destroyAnimation.transform.rotation = segment.transform.rotation;
        destroyAnimation.GetComponent<DestroyAnimationBehaviour>().ShouldUseGradient = shouldUseGradient;
        destroyAnimation.GetComponent<DestroyAnimationBehaviour>().WhiteAmount = whiteAmount;
    }

    private IEnumerator PerfectCoroutine(int amount)
    {
        isPerformingPerfect = true;

        List<SegmentBehaviour> segments = StackFallManager.Instance.Segments;
        segments.RemoveAll(el => el == null);
        // Nulls are removed first, then the list is sorted by height, highest first, so the walk
        // starts at the top segment.
        segments.Sort((el1, el2) => el2.transform.position.y.CompareTo(el1.transform.position.y));

        OnPerfectStart.Invoke();

        if (segments.Count > 0)
        {
            SegmentBehaviour nextSegment = segments[0];
            int hitCount = 0;

            // Follows the NextSegment chain for at most 40 segments, one per physics step. The
            // white amount falls by 0.1 per hit, giving 1, 0.9 and so on down to 0.1 on the tenth
            // hit, then 0 and below.
            while (nextSegment != null && hitCount < 40)
            {
                Perfect(nextSegment.gameObject, true, 1f - hitCount / 10f);
                nextSegment.MakeGood();
                nextSegment = nextSegment.NextSegment;
                hitCount++;

                yield return new WaitForFixedUpdate();
            }
        }

        // The charge is cleared only when it is still near full at the end of the run.
        if(currentPerfectTime > 0.99f)
        {
            currentPerfectTime = 0;
        }

        OnPerfectEnd.Invoke();

        isPerformingPerfect = false;
    }

    private void UpdatePerfectPanel()
    {
        currentPerfectTime = Mathf.Max(0, currentPerfectTime);

        // The panel stops updating only while the charge is full and either a run is active or
        // isPerfectEnabled is set.
        if ((!isPerformingPerfect && !isPerfectEnabled) || currentPerfectTime < perfectTime)
        {
            perfectPanel.UpdatePerfect(currentPerfectTime / perfectTime);
        }
    }

    private void Update()
    {
        UpdatePerfectPanel();
    }

    public UnityEvent OnPerfectStart = new UnityEvent();
    public UnityEvent OnPerfectEnd = new UnityEvent();
}
