/// <summary>
/// Door and room directions. Opposites stand in even/odd pairs (see ArMath.opp), and tables are
/// indexed by these values.
/// </summary>
public enum ArDirection {
	NORTH = 0,
	SOUTH = 1,
	EAST = 2,
	WEST = 3,
	NONE = 4
}
