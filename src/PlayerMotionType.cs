// HIT kicks the ball, CATCH is a goalkeeper catch or parry, CONTROL receives the ball.
public enum PlayerMotionType
{
    HIT = 0,
    CATCH,
    CONTROL,
}
