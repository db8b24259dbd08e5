// The side a goalkeeper motion reaches to, seen from the keeper.
public enum PlayerMotionDirectionGK
{
    CENTER = 0,
    LEFT,
    RIGHT,
}
