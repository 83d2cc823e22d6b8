/*
 * UnityEvent that carries a world position; StackFallManager raises it for segment breaks,
 * reaching the finish and death.
 */
using UnityEngine;
using UnityEngine.Events;

public class SegmentEvent : UnityEvent<Vector3> { }
