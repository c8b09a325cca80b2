using System;
using UnityEngine;

public class ArUniqueDropTable: MonoBehaviour {
	/// <summary>
	/// PlayerPrefs-style key under which the unique-drop bitmask is saved and loaded.
	/// </summary>
	public const string UNIQUE_KEY = "__AR_UNIQUE_DROPS__";
	
	public const int tierOneCount = 3;
	public const int tierTwoCount = 6;
	public static int minIndex {
		get {
			// Depth 0–9 uses indices 0–2, depth 10–14 uses 3–8, depth 15–19 uses 9–19. Any other
			// depth falls back to 0–2.
			switch(ArWhiteBoard.session.depth / 5) {
				case 2: return tierOneCount;
				case 3: return tierOneCount + tierTwoCount;
				default: return 0;
			}
		}
	}
	public static int maxIndex {
		get {
			switch(ArWhiteBoard.session.depth / 5) {
				case 2: return tierOneCount + tierTwoCount;
				case 3: return chances.Length;
				default: return tierOneCount;
			}
		}
	}
	
	/// <summary>
	/// Static and shared by all instances. Entry 1 means the unique can still drop, 0 means it has
	/// already dropped.
	/// </summary>
	static int[] chances = new int[20];
	
	//Called at the beginning of a dungeon run, loads unique drops from data
	public void Start() {
		BuildChances(ArData.Load(UNIQUE_KEY));
	}
	
	//Called at the end of a dungeon run
	public void OnDestroy() {
		ArData.Save(UNIQUE_KEY, StoreChances());
	}
	
	public void BuildChances(int compressedChances) {
		// A stored 0 is treated as a fresh save with every unique available. This includes the
		// case where every unique has already dropped.
		if(compressedChances == 0) {
			compressedChances = int.MaxValue;
		}
		
		for(int i=0; i < chances.Length; i++) {
			// Bit i of the saved int maps to entry i.
			chances[i] = (compressedChances & 1);
			compressedChances >>= 1;
		}
	}
	
	public int StoreChances() {
		int retVal = 0;
		// Packs from the highest index down. The final left shift is one too many and is undone on
		// the next line.
		for(int i=chances.Length - 1; i>=0; i--) {
			retVal += chances[i];
			retVal <<= 1;
		}
		retVal >>= 1;
		// For example, only entries 0 and 2 set gives 0b101 = 5.
		return retVal;
	}
	
	public static ArEquipment PickModule() {
		int max = 0;
		for(int i = minIndex; i < maxIndex; i++) {
			max += chances[i];
		}
		// Every available entry weighs 1, so the pick is uniform among the uniques left in the
		// current tier.
		var roll = UnityEngine.Random.value * max;
		
		for(int i = minIndex; i < maxIndex; i++) {
			if(roll < chances[i]) {
				//found a viable module, zero it out and return it
				chances[i] = 0;
				// A drone config at this index makes a plugin. Otherwise the index is read as a
				// weapon module.
				if(ArUniqueData.getUniqueDroneConfig(i) != null) {
					return new ArPlugin(ArUniqueData.getUniqueDroneConfig(i), true);
				} else {
					return new ArModule(ArUniqueData.getUniqueWeaponConfig(i), true);
				}
			}
			roll -= chances[i];
		}
		//This should only be triggered if we're at max level
		return ArModuleGen.GenerateModule(ArWhiteBoard.session.depth + 1, true, ArEquipment.Rarity.COMMON, ArModule.Type.NONE, false);
	}
}
