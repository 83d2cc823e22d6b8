using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A platform: its children with a BoxCollider are the parts, laid in a ring round the tower
/// axis and turned with SegmentsManager.RotationAnimationTime.
/// </summary>
public class SegmentBehaviour : MonoBehaviour
{
    public float RotationSpeed = 60;
    public SegmentBehaviour NextSegment;

    private List<Transform> parts;
    private List<float> baseAngles;
    private List<float> radii;
    private List<GameObject> obstacles;

    private void Awake()
    {
        // Lists are made here, not in initialisers, so no copy shares the prefab's.
        parts = new List<Transform>();
        baseAngles = new List<float>();
        radii = new List<float>();
        obstacles = new List<GameObject>();

        foreach (Transform part in transform)
        {
            if (part.GetComponent<BoxCollider>() != null)
            {
                Vector3 position = part.localPosition;
                parts.Add(part);
                baseAngles.Add(Mathf.Atan2(position.x, position.z) * Mathf.Rad2Deg);
                radii.Add(Mathf.Sqrt(position.x * position.x + position.z * position.z));
            }
        }
    }

    public void SetObstacles(int count)
    {
        obstacles.Clear();
        while (obstacles.Count < Mathf.Min(count, parts.Count))
        {
            GameObject part = parts[Random.Range(0, parts.Count)].gameObject;
            if (!obstacles.Contains(part))
            {
                obstacles.Add(part);
            }
        }

        UpdateMaterials();
    }

    public bool IsObstacle(GameObject part)
    {
        return obstacles.Contains(part);
    }

    public void MakeGood()
    {
        obstacles.Clear();
        UpdateMaterials();
    }

    public void Break()
    {
        // A broken platform is inactive until it is destroyed at the end of the frame; later
        // contacts in that frame do not break it again.
        if (!gameObject.activeSelf)
        {
            return;
        }

        StackFallManager.Instance.Segments.Remove(this);
        StackFallManager.Instance.BreakSegment(this);
        LevelManager.Instance.AddProgress(1);

        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    private void UpdateMaterials()
    {
        foreach (Transform part in parts)
        {
            SkinColorType type = IsObstacle(part.gameObject) ? SkinColorType.Obstacle : SkinColorType.Block;
            part.GetComponent<MeshRenderer>().sharedMaterial = SkinsManager.Instance.GetSharedMaterial(type);
        }
    }

    private void Update()
    {
        // The rotation is only recorded; the parts are moved round the ring by hand.
        float angle = SegmentsManager.Instance.RotationAnimationTime * RotationSpeed;
        transform.rotation = Quaternion.Euler(0, angle, 0);

        for (int i = 0; i < parts.Count; i++)
        {
            float partAngle = (baseAngles[i] + angle) * Mathf.Deg2Rad;
            parts[i].localPosition = new Vector3(radii[i] * Mathf.Sin(partAngle), parts[i].localPosition.y, radii[i] * Mathf.Cos(partAngle));
        }
    }
}
