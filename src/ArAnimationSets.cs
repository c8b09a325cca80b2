/// <summary>
/// Clip index sets shared by several animated objects.
/// </summary>
public static class ArAnimationSets {
	/// Clip indices of destructibles (ArTypes.SmoothMoves.Animations.Barrel).
	public enum Destructible {
		IdleState = ArTypes.SmoothMoves.Animations.Barrel.IDLE,
		DeathState = ArTypes.SmoothMoves.Animations.Barrel.EXPLODING,
		DestroyedState = ArTypes.SmoothMoves.Animations.Barrel.DEATH
	}
}
