using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so it is found again. Inactive objects
            // are searched too, since the scene is built under an inactive root.
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>(true);
            }

            return instance;
        }
    }
}
