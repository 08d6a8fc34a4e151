using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out inactive copies of the scene's prefabs instead of instantiating them each time
/// </summary>
public class ObjectPooler : GenericSingleton<ObjectPooler>
{
    [SerializeField]
    List<PoolableObjectStruct> m_PoolableObjects = new List<PoolableObjectStruct>();

    Dictionary<PooledObjectsEnum, PoolingDictionary> m_Pools = new Dictionary<PooledObjectsEnum, PoolingDictionary>();

    protected override void Awake()
    {
        base.Awake();

        foreach (PoolableObjectStruct _poolable in m_PoolableObjects)
        {
            // ObjectName must be the name of a PooledObjectsEnum value.
            PooledObjectsEnum _kind = (PooledObjectsEnum)System.Enum.Parse(typeof(PooledObjectsEnum), _poolable.ObjectName);
            m_Pools[_kind] = new PoolingDictionary(new Stack<GameObject>(), _poolable.GameObject);

            for (uint j = 0; j < _poolable.PoolAmount; j++)
            {
                DestroyObject(_kind, CreatePooledObject(_kind));
            }
        }
    }

    GameObject CreatePooledObject(PooledObjectsEnum _Kind)
    {
        GameObject _gameObject = Instantiate(m_Pools[_Kind].GameObject);
        _gameObject.AddComponent<PooledObject>().ObjClassification = _Kind;
        return _gameObject;
    }

    /// <summary>
    /// An active object of that pool at that place; a new copy of the prefab when the pool is empty
    /// </summary>
    public GameObject instance_create(PooledObjectsEnum _Kind, Vector3 _Position, Quaternion _Rotation)
    {
        Stack<GameObject> _pooledGameObjects = m_Pools[_Kind].PooledGameObjects;
        GameObject _gameObject = _pooledGameObjects.Count > 0 ? _pooledGameObjects.Pop() : CreatePooledObject(_Kind);
        _gameObject.transform.position = _Position;
        _gameObject.transform.rotation = _Rotation;
        _gameObject.SetActive(true);
        return _gameObject;
    }

    /// <summary>
    /// Deactivates the object and puts it back on its pool's stack
    /// </summary>
    public void DestroyObject(PooledObjectsEnum _Kind, GameObject _GameObject)
    {
        _GameObject.SetActive(false);
        m_Pools[_Kind].PooledGameObjects.Push(_GameObject);
    }
}
