/*
 * Plays one scripted session of the game without a screen and prints what happens. Main builds the
 * scene through Start, sets the VoodooSauce flags and hooks printing listeners in Watch. It then
 * runs a fixed sequence of scenarios with Play, each running 1/60 s frames through Frame until a
 * time limit passes or a condition holds. Press and Release send pointer-down and pointer-up to
 * the InputPanel and keep the static pressed flag in step, so Play sends an event only when the
 * wanted state changes. Each scenario starts from the level, score and panels the one before it
 * left.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Wooplex.Panels;

/// <summary>
/// The start: builds the scene, runs the engine's frames and plays as a player would, pressing and
/// releasing on the InputPanel, and prints what happens.
/// </summary>
public static class Program
{
    /// <summary>
    /// True from a Press until the next Release; Release checks it, so a pointer-up only ever
    /// follows a pointer-down.
    /// </summary>
    private static bool pressed;

    public static void Main()
    {
        Start();
        VoodooSauce.InterstitialAvailable = true;
        VoodooSauce.RewardedVideoAvailable = true;
        VoodooSauce.RewardedVideoWatched = true;
        // The listeners are hooked after Start, so anything raised during its first frame is not
        // printed.
        Watch();
        // The AudioSource on the managers' object, through which AudioManager plays every one-shot
        // clip; its played clips are counted below.
        AudioSource audio = AudioManager.Instance.GetComponent<AudioSource>();
        SegmentBreakerBehaviour breaker = UnityEngine.Object.FindObjectOfType<SegmentBreakerBehaviour>();

        Play(2, () => false, () => false);
        // The jump clips are named "Jump", "Jump 0" and "Jump 1", so the prefix counts both the
        // single sound and the pack.
        Console.WriteLine("Not pressed for two seconds: " + audio.PlayedClips.FindAll(clip => clip.name.StartsWith("Jump")).Count
            + " bounces, " + Handheld.VibrationCount + " haptics; start panel open: " + IsOpen<StartPanel>());

        Console.WriteLine("Level 1, played with care: pressing only over safe parts.");
        // Runs for at most 120 s, about 7200 frames, and stops as soon as the level passed panel
        // is open.
        Play(120, () => IsOpen<LevelPassedPanel>(), Careful);
        // Play leaves the last press held when it stops, so each scenario ends with Release.
        Release();
        Console.WriteLine("Level passed panel: " + PanelManager.GetPanel<LevelPassedPanel>().LevelText.text
            + ", finish camera on: " + StackFallManager.Instance.FinishCamera.activeSelf);
        PanelManager.GetPanel<LevelPassedPanel>().OnCloseClick();
        Console.WriteLine("Its button: level " + LevelManager.Instance.Level + ", start panel open: " + IsOpen<StartPanel>());

        Console.WriteLine("Level " + LevelManager.Instance.Level + ", held down until the ball meets an obstacle, then let go at once.");
        // Presses every frame until the breaker reports a delayed death, then releases and runs
        // one more second with no press so the outcome settles before it is printed.
        Play(60, () => breaker.HasDelayedDeath, () => true);
        Release();
        Play(1, () => false, () => false);
        Console.WriteLine("Near miss: dead " + StackFallManager.Instance.IsDead + ", state " + GameManager.Instance.State);

        Console.WriteLine("Held down without care.");
        Play(60, () => IsOpen<DiePanel>(), () => true);
        Release();
        DiePanel die = PanelManager.GetPanel<DiePanel>();
        Console.WriteLine("Die panel: " + die.ScoreText.text + ", " + die.BestScoreText.text + ", " + die.CompleteAmountText.text + ", "
            + die.LevelText.text + "; state " + GameManager.Instance.State + ", revive offered: " + die.ReviveButton.activeSelf);
        die.OnReviceButtonClick();

        Console.WriteLine("Revived; held down again.");
        Play(60, () => IsOpen<DiePanel>(), () => true);
        Release();
        // Five seconds with no press before the revive button is checked.
        Play(5, () => false, () => false);
        Console.WriteLine("Died again; revive offer gone after four seconds: " + !die.ReviveButton.activeSelf);
        PanelManager.Close<DiePanel>();
        Console.WriteLine("Closed the die panel: level " + LevelManager.Instance.Level + ", score " + ScoreManager.Instance.Score
            + ", start panel open: " + IsOpen<StartPanel>());
        // Lists every ad call recorded since SceneBuilder reset VoodooSauce.
        Console.WriteLine("Ads asked: " + string.Join(", ", VoodooSauce.Calls));
    }

    private static void Watch()
    {
        LevelManager.Instance.OnProgressChange.AddListener(() =>
        {
            // Level changes and progress resets also fire this event with progress 0; those are
            // skipped so that only broken platforms are printed.
            if (LevelManager.Instance.GetCurrentProgress() > 0)
            {
                Console.WriteLine("  broke a platform: score " + ScoreManager.Instance.Score + ", progress "
                    + LevelManager.Instance.GetCurrentProgress() + "/" + LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress
                    + ", perfect charge " + PanelManager.GetPanel<PerfectPanel>().FillImage.fillAmount.ToString("0.00"));
            }
        });
        StackFallManager.Instance.OnDie.AddListener(position => Console.WriteLine("  died at y " + position.y.ToString("0.0")));
        StackFallManager.Instance.OnRevive.AddListener(() => Console.WriteLine("  revived, state " + GameManager.Instance.State));
        StackFallManager.Instance.OnFinishReached.AddListener(position => Console.WriteLine("  reached the finish: level "
            + LevelManager.Instance.Level + " complete, score " + ScoreManager.Instance.Score));
        PerfectManager.Instance.OnPerfectStart.AddListener(() => Console.WriteLine("  PERFECT!"));
        GameManager.Instance.OnGameStart.AddListener(() => Console.WriteLine("  game started: level " + LevelManager.Instance.Level
            + ", " + StackFallManager.Instance.Segments.Count + " platforms built"));
    }

    /// <summary>
    /// Builds the scene and runs its first frame, where the game starts.
    /// </summary>
    public static void Start()
    {
        SceneBuilder.Build();
        pressed = false;
        Frame();
    }

    /// <summary>
    /// Runs frames for at most that many seconds, until the condition holds, pressing while
    /// shouldPress says so.
    /// </summary>
    public static void Play(float seconds, Func<bool> until, Func<bool> shouldPress)
    {
        // Time advances by 1/60 per frame, so Play(2, ...) runs about 120 frames. The until
        // condition is checked before each frame, so if it already holds no frame runs.
        for (float time = 0; time < seconds && !until(); time += 1 / 60f)
        {
            // An event is sent only when the wanted state differs from the current one, so a held
            // press is a single pointer-down, not one per frame.
            if (shouldPress() != pressed)
            {
                if (pressed)
                {
                    Release();
                }
                else
                {
                    Press();
                }
            }
            Frame();
        }
    }

    public static void Press()
    {
        pressed = true;
        PanelManager.GetPanel<InputPanel>().OnPointerDown(new PointerEventData());
    }

    public static void Release()
    {
        if (pressed)
        {
            pressed = false;
            PanelManager.GetPanel<InputPanel>().OnPointerUp(new PointerEventData());
        }
    }

    /// <summary>
    /// A careful player presses only while the part under the ball of the top platform is safe.
    /// </summary>
    public static bool Careful()
    {
        // Finds the highest non-null segment; Unity's null check also drops platforms that have
        // been destroyed.
        Transform ball = UnityEngine.Object.FindObjectOfType<JumpingBehaviour>().transform;
        SegmentBehaviour top = null;
        foreach (SegmentBehaviour segment in StackFallManager.Instance.Segments)
        {
            if (segment != null && (top == null || segment.transform.position.y > top.transform.position.y))
            {
                top = segment;
            }
        }
        if (top == null)
        {
            // With no platform left, the player keeps pressing.
            return true;
        }

        GameObject under = null;
        foreach (Transform part in top.transform)
        {
            Vector3 offset = part.position - ball.position;
            offset.y = 0;
            // Distance is measured on the ground plane only. Once one part is in reach, only an
            // obstacle may replace it, so any obstacle within 0.9 decides the answer. Parts stand
            // 30° apart on radius 2, about 1.04 apart at scale 1, so usually one or two parts are
            // in reach.
            if (offset.magnitude < 0.9f && (under == null || top.IsObstacle(part.gameObject)))
            {
                under = part.gameObject;
            }
        }
        // No part in reach also means no press.
        return under != null && !top.IsObstacle(under);
    }

    public static bool IsOpen<T>() where T : WooPanel
    {
        return PanelManager.GetPanel<T>().gameObject.activeSelf;
    }

    public static void Frame()
    {
        // Every frame advances 1/60 s, matching the step Play adds to its time.
        Host.Frame(1 / 60f);
    }
}
