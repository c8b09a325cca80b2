/*
 * Test driver that flips the sibling ArEquipmentHolder between MODULE and PLUGIN every 0.1
 * seconds. After each switch it assigns freshly generated common equipment of the new type, so
 * icon and tooltip swapping can be exercised without end.
 */
using UnityEngine;
using System.Collections;

public class TestModulePluginHolder : MonoBehaviour 
{
	private ArEquipmentHolder _holder;
	
	void Awake()
	{
		_holder = GetComponent<ArEquipmentHolder>();
	}
	
	void Start()
	{
		StartCoroutine(ChangeType());
	}
	
	private IEnumerator ChangeType()
	{
		while (true)
		{
			if (_holder.type == ArEquipment.EquipmentType.MODULE)
			{
				// The type is switched first, and then equipment of the matching kind is assigned.
				_holder.SetType(ArEquipment.EquipmentType.PLUGIN);
				_holder.equipment = ArPluginGen.GeneratePlugin(15, true, ArPlugin.Type.NONE, ArEquipment.Rarity.COMMON, false);
			}
			
			else
			{
				_holder.SetType(ArEquipment.EquipmentType.MODULE);
				_holder.equipment = ArModuleGen.GenerateModule(15, true, ArEquipment.Rarity.COMMON, ArModule.Type.NONE, false);
			}
			
			yield return new WaitForSeconds(0.1f);
		}	
	}
}
