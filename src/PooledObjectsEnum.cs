/// <summary>
/// The pools of ObjectPooler, named as the ObjectName of their PoolableObjectStruct
/// </summary>
public enum PooledObjectsEnum
{
    FeathersPar
}
