/*
 * Keeps the first SDKGroup alive across scene loads and destroys any later copy, so one remains.
 */
using UnityEngine;

public class SDKGroup : MonoBehaviour
{
    public static SDKGroup instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            Object.DontDestroyOnLoad(gameObject);
        }
        else
        {
            Object.DestroyObject(gameObject);
        }
    }
}
