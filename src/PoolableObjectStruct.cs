/*
 * Groups a pool entry's name, its GameObject and how many copies to pool into one value. Being a
 * struct, it is copied on assignment, so setting a property on a copy leaves the original
 * unchanged.
 */
using UnityEngine;

public struct PoolableObjectStruct
{
    //Holds the object for this game code naming convention
    string m_ObjectName;
    public string ObjectName
    {
        get { return m_ObjectName; }
        set { m_ObjectName = value; }
    }

    GameObject m_GameObject;
    public GameObject GameObject
    {
        get { return m_GameObject; }
        set { m_GameObject = value; }
    }

    uint m_PoolAmount;
    public uint PoolAmount
    {
        get { return m_PoolAmount; }
        set { m_PoolAmount = value; }
    }

    public PoolableObjectStruct
        (string _ObjectName, GameObject _GameObject, uint _PoolAmount)
    {
        m_ObjectName = _ObjectName;
        m_GameObject = _GameObject;
        m_PoolAmount = _PoolAmount;
    }
}
