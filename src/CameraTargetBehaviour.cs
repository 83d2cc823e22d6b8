using UnityEngine;

public class CameraTargetBehaviour : MonoBehaviour
{
    public Transform Ball;

    public void UpdatePosition()
    {
        transform.position = Ball.position;
    }

    private void Update()
    {
        // Follows the ball down only, so bounces do not shake the camera.
        if (Ball.position.y < transform.position.y)
        {
            Vector3 position = transform.position;
            position.y = Ball.position.y;
            transform.position = position;
        }
    }
}
