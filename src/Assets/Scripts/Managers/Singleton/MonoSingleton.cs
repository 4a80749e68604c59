/*
 * Gives each MonoBehaviour subclass T a static Instance. Awake stores the most recently awakened
 * component, Instance otherwise searches the scene with FindObjectOfType, and OnDestroy clears the
 * slot only if it still holds this component.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = (T)this;
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public virtual void ClearDataAndStatus()
    {
    }
}
