/*
 * Reuses the module icon spawner with a 110 by 110 gizmo size and the PLUGIN type, so the base
 * Awake fills the holder's pluginIcon slot.
 */
using UnityEngine;

public class ArPluginIconSpawner : ArModuleIconSpawner 
{
	protected static readonly Vector3 PLUGIN_ICON_SIZE = new Vector3(110, 110, 1);
	
	protected override Vector3 iconSize { get { return PLUGIN_ICON_SIZE; } }
	protected override ArEquipment.EquipmentType type { get { return ArEquipment.EquipmentType.PLUGIN; } }
}
