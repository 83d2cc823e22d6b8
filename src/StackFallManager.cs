/*
 * Drives a round. Start starts the game, OnGameAwake resets progress, segments and the score
 * multiplier and sets the time scale, and OnGameStart builds the tower. BreakSegment scores and
 * raises OnSegmentBroke. Die and CompleteLevel each act once per run through IsDead and
 * IsCompletingLevel, opening DiePanel or the level-complete panels. DiePanel then calls Revive or
 * RestartGame, and GoToNextLevel clears the completion flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Wooplex.Panels;

public class StackFallManager : Singleton<StackFallManager>
{
    public AudioPack Beeps;
    public AudioClip DeathSound;
    public AudioClip LevelCompleteSound;

    public ParticleSystem PositiveDieParticles;
    public ParticleSystem DieParticles;

    public SegmentEvent OnSegmentBroke = new SegmentEvent();
    public SegmentEvent OnFinishReached = new SegmentEvent();
    public SegmentEvent OnDie = new SegmentEvent();
    public UnityEvent OnRevive = new UnityEvent();

    /// <summary>
    /// Shared list that PerfectManager prunes and sorts before its run.
    /// </summary>
    public List<SegmentBehaviour> Segments = new List<SegmentBehaviour>();

    public GameObject FinishCamera;
    public GameObject DashFollowCamera;
    public CameraTargetBehaviour CameraTarget;

    public GenerationManager GenerationManager;

    private InputPanel inputPanel;

    /// <summary>
    /// Counts scored breaks during one press; it is reset when input starts and when the game
    /// wakes.
    /// </summary>
    private int scoreMultiplier = 1;

    private float previousAddScoreTime = 0;

    public int NumberOfWinsBeforeInterstitial = 1;
    public int NumberOfDeathsBeforeInterstitial = 1;

    public bool IsCompletingLevel;
    public bool IsDead;

    public int DeathsCount;
    public int WinsCount;

    private void Awake()
    {
        // Fetched in Awake so that OnEnable, which runs after it, can subscribe to the input
        // events.
        inputPanel = PanelManager.GetPanel<InputPanel>();
    }

    private void Start()
    {
        GameManager.Instance.StartGame();
    }

    private void PlayExplodeParticles(Vector3 position)
    {
        DieParticles.GetComponent<Renderer>().sharedMaterial.color = SkinsManager.Instance.ActiveSkin.GetColor(SkinColorType.Ball);
        DieParticles.transform.position = position;
        DieParticles.Play();
    }

    private void TrackLevelFailEvent()
    {
        var eventData = new Dictionary<string, object>();
        eventData.Add("Level", LevelManager.Instance.Level);
        eventData.Add("Score", ScoreManager.Instance.Score);
        VoodooSauce.TrackCustomEvent("Level Fail", eventData);

        VoodooSauce.OnGameFinished(false, ScoreManager.Instance.Score);
    }

    private void TrackLevelCompleteEvent()
    {
        var eventData = new Dictionary<string, object>();
        eventData.Add("Level", LevelManager.Instance.Level);
        eventData.Add("Score", ScoreManager.Instance.Score);
        VoodooSauce.TrackCustomEvent("Level Complete", eventData);

        VoodooSauce.OnGameFinished(true, ScoreManager.Instance.Score);
    }

    public void Die(Vector3 position)
    {
        // Further calls do nothing until OnGameAwake or Revive clears the flag, so a death is
        // counted only once.
        if (IsDead)
        {
            return;
        }

        AdsManager.Instance.IncrementDeathCount();

        IsDead = true;

        OnDie.Invoke(position);

        // PerfectPanel is closed here and reopened by Revive.
        PanelManager.Open<DiePanel>();
        PanelManager.Close<PerfectPanel>();

        GameManager.Instance.PauseGame();

        PositiveDieParticles.Play();
        PlayExplodeParticles(position);
        AudioManager.Instance.PlayOneShot(DeathSound, AudioManager.AudioType.SFX);
        HapticManager.Instance.Vibrate(HapticManager.FeedbackType.Heavy);
    }

    public void RestartGame()
    {
        // The fail event is sent on restart rather than at death, so a revived death reports no
        // failure.
        TrackLevelFailEvent();

        ScoreManager.Instance.Score = 0;

        LevelManager.Instance.ResetProgressByLevel();

        GameManager.Instance.RestartGame(0);

        PanelManager.Open<StartPanel>();
    }

    public void Revive()
    {
        // Revive clears the flag, resumes and reopens the perfect panel that Die closed; listeners
        // of OnRevive restore the play state.
        IsDead = false;
        GameManager.Instance.ResumeGame();
        PanelManager.Open<PerfectPanel>();
        OnRevive.Invoke();
    }

    private void AddScore(bool playFeedback = true)
    {
        // For example, multiplier 1 at level 10 gives 0.01 * 10 + 1 = 1.1, which is cast to 1.
        // Multiplier 50 gives 6. From 100 up the result is level + 1, capped at level, and at
        // level 1 the award is always 1.
        float chanceToGetBonus = Mathf.Min(scoreMultiplier / 100f, 1);
        float multiplier = chanceToGetBonus * LevelManager.Instance.Level + 1;
        multiplier = (int)Mathf.Min(LevelManager.Instance.Level, multiplier);

        ScoreManager.Instance.IncreaseScore((int)multiplier);
        // Multipliers 1 and 2 map to clip 0, and 3 and 4 to clip 1. The cap of Length - 2 keeps
        // the last clip unused.
        int index = (scoreMultiplier - 1) / 2;
        index = Mathf.Clamp(index, 0, Beeps.Clips.Length - 2);
        // Breaks less than 0.01 s after the last feedback still score, but they get no sound and
        // do not raise the multiplier.
        if (playFeedback && Time.time - previousAddScoreTime > 0.01f)
        {
            AudioManager.Instance.PlayOneShot(Beeps.Clips[index], AudioManager.AudioType.SFX);
            HapticManager.Instance.Vibrate(HapticManager.FeedbackType.Perfect);

            previousAddScoreTime = Time.time;

            scoreMultiplier++;
        }

        ScorePanel scorePanel = PanelManager.GetPanel<ScorePanel>();
        scorePanel.ShowTextPopUpScore("+" + multiplier.ToString());
    }

    private IEnumerator CompleteLevelCoroutine()
    {
        IsCompletingLevel = true;
        PanelManager.Open<LevelCompletePanel>();

        FinishCamera.SetActive(true);
        // WaitForSeconds uses scaled time, so on early levels, where timeScale is below 1, the
        // wait runs longer than one real second.
        yield return new WaitForSeconds(1);
        PanelManager.Open<LevelPassedPanel>();
    }

    public void GoToNextLevel()
    {
        FinishCamera.SetActive(false);
        IsCompletingLevel = false;
        LevelManager.Instance.GoToNextLevel();
    }

    public void CompleteLevel(Vector3 position)
    {
        // Repeat finish hits are ignored until GoToNextLevel clears the flag.
        if (IsCompletingLevel)
        {
            return;
        }

        AdsManager.Instance.IncrementWinsCount();

        TrackLevelCompleteEvent();
        AudioManager.Instance.PlayOneShot(LevelCompleteSound, AudioManager.AudioType.SFX);

        OnFinishReached.Invoke(position);

        StartCoroutine(CompleteLevelCoroutine());
    }

    public void BreakSegment(SegmentBehaviour segment)
    {
        AddScore();
        OnSegmentBroke.Invoke(segment.transform.position);
    }

    void OnEnable()
    {
        GameManager.Instance.OnGameAwake.AddListener(OnGameAwake);
        GameManager.Instance.OnGameStart.AddListener(OnGameStart);
        GameManager.Instance.OnGameEnd.AddListener(OnGameEnd);

        // LevelManager is null-checked while GameManager is used directly.
        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.OnLevelChange.AddListener(OnLevelChange);
        }

        if (inputPanel != null)
        {
            inputPanel.OnInputEnd.AddListener(OnInputEnd);
            inputPanel.OnInputStart.AddListener(OnInputStart);
        }
    }

    void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnGameAwake.RemoveListener(OnGameAwake);
            GameManager.Instance.OnGameStart.RemoveListener(OnGameStart);
            GameManager.Instance.OnGameEnd.RemoveListener(OnGameEnd);
        }

        if (inputPanel != null)
        {
            inputPanel.OnInputEnd.RemoveListener(OnInputEnd);
            inputPanel.OnInputStart.RemoveListener(OnInputStart);
        }

        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.OnLevelChange.RemoveListener(OnLevelChange);
        }
    }

    private void OnInputStart(Vector2 position)
    {
        DashFollowCamera.SetActive(true);
        ResetScoreMultiplier();

        PanelManager.GetPanel<StartPanel>().Close();
    }

    private void OnInputEnd(Vector2 position)
    {
        DashFollowCamera.SetActive(false);
    }

    private void CollectGarbage()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private void UpdateTimeScaleAccordingToLevelDifficulty()
    {
        // Lerp clamps its factor, so the scale rises from 0.8 at level 0 to 1 at level 30 and
        // stays there; level 15 gives 0.9.
        Time.timeScale = Mathf.Lerp(0.8f, 1, LevelManager.Instance.Level / 30f);
    }

    public int GetScoreMultiplier()
    {
        return scoreMultiplier;
    }

    private void ResetScoreMultiplier()
    {
        scoreMultiplier = 1;
    }

    private void OnGameAwake()
    {
        LevelManager.Instance.ResetProgressByLevel();

        Segments.Clear();
        GenerationManager.ClearGeneratedObjects();

        IsDead = false;

        ResetScoreMultiplier();

        UpdateTimeScaleAccordingToLevelDifficulty();
    }

    private void OnGameEnd()
    {
        // The shared material cache is emptied before the unload and the forced collection, so
        // those materials can be freed.
        SkinsManager.Instance.SharedMaterialsDictionary.Clear();

        CollectGarbage();
    }

    private void OnGameStart()
    {
        CameraTarget.UpdatePosition();
        SegmentsManager.Instance.ResetGeneratedObjects();
        GenerationManager.Initialize();

        GenerationManager.StartInitialGeneration();

        VoodooSauce.OnGameStarted();
    }

    private void OnLevelChange()
    {
        // A level change during play or before the start restarts the game so the tower is rebuilt
        // for the new level.
        if (GameManager.Instance.State == GameState.Game || GameManager.Instance.State == GameState.BeforeStart)
        {
            GameManager.Instance.RestartGame(0);
        }
    }

    private void Update()
    {
    }
}
