/*
 * Resizes and removes a spawned cylinder: SetScale changes only X and Z, and the cylinder destroys
 * itself when a game awakes or once it has risen too far.
 */
using UnityEngine;

public class CentreCylinderBehaviour : MonoBehaviour
{
    private Transform deletionPoint;

    private void Awake()
    {
        GameObject deletionPointGameObject = GameObject.FindGameObjectWithTag("DeletionPoint");
        if (deletionPointGameObject != null)
        {
            deletionPoint = deletionPointGameObject.transform;
        }
    }


    void OnEnable()
    {
        if (Singleton<GameManager>.Instance != null)
        {
            // The next OnGameAwake destroys this cylinder.
            Singleton<GameManager>.Instance.OnGameAwake.AddListener(OnGameAwake);
        }
    }

    void OnDisable()
    {
        if (Singleton<GameManager>.Instance != null)
        {
            Singleton<GameManager>.Instance.OnGameAwake.RemoveListener(OnGameAwake);
        }
    }

    void OnGameAwake()
    {
        Destroy(gameObject);
    }

    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, transform.localScale.y, scale);
    }

    // Update is called once per frame
    void Update()
    {
        // If no tagged deletion point was found in Awake, the cylinder is destroyed on its first
        // frame; otherwise it goes once it is more than 50 units above that point.
        if (deletionPoint == null || transform.position.y > deletionPoint.position.y + 50)
        {
            Destroy(transform.gameObject);
        }
    }
}
