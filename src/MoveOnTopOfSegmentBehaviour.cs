/*
 * Snaps this body onto the highest segment in the stack manager's list. It finds a landing point
 * by raycasting across the top segment and then down onto it, and sets Y (plus SegmentOffsetY) and
 * Z to match. FixedUpdate repeats this every physics step while either flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveOnTopOfSegmentBehaviour : MonoBehaviour
{
	public List<SegmentBehaviour> Segments { get { return Singleton<StackFallManager>.Instance.Segments; } }
	public float SegmentOffsetY = 0.8f;
	public bool MoveY = true;
	public bool MoveZ = true;
	private Rigidbody thisRigidbody;

	void Awake()
	{
		thisRigidbody = GetComponent<Rigidbody>();
	}

	Vector3 RaycastSegment(Vector3 fromPosition, Vector3 to)
	{
		Vector3 hitPoint = Vector3.zero;

		Vector3 direction = to - fromPosition;
		RaycastHit raycastHit;
		if (Physics.Raycast(new Ray(fromPosition, direction.normalized), out raycastHit, 10, LayerMask.GetMask("Default")))
		{
			Debug.DrawLine(fromPosition, raycastHit.point, Color.red);

			hitPoint = raycastHit.point;
		}

		return hitPoint;
	}

	SegmentBehaviour GetTopSegment()
	{
		if (Segments == null)
		{
			return null;
		}
		// Pruning and sorting change the manager's own list, which every user then sees ordered
		// highest first.
		Segments.RemoveAll(el => el == null);
		Segments.Sort((el1, el2) => el2.transform.position.y.CompareTo(el1.transform.position.y));

		if (Segments.Count <= 0)
		{
			return null;
		}

		return Segments[0];
	}

	Vector3 GetSphereLandPoint()
	{
		SegmentBehaviour segment = GetTopSegment();
		if (segment == null)
		{
			return Vector3.zero;
		}

		Vector3 above = segment.transform.position;

		Vector3 below = above;
		below.z -= 10;

		Vector3 pointA = RaycastSegment(above, below);
		Vector3 pointB = RaycastSegment(below, above);

		// A missed ray returns Vector3.zero; up to two retries raise both ends by 0.5 each, so the
		// last attempt starts 1.0 above the segment.
		if (pointA.magnitude.Equals(0) || pointB.magnitude.Equals(0))
		{
			above.y += 0.5f;
			below.y += 0.5f;
			pointA = RaycastSegment(above, below);
			pointB = RaycastSegment(below, above);
		}

		if (pointA.magnitude.Equals(0) || pointB.magnitude.Equals(0))
		{
			above.y += 0.5f;
			below.y += 0.5f;
			pointA = RaycastSegment(above, below);
			pointB = RaycastSegment(below, above);
		}

		// The midpoint of the two surface hits is cast onto from 5 above; e.g. hits at z 2 and -2
		// give z 0.
		Vector3 middlePoint = pointA + pointB;
		middlePoint /= 2;

		Vector3 result = RaycastSegment(middlePoint + Vector3.up * 5, middlePoint);
		middlePoint.y = result.y;

		return middlePoint;
	}

	public void MoveOnTopOfSegment(bool moveZ, bool moveY)
	{
		Vector3 targetPosition = transform.position;

		Vector3 sphereLandPoint = GetSphereLandPoint();

		if (moveY)
		{
			Vector3 velocity = thisRigidbody.velocity;
			velocity.y = 0;
			thisRigidbody.velocity = velocity;
			targetPosition.y = sphereLandPoint.y + SegmentOffsetY;
		}

		if (moveZ)
		{
			targetPosition.z = sphereLandPoint.z;
		}

		// A zero landing point means nothing was found, so the position stays put; vertical
		// velocity is still cleared when moveY is set.
		if (sphereLandPoint.magnitude > 0)
		{
			transform.position = targetPosition;
		}
	}

	void FixedUpdate()
	{
		if (MoveZ || MoveY)
		{
			MoveOnTopOfSegment(MoveZ, MoveY);
		}
	}
}
