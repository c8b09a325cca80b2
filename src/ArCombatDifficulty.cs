/// <summary>
/// Difficulty of a combat room or an ambush wave. EASY to HARD index the combat room prefabs.
/// </summary>
public enum ArCombatDifficulty {
	EASY = 0,
	MEDIUM = 1,
	HARD = 2,
	BOSS = 3
}
