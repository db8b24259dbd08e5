using UnityEngine;

// Debug display of an entity's current state; switched off by its owner in a normal game.
public class StateVisualDebug : MonoBehaviour
{
}
