/*
 * Drives the player ball's bounce-and-dive physics. While input is held the segment breaker runs
 * and FixedUpdate drives the rigidbody straight down. On release, and on every collision or
 * trigger contact, the ball tries to jump; the jump is throttled and blocked while input is held,
 * while dashing or dead, or outside the Game state. Game, level and stack events reset its
 * position, stop the breaker and end dashing, and each frame it tells MoveOnTopOfSegmentBehaviour
 * whether to snap vertically.
 */
using DG.Tweening;
using Wooplex.Panels;
using UnityEngine;
using Wooplex;

public class JumpingBehaviour : MonoBehaviour
{
	public float MaxSpeed;
	public float DashDownSpeed;
	public float ExtraGravity;
	public float JumpForce;

	public AudioClip JumpSound;
	public AudioPack JumpPack;

	private InputPanel inputPanel;
	private Vector3 startingPosition;

	private bool isDead { get { return Singleton<StackFallManager>.Instance.IsDead; } }
	private bool hasInputStarted = false;
	private bool isDashing = false;
	private Rigidbody thisRigidbody;
	private MoveOnTopOfSegmentBehaviour moveOnTopOfSegmentbehaviour;
	private SegmentBreakerBehaviour segmentBreaker;
	private Coroutine BreakingCoroutine;

	private Vector3 startingLocalScale;
	/// <summary>
	/// Stay callbacks fire every physics step, so this spacing keeps a resting contact from jumping
	/// again within 0.1 s.
	/// </summary>
	private float minTimeBetweenJumps = 0.1f;
	private float previousJumpTime;
	/// <summary>
	/// Gates ExtraGravity; set by every jump and cleared only by StartJumpingAgain when a delayed
	/// death is pending.
	/// </summary>
	private bool isJumping = false;

	private void Awake()
	{
		startingLocalScale = transform.localScale;

		thisRigidbody = GetComponent<Rigidbody>();
		thisRigidbody.isKinematic = false;
		inputPanel = PanelManager.GetPanel<InputPanel>();
		moveOnTopOfSegmentbehaviour = GetComponent<MoveOnTopOfSegmentBehaviour>();
		segmentBreaker = GetComponent<SegmentBreakerBehaviour>();
	}

	void Start()
	{
		startingPosition = transform.position;
	}
	/// <summary>
	/// Cleared when a segment breaks and set by any contact, so StartJumpingAgain can tell whether
	/// anything was hit after the break.
	/// </summary>
	bool hitObstacleAfterBreaking = false;
	void OnEnable()
	{
		Singleton<GameManager>.Instance.OnGameAwake.AddListener(OnGameAwake);
		Singleton<StackFallManager>.Instance.OnSegmentBroke.AddListener(OnSegmentBroke);
		Singleton<StackFallManager>.Instance.OnFinishReached.AddListener(OnFinishReach);
		Singleton<StackFallManager>.Instance.OnDie.AddListener(OnDie);
		Singleton<StackFallManager>.Instance.OnRevive.AddListener(OnRevive);
		if (inputPanel != null)
		{
			inputPanel.OnInputEnd.AddListener(OnInputEnd);
			inputPanel.OnInputStart.AddListener(OnInputStart);
		}

		if (Singleton<LevelManager>.Instance != null)
		{
			Singleton<LevelManager>.Instance.OnLevelChange.AddListener(OnLevelChange);
		}
	}
	void OnDisable()
	{
		if (Singleton<GameManager>.Instance != null)
		{
			Singleton<GameManager>.Instance.OnGameAwake.RemoveListener(OnGameAwake);
		}

		if (Singleton<StackFallManager>.Instance != null)
		{
			Singleton<StackFallManager>.Instance.OnSegmentBroke.RemoveListener(OnSegmentBroke);
			Singleton<StackFallManager>.Instance.OnFinishReached.RemoveListener(OnFinishReach);
			Singleton<StackFallManager>.Instance.OnDie.RemoveListener(OnDie);
			Singleton<StackFallManager>.Instance.OnRevive.RemoveListener(OnRevive);
		}

		if (inputPanel != null)
		{
			inputPanel.OnInputEnd.RemoveListener(OnInputEnd);
			inputPanel.OnInputStart.RemoveListener(OnInputStart);
		}

		if (Singleton<LevelManager>.Instance != null)
		{
			Singleton<LevelManager>.Instance.OnLevelChange.RemoveListener(OnLevelChange);
		}
	}

	void OnRevive()
	{
	}

	void OnDie(Vector3 position)
	{
		hasInputStarted = false;
		EnableSegmentBreaker(false);
		StopDashing();
	}

	void OnFinishReach(Vector3 position)
	{
		if (BreakingCoroutine != null)
		{
			StopCoroutine(BreakingCoroutine);
		}

		hasInputStarted = false;
		EnableSegmentBreaker(false);

		StartJumpingAgain();
	}

	void OnLevelChange()
	{
		ResetStartPosition();
	}

	void OnSegmentBroke(Vector3 position)
	{
		StartDashing();
		hitObstacleAfterBreaking = false;
	}

	void MoveToPosition()
	{
	}

	private void OnCollisionStay(Collision collision)
	{
		TryToStopDashing(collision.gameObject);
		hitObstacleAfterBreaking = true;
		TryToJump();
	}

	private void OnTriggerStay(Collider other)
	{
		TryToStopDashing(other.gameObject);
		hitObstacleAfterBreaking = true;
		TryToJump();
	}

