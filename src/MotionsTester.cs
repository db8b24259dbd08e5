using UnityEngine;

/// <summary>
/// Marks a motion test scene; its presence turns on the match's motion-testing paths.
/// </summary>
public class MotionsTester : MonoBehaviour
{
}
