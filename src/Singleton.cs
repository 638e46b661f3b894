/*
 * GetInstance finds the first object of type T, caches it per T, searches again once that object
 * is destroyed, and returns null if none exists.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;
    public static T GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;

                if (instance == null)
                {
                    return null;
                }
            }
            return instance;
        }
    }
}