	private void OnTriggerEnter(Collider other)
	{
		TryToStopDashing(other.gameObject);
		hitObstacleAfterBreaking = true;
		TryToJump();
	}

	private void OnCollisionEnter(Collision collision)
	{
		TryToStopDashing(collision.gameObject);
		hitObstacleAfterBreaking = true;
		TryToJump();
	}

	void TryToJump()
	{
		if (!hasInputStarted && !segmentBreaker.HasDelayedDeath && !isDashing && !isDead && (Time.time - previousJumpTime > minTimeBetweenJumps) && Singleton<GameManager>.Instance.State == GameState.Game)
		{
			Jump();
			previousJumpTime = Time.time;
		}
	}

	bool Jump(float power = 1.0f, bool moveOnTopOfSegmentBeforeJump = true)
	{
		Vector3 velocity = thisRigidbody.velocity;
		bool jumpedTwice = false;

		isJumping = true;

		Singleton<HapticManager>.Instance.Vibrate(HapticManager.FeedbackType.LightHaptic);
		Singleton<AudioManager>.Instance.PlayOneShot(JumpPack.Next(), AudioManager.AudioType.SFX);

		// A falling ball is first snapped onto the top segment and the jump is reported as a
		// second one; a rising ball keeps its height.
		if (velocity.y < 0)
		{
			if (moveOnTopOfSegmentBeforeJump)
			{
				moveOnTopOfSegmentbehaviour.MoveOnTopOfSegment(true, moveOnTopOfSegmentBeforeJump);
			}

			jumpedTwice = true;
		}
		else
		{
			jumpedTwice = false;
		}

		Shake();
		velocity.y = JumpForce;
		// Only Y is set to JumpForce; power scales the whole vector, and FixedUpdate clears X and
		// Z anyway.
		thisRigidbody.velocity = velocity * power;
		return jumpedTwice;
	}

	void Shake()
	{
		// Completing running tweens and restoring the stored scale keeps repeated punches from
		// stacking.
		transform.DOKill(true);
		transform.localScale = startingLocalScale;
		transform.DOPunchScale(new Vector3(0.5f, -0.5f, 0.5f), 0.75f, 8, 0.9f);
	}

	void TryToStopDashing(GameObject go)
	{
		// The finish always ends a dash, while a jump platform ends it only once input is
		// released.
		if ((!hasInputStarted && go.tag == "Jump Platform") || go.tag == "finish")
		{
			StopDashing();
		}
	}

	void OnInputStart(Vector2 position)
	{
		if(isDead) 
		{
			return;
		}

		hasInputStarted = true;
		EnableSegmentBreaker(true);
	}

	void StartJumpingAgain()
	{
		// A pending delayed death with no contact since the last break leaves the ball without
		// extra gravity and without a jump.
		if(segmentBreaker.HasDelayedDeath && !hitObstacleAfterBreaking)
		{
			isJumping = false;
			return;
		}

		// isJumping stays true even if TryToJump declines, so extra gravity keeps acting.
		if(!isJumping)
		{
			isJumping = true;
			TryToJump();
		}
	}

	void OnInputEnd(Vector2 position)
	{
		if (BreakingCoroutine != null)
		{
			StopCoroutine(BreakingCoroutine);
		}

		// StartJumpingAgain reads HasDelayedDeath, so it runs before ResetDelayedDeath.
		hasInputStarted = false;
		EnableSegmentBreaker(false);
		StartJumpingAgain();
		segmentBreaker.ResetDelayedDeath();
		segmentBreaker.CheckForNearMissIfNecessary();
	}

	void ResetStartPosition()
	{
		transform.position = startingPosition;
	}

	void OnGameAwake()
	{
		ResetStartPosition();
		hasInputStarted = false;
	}

	void EnableSegmentBreaker(bool isEnabled)
	{
		if (isEnabled)
		{
			segmentBreaker.StartProcessingCollisions();
		}
		else
		{
			segmentBreaker.StopProcessingCollisions();
		}
	}

	void StartDashing()
	{
		thisRigidbody.isKinematic = false;
		isDashing = true;
	}

	void StopDashing()
	{
		isDashing = false;
	}

	void UpdateMaxSpeed()
	{
		Vector3 velocity = thisRigidbody.velocity;
		velocity.x = 0;
		velocity.z = 0;

		// A pending delayed death makes the speed 0, so held input stops the ball instead of
		// driving it down.
		float maxSpeed = segmentBreaker.HasDelayedDeath ? 0 : MaxSpeed;

		if (hasInputStarted)
		{
			// Held input turns velocity into (0, -1, 0) scaled to maxSpeed; without input only X
			// and Z are cleared and Y is left to gravity and jumps.
			velocity.y = -1;
			velocity = velocity.normalized * maxSpeed;

		}
		thisRigidbody.velocity = velocity;
	}

	void AddExtraGravity()
	{
		if(isJumping)
		{
			thisRigidbody.AddForce(ExtraGravity * Vector3.down);
		}
	}

	void MoveUnderSegmentWhenHasDelayedDeath()
	{
		// Vertical snapping is active only while a delayed death is pending or the ball is dead; Z
		// snapping keeps its own setting.
		moveOnTopOfSegmentbehaviour.MoveY = (segmentBreaker.HasDelayedDeath || isDead);
	}

	private void FixedUpdate()
	{
		AddExtraGravity();
		UpdateMaxSpeed();
	}

	private void Update()
	{
		MoveUnderSegmentWhenHasDelayedDeath();
	}
}
