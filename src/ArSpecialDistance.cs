/// <summary>
/// How far from the starting room a special room is placed.
/// </summary>
public enum ArSpecialDistance {
	NEAR = 0,
	FAR = 1
}
