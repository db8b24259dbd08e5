using UnityEngine;

// Marks an enum field edited as a flags mask in the inspector.
public class EnumFlagsAttribute : PropertyAttribute
{
}
