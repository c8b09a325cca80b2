/// <summary>
/// Enemy toughness. The first six index ArMath.firstLevelHits and lastLevelHits; CUSTOM keeps the
/// enemy's own health.
/// </summary>
public enum ArEnemyHealth {
	VERY_WEAK = 0,
	WEAK = 1,
	MEDIUM = 2,
	STRONG = 3,
	VERY_STRONG = 4,
	BOSS = 5,
	CUSTOM = 6
}
