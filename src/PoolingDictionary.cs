using System.Collections.Generic;

/// <summary>
/// Holds data of the pooled object
/// </summary>
public struct PoolingDictionary
{   //Stack can be use to hold data set of prefabs and gameobjects
    /// <summary>
    /// The struct holds a reference to the stack, so copies share one stack. A default value has a
    /// null stack.
    /// </summary>
    Stack<UnityEngine.GameObject> m_PooledGameObjects;
    public Stack<UnityEngine.GameObject> PooledGameObjects
    {
        get { return m_PooledGameObjects; }
        set { m_PooledGameObjects = value; }
    }

    UnityEngine.GameObject m_GameObject;
    public UnityEngine.GameObject GameObject
    {
        get { return m_GameObject; }
        set { m_GameObject = value; }
    }

    public PoolingDictionary
        (Stack<UnityEngine.GameObject> _PooledGameObjects, UnityEngine.GameObject _GameObject)
    {
        m_PooledGameObjects = _PooledGameObjects;
        m_GameObject = _GameObject;
    }
}
