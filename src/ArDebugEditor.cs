/*
 * Debug editor that builds equipment from on-screen UI widgets and writes it straight into the
 * whiteboard arrays. ConstructModule reads cooldown, damage, uses, four modifier slots and a
 * module type, then stores a new ArModule in a loadout slot. ConstructPlugin reads a plugin type
 * and rank and stores a generated plugin. The string helpers turn popup text into enum values and
 * ranks.
 */
using UnityEngine;

public class ArDebugEditor {
  
  public static void ConstructModule(int index) {
    // float.Parse and int.Parse throw on text that is not a number, so every number field must
    // hold valid input before a click.
    float cooldown = 
      float.Parse(GameObject.Find("Cooldown Value").GetComponent<UINumberInput>().text);
    float damage = 
      float.Parse(GameObject.Find("Damage Value").GetComponent<UINumberInput>().text);
    int uses = 
      int.Parse(GameObject.Find("Use Value").GetComponent<UINumberInput>().text);
    
    ArModifier.Type[] modifierTypes = new ArModifier.Type[4];
    int[] modifierRanks = new int[4];
    // The four rows are found by name as "Modifier List 1" to "Modifier List 4", each paired with
    // "Modifier Rank 1" to "Modifier Rank 4".
    for(int i=0; i<4; i++) {
      ArModifier.Type modType = stringToModifierType(GameObject.Find("Modifier List " + (i+1)).GetComponent<UIPopupList>().selection);
      // A slot set to NONE is skipped, so both its type entry and its rank entry keep their
      // default zero values.
      if(modType == ArModifier.Type.NONE) {
        continue;
      }
      
      modifierTypes[i] = modType;
      modifierRanks[i] = stringToRank(GameObject.Find("Modifier Rank " + (i+1)).GetComponent<UIPopupList>().selection);
    }
    
    ArModule.Type moduleType = stringToModuleType(GameObject.Find("Module Type").GetComponent<UIPopupList>().selection);
    
    ArModule.Config config = new ArModule.Config {
      cooldown = cooldown, 
      damage = damage, 
      uses = uses, 
      modifierTypes = modifierTypes, 
      modifierRanks = modifierRanks, 
      moduleType = moduleType
    };
    
    ArModule newModule = new ArModule(config, true);
    
    // The index is not range-checked here, so it must be a valid loadout slot.
    ArWhiteBoard.loadout[index] = newModule;
  }
  
  public static void ConstructPlugin(int index) {
    ArPlugin.Type pluginType = 
      stringToPluginType(GameObject.Find("PLUGINS/Plugin Type").GetComponent<UIPopupList>().selection);
    int rank = 
      int.Parse(GameObject.Find("PLUGINS/Plugin Rank").GetComponent<UINumberInput>().text);
    ArWhiteBoard.plugins[index] = ArPluginGen.GeneratePlugin(rank, true, pluginType); // COMMON rarity for me!
  }
  
  static ArModifier.Type stringToModifierType(string type) {
    // The popup text is upper-cased before parsing, so it must match a member name once
    // capitalised. Enum.Parse throws on text with no matching member.
    return (ArModifier.Type)(int)System.Enum.Parse(typeof(ArModifier.Type), type.ToUpper());
  }
  
  static ArModule.Type stringToModuleType(string type) {
    return (ArModule.Type)(int)System.Enum.Parse(typeof(ArModule.Type), type.ToUpper());
  }
  
  static ArPlugin.Type stringToPluginType(string type) {
    return (ArPlugin.Type)(int)System.Enum.Parse(typeof(ArPlugin.Type), type.ToUpper());
  }
  
  /// <summary>
  /// Maps the roman numerals "I", "II" and "III" to 1, 2 and 3. Any other text, including an empty
  /// selection, gives 0.
  /// </summary>
  static int stringToRank(string rankString) {
    int rank = 0;
    
    switch(rankString) {
      case "I":
        rank = 1;
        break;
      case "II":
        rank = 2;
        break;
      case "III":
        rank = 3;
        break;
      default:
        rank = 0;
        break;
    }
    
    return rank;
  }
}
