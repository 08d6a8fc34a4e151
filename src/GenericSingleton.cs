/*
 * Gives each subclass T a static instance field. When a subclass sets SingletonEvent before Awake,
 * the first instance is kept across scene loads and runs the event once, while later ones destroy
 * themselves; without an event, each Awake simply overwrites instance.
 */
using UnityEngine;

/// <summary>
/// To comply with the rule of only having 1 available instance
/// </summary>
public class GenericSingleton<T> : MonoBehaviour where T : Component 
{
    public static T instance;

    System.Action m_singletonEvent;
    public System.Action SingletonEvent
    {
        get { return m_singletonEvent; }
        set { m_singletonEvent = value; }
    }

    protected virtual void Awake()
    {
        if (m_singletonEvent != null)
        {
            //Instance did not exist ?
            if (instance == null)
            {
                DontDestroyOnLoad(gameObject);
                m_singletonEvent();
            }
            else
            {
                Destroy(gameObject);
                return;
            }
        }

        instance = GetComponent<T>();
    }

    protected virtual void OnDestroy()
    {
        // Only the current instance clears the static field, so a destroyed duplicate leaves it in
        // place.
        if (instance == GetComponent<T>())
        {
            if (m_singletonEvent != null)
            {
                m_singletonEvent = null;
            }

            instance = null;
        }
    }
}
