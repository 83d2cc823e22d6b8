/*
 * Follows one pointer from press to release and raises UnityEvents for it. Screen positions are
 * divided by Screen.dpi, which turns pixels into inches. OnPointerDown records the start point and
 * arms tracking. While tracking is active, each PanelUpdate call reports movement and position and
 * tests the total displacement for a swipe. OnPointerUp stops tracking and reports a tap only if
 * this press raised no swipe. The finger id, the positions and the two flags are shared across
 * these calls.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Linq;

public class InputPanel : Wooplex.Panels.WooPanel
{
    public InputEvent OnTap = new InputEvent();

    public InputEvent OnInputMovePosition = new InputEvent();

    public InputEvent OnInputMove = new InputEvent();

    public InputEvent OnInputStart = new InputEvent();

    public InputEvent OnInputEnd = new InputEvent();

    public UnityEvent OnSwipeLeft = new UnityEvent();

    public UnityEvent OnSwipeRight = new UnityEvent();

    public UnityEvent OnSwipeUp = new UnityEvent();

    public UnityEvent OnSwipeDown = new UnityEvent();

    /// <summary>
    /// Finger id followed from one read to the next, -1 until a touch is seen. It is not reset on
    /// release, so the next press keeps following that id if that finger is still down.
    /// </summary>
    private int previousFingerId = -1;

    private Vector2 startingInputPosition;

    private Vector2 previousInputPosition;

    private bool isInputActive = false;

    private bool isSwipeDetected = false;

    /// <summary>
    /// Threshold in inches, because positions are pixels divided by Screen.dpi. At 320 dpi it
    /// equals 32 pixels.
    /// </summary>
    private const float SWIPE_DISTANCE = 0.1f;

    /// <summary>
    /// The movement delta covers the time since the previous call, so its size depends on how often
    /// this method runs.
    /// </summary>
    public void PanelUpdate()
    {
        if (isInputActive == true)
        {
            Vector2 currentInputPosition = GetCurrentInputWorldPosition();
            Vector2 deltaInputPosition = currentInputPosition - previousInputPosition;
            previousInputPosition = currentInputPosition;

            OnInputMove.Invoke(deltaInputPosition);
            OnInputMovePosition.Invoke(currentInputPosition);

            CheckForSwipes();
        }
    }

    /// <summary>
    /// Uses the total displacement since the press began, not the per-frame delta. Right and left
    /// exclude each other, but all four blocks run in the same call. A diagonal move past the
    /// threshold on both axes therefore fires one horizontal and one vertical event together. After
    /// that, isSwipeDetected blocks further swipes until the next press.
    /// </summary>
    private void CheckForSwipes()
    {
        if (isSwipeDetected == true)
            return;

        // Swipe right.
        {
            float deltaDistanceX = (previousInputPosition.x - startingInputPosition.x);
            if (deltaDistanceX > SWIPE_DISTANCE)
            {
                isSwipeDetected = true;

                OnSwipeRight.Invoke();
            }
        }

        // Swipe left.
        {
            float deltaDistanceX = (previousInputPosition.x - startingInputPosition.x);
            if (deltaDistanceX < -SWIPE_DISTANCE)
            {
                isSwipeDetected = true;

                OnSwipeLeft.Invoke();
            }
        }

        // Swipe up.
        {
            float deltaDistanceY = (previousInputPosition.y - startingInputPosition.y);
            if (deltaDistanceY > SWIPE_DISTANCE)
            {
                isSwipeDetected = true;

                OnSwipeUp.Invoke();
            }
        }

        // Swipe down.
        {
            float deltaDistanceY = (previousInputPosition.y - startingInputPosition.y);
            if (deltaDistanceY < -SWIPE_DISTANCE)
            {
                isSwipeDetected = true;

                OnSwipeDown.Invoke();
            }
        }
    }

    private Vector2 GetCurrentInputScreenPosition()
    {
        Vector3 mousePosition = Input.mousePosition;
        if (Input.touchCount > 0)
        {
            // Uses the touch whose fingerId matches previousFingerId if there is one, otherwise
            // the first touch, which is then followed. With no touches, it uses the mouse.
            bool anyFingerWithPrevId = Input.touches.Any(el => el.fingerId == previousFingerId);
            Touch touch = Input.touches[0];
            if (anyFingerWithPrevId)
            {
                touch = Input.touches.First(el => el.fingerId == previousFingerId);
            }

            previousFingerId = touch.fingerId;
            mousePosition = touch.position;
        }

        return mousePosition;
    }

    private Vector2 GetCurrentInputWorldPosition()
    {
        Vector2 inputPosition = GetCurrentInputScreenPosition();
        // Dividing by dpi makes SWIPE_DISTANCE the same physical distance on screens of different
        // density.
        inputPosition /= Screen.dpi;

        return inputPosition;
    }

    /// <summary>
    /// OnInputStart fires before the start position is saved. The position is read twice here, and
    /// each read can update previousFingerId.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        Vector2 inputPosition = GetCurrentInputWorldPosition();

        OnInputStart.Invoke(inputPosition);

        // Save.
        previousInputPosition = GetCurrentInputWorldPosition();
        startingInputPosition = previousInputPosition;

        isInputActive = true;
        isSwipeDetected = false;
    }

    /// <summary>
    /// isInputActive is cleared first so PanelUpdate stops tracking. OnTap fires only if no swipe
    /// was detected during this press.
    /// </summary>
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        isInputActive = false;

        Vector2 inputPosition = GetCurrentInputWorldPosition();

        OnInputEnd.Invoke(inputPosition);

        if (isSwipeDetected == false)
        {
            OnTap.Invoke(inputPosition);
        }
    }

}

public class InputEvent : UnityEvent<Vector2>
{
}
