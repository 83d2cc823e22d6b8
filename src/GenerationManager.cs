/*
 * Keeps the tower built ahead of the falling ball. Initialize resets the cursor to this object's
 * height; StartInitialGeneration, and then Update on each frame of play, call Generate. Generate
 * spawns platforms, each SegmentSpacing lower, while the next spot is above the ball's height
 * minus SpawnDistance, and ends the tower with the finish. Each platform gets its obstacles, a
 * centre cylinder, a place in StackFallManager.Segments and a link from the one above it.
 * Everything spawned is kept so that ClearGeneratedObjects can destroy it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the level's tower from its own height down, one platform every SegmentSpacing, then the
/// finish, never further than SpawnDistance below the ball.
/// </summary>
public class GenerationManager : MonoBehaviour
{
    public float SpawnDistance = 30;
    public float SegmentSpacing = 1;
    public GameObject FinishPrefab;
    public CentreCylinderBehaviour CentreCylinderPrefab;
    public Transform Ball;

    /// <summary>
    /// Holds platforms, cylinders and the finish alike; Unity's null check skips any already
    /// destroyed.
    /// </summary>
    private List<GameObject> generatedObjects = new List<GameObject>();
    private SegmentBehaviour previousSegment;
    private int nextIndex;
    private float nextY;

    public void Initialize()
    {
        nextIndex = 0;
        nextY = transform.position.y;
        previousSegment = null;
    }

    public void StartInitialGeneration()
    {
        Generate();
    }

    public void ClearGeneratedObjects()
    {
        foreach (GameObject generatedObject in generatedObjects)
        {
            if (generatedObject != null)
            {
                Destroy(generatedObject);
            }
        }

        generatedObjects.Clear();
    }

    private void Generate()
    {
        float requiredProgress = LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress;

        // Index requiredProgress is the finish; past it the tower is complete.
        while (nextIndex <= requiredProgress && nextY > Ball.position.y - SpawnDistance)
        {
            Vector3 position = new Vector3(0, nextY, 0);
            // Level 1 needs 90: indices 0 to 89 are platforms at y 0 to -89, index 90 is the
            // finish at -90, and index 91 ends the loop for good. With the ball at 1.5 and
            // SpawnDistance 30, the first call stops at y -29 after placing 29 platforms.
            if (nextIndex < requiredProgress)
            {
                // Float division: index 45 of 90 reads the scale curve at 0.5.
                SpawnSegment(position, SegmentsManager.Instance.ScaleCurve.Evaluate(nextIndex / requiredProgress));
            }
            else
            {
                generatedObjects.Add(Instantiate(FinishPrefab, position, Quaternion.identity));
            }

            nextIndex++;
            nextY -= SegmentSpacing;
        }
    }

    private void SpawnSegment(Vector3 position, float scale)
    {
        SegmentsSettings settings = SegmentsManager.Instance.GetActiveSegment();
        GameObject segmentObject = Instantiate(settings.Prefab, position, Quaternion.identity);
        // Only x and z are scaled, so the ring widens without getting thicker.
        segmentObject.transform.localScale = new Vector3(scale, 1, scale);
        generatedObjects.Add(segmentObject);

        SegmentBehaviour segment = segmentObject.GetComponent<SegmentBehaviour>();
        segment.SetObstacles(settings.ObstacleCount);
        SegmentsManager.Instance.NumberOfGeneratedSegments++;
        StackFallManager.Instance.Segments.Add(segment);
        if (previousSegment != null)
        {
            // Links each platform to the one placed below it.
            previousSegment.NextSegment = segment;
        }
        previousSegment = segment;

        CentreCylinderBehaviour cylinder = Instantiate(CentreCylinderPrefab, position, Quaternion.identity);
        cylinder.SetScale(scale);
        cylinder.GetComponent<MeshRenderer>().sharedMaterial = SkinsManager.Instance.GetSharedMaterial(SkinColorType.Tower);
        generatedObjects.Add(cylinder.gameObject);
    }

    private void Update()
    {
        // Outside the Game state no new parts are added.
        if (GameManager.Instance.State == GameState.Game)
        {
            Generate();
        }
    }
}
