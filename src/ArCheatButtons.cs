/*
 * Debug shortcut that jumps straight into a run at one of three preset tiers. Clicking sets player
 * health to int.MaxValue, generates a loadout, sets the session depth and loads the gameplay scene
 * through a tier-specific loading scene.
 */
using UnityEngine;

 public class ArCheatButtons : MonoBehaviour {
  public enum CheatTier {
    SUNSET = 0,
    GLITCH = 1,
    CPU = 2
  }
  
  public CheatTier myTier;
  
  private void OnClick() {
    // Give player enough health to last any level
    ArWhiteBoard.session.playerHealth = int.MaxValue;
    
    // Each tier passes the same number to GenerateLoadout and to depth. For example, GLITCH uses 6
    // for both and loads through "GlitchlightLoadingScene". There is no default case, so a value
    // outside the enum only sets the health.
    switch (myTier) {
      case CheatTier.SUNSET:
        ArModuleGen.GenerateLoadout(1);
        ArWhiteBoard.session.depth = 1;
        ArApplication.LoadLevel("GameplayScene","SunsetLoadingScene");

        break;
      case CheatTier.GLITCH:
        ArModuleGen.GenerateLoadout(6);
        ArWhiteBoard.session.depth = 6;
        ArApplication.LoadLevel("GameplayScene","GlitchlightLoadingScene");

        break;
      case CheatTier.CPU:
        ArModuleGen.GenerateLoadout(11);
        ArWhiteBoard.session.depth = 11;
        ArApplication.LoadLevel("GameplayScene","CpuLoadingScene");
        break;
    }
  }
}
