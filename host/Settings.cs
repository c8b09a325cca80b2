// The project settings Unity would hold: the layer collision matrix and the screen size.
using UnityEngine;

namespace GameHost {
	public static class Settings {
		public const int ScreenWidth = 960, ScreenHeight = 640;

		public static void Apply() {
			HostInput.SetScreen(ScreenWidth, ScreenHeight);
			// Attack layers: player attacks (ATTACK_TARGET_ENEMY) hit enemies, enemy attacks
			// (ATTACK_TARGET_PLAYER) hit the player, explosions (ATTACK_TARGET_ALL) hit both.
			for (int layer = 0; layer < 32; layer++) {
				Physics.IgnoreLayerCollision(ArTypes.Layers.ATTACK_TARGET_ENEMY, layer, layer != ArTypes.Layers.ENEMY && layer != ArTypes.Layers.DESTRUCTIBLE);
				Physics.IgnoreLayerCollision(ArTypes.Layers.ATTACK_TARGET_PLAYER, layer, layer != ArTypes.Layers.PLAYER && layer != ArTypes.Layers.DRONE);
				Physics.IgnoreLayerCollision(ArTypes.Layers.ATTACK_TARGET_ALL, layer, layer != ArTypes.Layers.PLAYER && layer != ArTypes.Layers.ENEMY && layer != ArTypes.Layers.DESTRUCTIBLE && layer != ArTypes.Layers.DRONE);
			}
		}
	}
}
