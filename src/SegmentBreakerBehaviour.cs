using System.Collections;
using UnityEngine;
using Wooplex.Panels;

/// <summary>
/// On the ball: while the player holds, breaks the platforms it touches or starts a delayed death
/// on an obstacle; otherwise leaves decals where it bounces and drains the perfect charge.
/// </summary>
public class SegmentBreakerBehaviour : MonoBehaviour
{
    public float DelayedDeathTime = 0.1f;
    public float PerfectDrainSpeed = 0.5f;
    public DecalBehaviour DecalPrefab;
    public bool HasDelayedDeath;

    private bool isProcessingCollisions;
    private bool hasNearMiss;
    private Coroutine delayedDeathCoroutine;
    private SegmentBehaviour killingSegment;

    private void OnEnable()
    {
        StackFallManager.Instance.OnRevive.AddListener(OnRevive);
    }

    private void OnDisable()
    {
        if (StackFallManager.Instance != null)
        {
            StackFallManager.Instance.OnRevive.RemoveListener(OnRevive);
        }
    }

    public void StartProcessingCollisions()
    {
        isProcessingCollisions = true;
    }

    public void StopProcessingCollisions()
    {
        isProcessingCollisions = false;
    }

    public void ResetDelayedDeath()
    {
        if (HasDelayedDeath)
        {
            StopCoroutine(delayedDeathCoroutine);
            HasDelayedDeath = false;
            hasNearMiss = true;
        }
    }

    public void CheckForNearMissIfNecessary()
    {
        if (hasNearMiss)
        {
            hasNearMiss = false;
            PanelManager.GetPanel<PerfectPanel>().NearMiss();
        }
    }

    private void OnRevive()
    {
        ResetDelayedDeath();
        hasNearMiss = false;

        // The part that killed the ball no longer kills, so play goes on from where it stopped.
        if (killingSegment != null)
        {
            killingSegment.MakeGood();
        }
    }

    private IEnumerator DelayedDeath()
    {
        yield return new WaitForSeconds(DelayedDeathTime);
        // Cleared first, so a release after the death is not a near miss.
        HasDelayedDeath = false;
        StackFallManager.Instance.Die(transform.position);
    }

    private void OnCollisionEnter(Collision collision)
    {
        ProcessCollision(collision, true);
    }

    private void OnCollisionStay(Collision collision)
    {
        ProcessCollision(collision, false);
    }

    private void ProcessCollision(Collision collision, bool isFirstContact)
    {
        GameObject part = collision.gameObject;
        if (part.CompareTag("finish"))
        {
            StackFallManager.Instance.CompleteLevel(transform.position);
            return;
        }

        SegmentBehaviour segment = part.GetComponentInParent<SegmentBehaviour>();
        // Only a part's top counts, not the side of a neighbour turning into the ball; a platform
        // broken earlier this frame is already inactive.
        if (!part.CompareTag("Jump Platform") || segment == null || !segment.gameObject.activeSelf || collision.contacts[0].normal.y <= 0)
        {
            return;
        }

        if (!isProcessingCollisions)
        {
            if (isFirstContact)
            {
                PlaceDecal(part);
            }
        }
        else if (!HasDelayedDeath)
        {
            if (segment.IsObstacle(part))
            {
                killingSegment = segment;
                HasDelayedDeath = true;
                delayedDeathCoroutine = StartCoroutine(DelayedDeath());
            }
            else
            {
                segment.Break();
                PanelManager.GetPanel<PerfectPanel>().HitCount++;
                PerfectManager.Instance.UpdatePerfect(1f / PerfectManager.Instance.GetPerfectDistance());
            }
        }
    }

    private void PlaceDecal(GameObject part)
    {
        DecalBehaviour decal = Instantiate(DecalPrefab, part.transform);
        float top = part.transform.position.y + part.GetComponent<BoxCollider>().size.y * part.transform.lossyScale.y / 2;
        decal.transform.position = new Vector3(transform.position.x, top + SegmentsManager.Instance.DecalSizeY, transform.position.z);
        decal.GetComponent<MeshRenderer>().material.mainTexture = decal.GetRandomSprite().texture;
    }

    private void Update()
    {
        if (!isProcessingCollisions)
        {
            PerfectManager.Instance.UpdatePerfect(-PerfectDrainSpeed * Time.deltaTime);
        }
    }
}
