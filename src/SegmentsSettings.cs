/*
 * Plain serializable data: two ints, a float and a prefab, without logic.
 */
using UnityEngine;

[System.Serializable]
public class SegmentsSettings
{
    public int StartLevel;
    public float DecalSizeY;
    public GameObject Prefab;
    public int ObstacleCount;
}
