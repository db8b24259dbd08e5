// When a hit motion can be used: always, only on a ball the player does not own, or only with the ball.
public enum PlayerMotionHitWhen
{
    BOTH = 0,
    VOLLEY,
    WITH_BALL,
}
