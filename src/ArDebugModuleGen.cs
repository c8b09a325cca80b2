/*
 * Debug MonoBehaviour that turns key presses into generated modules shown on a GUIText. The letter
 * keys Q to Y each generate one module at a fixed level, with the same flag and COMMON rarity, and
 * replace the display. Space appends the average damage of RARE modules at three levels.
 */
using UnityEngine;

public class ArDebugModuleGen : MonoBehaviour {

	/// <summary>
	/// Sample size for each Space-key average; each loop sums this many damage values.
	/// </summary>
	public const int AVERAGE_COUNT = 1000;

	public GUIText debugDisplay;

	// Use this for initialization
	void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
	    if(Input.GetKeyDown(KeyCode.Q))
        {
            // Assigning rather than appending, so each letter key shows only the newest module's
            // ToString text.
            debugDisplay.text = ArModuleGen.GenerateModule(1, true, ArEquipment.Rarity.COMMON).ToString();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            debugDisplay.text = ArModuleGen.GenerateModule(5, true, ArEquipment.Rarity.COMMON).ToString();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            debugDisplay.text = ArModuleGen.GenerateModule(6, true, ArEquipment.Rarity.COMMON).ToString();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            debugDisplay.text = ArModuleGen.GenerateModule(10, true, ArEquipment.Rarity.COMMON).ToString();
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            debugDisplay.text = ArModuleGen.GenerateModule(11, true, ArEquipment.Rarity.COMMON).ToString();
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            debugDisplay.text = ArModuleGen.GenerateModule(15, true, ArEquipment.Rarity.COMMON).ToString();
        }

	    if(Input.GetKeyDown(KeyCode.Space))
	    {
	        float average = 0f;
	        for (int i = 0; i < AVERAGE_COUNT; i++)
	        {
	            average += ArModuleGen.GenerateModule(1, ArEquipment.Rarity.RARE).damage;
	        }
	        // Divides by the literal 1000, which equals AVERAGE_COUNT, so a summed damage of 5000
	        // yields an average of 5.
	        average = average/1000;

	        // Appends with += so the three averages accumulate below any earlier text.
	        debugDisplay.text += "Average Lvl 1:" + average + "\n";

	        average = 0;
	        for (int i = 0; i < AVERAGE_COUNT; i++)
	        {
	            average += ArModuleGen.GenerateModule(6, ArEquipment.Rarity.RARE).damage;
	        }
	        average = average/1000;

	        debugDisplay.text += "Average Lvl 6:" + average + "\n";

	        average = 0;
	        for (int i = 0; i < AVERAGE_COUNT; i++)
	        {
	            average += ArModuleGen.GenerateModule(11, ArEquipment.Rarity.RARE).damage;
	        }
	        average = average/1000;

	        debugDisplay.text += "Average Lvl 11:" + average + "\n";
	    }
    }
}
