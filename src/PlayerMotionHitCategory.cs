/// <summary>
/// Kinds of hit motion; NORMAL is zero, so it is the default value.
/// </summary>
public enum PlayerMotionHitCategory
{
    NORMAL = 0,
    HEADER,
    VOLLEY,
    BICYCLE_KICK,
}
