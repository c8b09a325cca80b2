/// <summary>
/// Clip indices of the boss fists (ArTypes.SmoothMoves.Animations.Wreckursion.Fist).
/// </summary>
public enum SeekTellAttackAnimations {
	SEEK = ArTypes.SmoothMoves.Animations.Wreckursion.Fist.IDLE,
	TELL = ArTypes.SmoothMoves.Animations.Wreckursion.Fist.RAISE,
	ATTACK = ArTypes.SmoothMoves.Animations.Wreckursion.Fist.ATTACK,
	EXPLODING = ArTypes.SmoothMoves.Animations.Wreckursion.Fist.DIE
}
