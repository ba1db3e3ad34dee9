/*
 * Plain data holder for one ball: its kind, position, scale, color and a position modifier.
 */
using UnityEngine; 

public class BallState
{

    public enum BALLSTATE
    {
        NORMAL_BALL = 0,
        SNAKE_DEATH_BALL
    };

    public BALLSTATE MyBallState;
    public Vector2 MyPosition;
    public Vector2 MyScale;
    public Color MyColor;
    public float PosMod;

    public BallState()
    {

    }

}
