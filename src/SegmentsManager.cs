/*
 * Holds the per-level segment settings and tower-wide values. GetActiveSegment chooses among the
 * settings unlocked for the current level and records their DecalSizeY. ScaleCurve cycles through
 * its curves by level number, and RotationAnimationTime advances only while the game state is
 * Game.
 */
using System.Collections.Generic;
using UnityEngine;

public class SegmentsManager : Singleton<SegmentsManager>
{
    public float RotationAnimationTime;

    public GenerationManager GenerationManager;

    public List<SegmentsSettings> Segments;
    public AnimationCurve[] ScaleCurvces;
    public AnimationCurve ScaleCurve
    {
        get
        {
            // Cycles by level: with 3 curves, level 4 uses curve 1.
            return ScaleCurvces[LevelManager.Instance.Level % ScaleCurvces.Length];
        }
    }
    public float DecalSizeY = 0;
    public int NumberOfGeneratedSegments = 0;

    public void ResetGeneratedObjects()
    {
        NumberOfGeneratedSegments = 0;
    }

    public SegmentsSettings GetActiveSegment(int shift = 0)
    {
        // Only settings whose StartLevel is strictly below the level count. For example, at level
        // 3 with shift 1 and two such settings, (3 - 1 + 1) % 2 selects index 1.
        var segmentsGood = Segments.FindAll(el => el.StartLevel < LevelManager.Instance.Level);
        DecalSizeY = segmentsGood[(LevelManager.Instance.Level - 1 + shift) % segmentsGood.Count].DecalSizeY;
        return segmentsGood[(LevelManager.Instance.Level - 1 + shift) % segmentsGood.Count];
    }

    void Update()
    {
        if (GameManager.Instance.State == GameState.Game)
        {
            RotationAnimationTime += Time.deltaTime;
        }
    }

    public void SetWholeTowerAtOnce(bool isEnabled)
    {
        if (isEnabled)
        {
            // 500 is used for the whole tower and 30 otherwise; GenerationManager decides what
            // that distance governs.
            GenerationManager.SpawnDistance = 500;
        }
        else
        {
            GenerationManager.SpawnDistance = 30;
        }
    }

    public bool IsTransparent = true;

    public float BlockAlpha
    {
        get
        {
            if (IsTransparent)
            {
                return 0.2f;
            }
            return 1;
        }
    }
}
