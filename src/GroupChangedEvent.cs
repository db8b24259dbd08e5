/*
 * A UnityEvent carrying the chosen option string. It is Serializable, so listeners can be set in
 * the inspector.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class GroupChangedEvent : UnityEvent<string>
{
}
