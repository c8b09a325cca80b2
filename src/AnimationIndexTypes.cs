/// <summary>
/// Clip indices of the boss body (ArTypes.SmoothMoves.Animations.Wreckursion.Body).
/// </summary>
public enum AnimationIndexTypes {
	/// <summary>
	/// Each value is the clip constant itself, so casting a member to int gives the clip index to
	/// play.
	/// </summary>
	Idle = ArTypes.SmoothMoves.Animations.Wreckursion.Body.IDLE,
	/// <summary>
	/// From here on, member names differ from clip names: RageIn is VULNERABLE_OUT and Withdraw is
	/// VULNERABLE_IN, so match clips by value, not by name.
	/// </summary>
	RageIn = ArTypes.SmoothMoves.Animations.Wreckursion.Body.VULNERABLE_OUT,
	RageFlash = ArTypes.SmoothMoves.Animations.Wreckursion.Body.VULNERABLE,
	Withdraw = ArTypes.SmoothMoves.Animations.Wreckursion.Body.VULNERABLE_IN,
	OpenMortar = ArTypes.SmoothMoves.Animations.Wreckursion.Body.OPEN_MORTAR,
	CloseMortar = ArTypes.SmoothMoves.Animations.Wreckursion.Body.CLOSE_MORTAR,
	OpenGun = ArTypes.SmoothMoves.Animations.Wreckursion.Body.OPEN_GUN,
	CloseGun = ArTypes.SmoothMoves.Animations.Wreckursion.Body.CLOSE_GUN,
	StartRage = ArTypes.SmoothMoves.Animations.Wreckursion.Body.RAGE_MODE,
	/// <summary>
	/// Explode is the plain DEATH clip. ExplodeRage is TRUE_DEATH, and RageOut is VULNERABLE_RAGE.
	/// </summary>
	Explode = ArTypes.SmoothMoves.Animations.Wreckursion.Body.DEATH,
	RageOut = ArTypes.SmoothMoves.Animations.Wreckursion.Body.VULNERABLE_RAGE,
	Intro = ArTypes.SmoothMoves.Animations.Wreckursion.Body.ARRIVAL,
	ExplodeRage = ArTypes.SmoothMoves.Animations.Wreckursion.Body.TRUE_DEATH
}
