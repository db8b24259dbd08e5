using System;

/// <summary>
/// A player's technique, 0 to 100; 75 is the average.
/// </summary>
[Serializable]
public class PlayerSkills
{
    public float control = 75.0f;
}
