/*
 * A serializable HOCPrimitive over a Vector2, adding no members.
 */
using UnityEngine;

[System.Serializable]
public class HOCVector2 : HOCPrimitive<Vector2>
{
}
