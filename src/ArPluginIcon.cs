/*
 * Tints a plugin icon by plugin type and sets its type sprite. Drone plugins instead take the
 * module modifier tint of their drone slot's top modifier, if there is one.
 */
using UnityEngine;
using System;
	
public class ArPluginIcon : ArEquipmentIcon
{
	public override ArEquipment.EquipmentType type { get { return ArEquipment.EquipmentType.PLUGIN; } }
	
	public override void SetIcon(ArEquipment equipment)
	{
		ArPlugin plugin = (ArPlugin) equipment;
		
		ArPlugin.Type pluginType = plugin.pluginType;
		
		// The plugin type indexes both the tint table and the sprite table.
		Color tint = ArTypes.Colors.PLUGIN_TYPE_TINTS[(int)pluginType];
		
		if (pluginType == ArPlugin.Type.DRONE)
		{	
			ArModifier iMod = plugin.DroneSlot.GetTopModifier(true, false);
			
			if (iMod != null)
				tint = ArTypes.Colors.MODULE_ICON_MODIFIER_TINTS[(int)iMod.type];
		}
		
		backgroundSprite.color = tint;
		_backgroundTint = backgroundSprite.color;
		
		// A null sprite reference keeps the previous sprite name.
		if (ArTypes.Sprites.PLUGIN_TYPE_SPRITE_REFERENCES[(int)pluginType] != null)
			typeSprite.spriteName = ArTypes.Sprites.PLUGIN_TYPE_SPRITE_REFERENCES[(int)pluginType];
	}
}
