/*
 * A serializable HOCPrimitive over a Transform, adding no members.
 */
using UnityEngine;

[System.Serializable]
public class HOCTransform : HOCPrimitive<Transform>
{
}
