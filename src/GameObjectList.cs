using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of objects in a serializable wrapper, so an array of them works as a list of lists.
/// </summary>
[System.Serializable]
public class GameObjectList
{
    public List<GameObject> m_aoList = new List<GameObject>();

    public int Count
    {
        get { return m_aoList.Count; }
    }

    public GameObject this[int i]
    {
        get { return m_aoList[i]; }
    }
}
