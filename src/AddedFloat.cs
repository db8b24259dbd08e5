using UnityEngine;

/// A float we can add to another
public class AddedFloat : MonoBehaviour
{
    public float value;
}
