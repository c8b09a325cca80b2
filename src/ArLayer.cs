/// <summary>
/// Layers the gameplay controls pick on, for ArTypes.Layers.GetBitmask.
/// </summary>
public static class ArLayer {
	public const int PLAYER = ArTypes.Layers.PLAYER;
	public const int ENEMIES = ArTypes.Layers.ENEMY;
	public const int INTERACTIBLES = ArTypes.Layers.INTERACTIBLE;
	/// Other things the player can attack (destructibles, punching bag).
	public const int ZODIAC = ArTypes.Layers.DESTRUCTIBLE;
	/// World-space UI seen by the game camera.
	public const int GAMEPLAY_UI = 0x11;
	public const int HUD = ArTypes.Layers.HUD;
}
