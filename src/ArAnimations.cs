/// <summary>
/// Clip indices of enemy bodies (ArTypes.SmoothMoves.Animations.Enemy) and of the demo statue.
/// </summary>
public enum ArAnimations {
	IDLE = ArTypes.SmoothMoves.Animations.Enemy.IDLE,
	HURT = ArTypes.SmoothMoves.Animations.Enemy.HURT,
	ATTACK = ArTypes.SmoothMoves.Animations.Enemy.ATTACK,
	DEATH = ArTypes.SmoothMoves.Animations.Enemy.DEAD,
	DEMO_IDLE = 0,
	DEMO_WANTSGAME = 1,
	DEMO_FIGHT = 2,
	DEMO_EXIT = 3,
	DEMO_ESCAPE = ArTypes.SmoothMoves.Animations.PunchingStatue.ESCAPE
}
