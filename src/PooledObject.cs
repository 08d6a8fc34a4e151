/*
 * Stores which pool category a GameObject belongs to; instance_destroy passes the object and that
 * category to ObjectPooler.DestroyObject, so it relies on the category having been set.
 */
using UnityEngine;

/// <summary>
/// Classification of GameObject (if toggled)
/// </summary>
public class PooledObject : MonoBehaviour
{
    PooledObjectsEnum m_ObjClassification;

    public PooledObjectsEnum ObjClassification
    {
        get { return m_ObjClassification; }
        set { m_ObjClassification = value; }
    }

    public virtual void instance_destroy()
    {
        ObjectPooler.instance.DestroyObject(m_ObjClassification, gameObject);
    }
}
