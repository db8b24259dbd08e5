using UnityEngine;

/// <summary>
/// A named shared value on a GameObject, read and written by the HOCPrimitives that reference it.
/// </summary>
public class HOCPrimitiveContainer<T> : MonoBehaviour
{
    public T m_oValue = default(T);
}
