/*
 * Sets a module icon's background tint and type sprite from an ArModule. The equipment passed in
 * must be an ArModule, or the cast throws.
 */
using UnityEngine;
using System;

public class ArModuleIcon : ArEquipmentIcon
{
	public UILabel cooldownInt;
	public UILabel cooldownDec;
	
	public override ArEquipment.EquipmentType type { get { return ArEquipment.EquipmentType.MODULE; } }
	
	/// <summary>
	/// The tint table is read once when the class is first used.
	/// </summary>
	private static Color[] MOD_TINTS = ArTypes.Colors.MODULE_ICON_MODIFIER_TINTS;
	
	public override void SetIcon(ArEquipment equipment)
	{
		ArModule module = (ArModule) equipment;
		
		ArModule.Type modType = module.moduleType;
		ArModifier iMod = module.GetTopModifier(true, false);
		
		// The last table entry is the tint used when the module has no top modifier. Otherwise the
		// modifier's type indexes the table.
		Color tint = MOD_TINTS[MOD_TINTS.Length - 1];
		if (iMod != null)
			tint = MOD_TINTS[(int)iMod.type];
		
		backgroundSprite.color = tint;
		// The applied color is stored in _backgroundTint.
		_backgroundTint = backgroundSprite.color;
		
		// A null entry leaves the previous sprite name in place.
		if (ArTypes.Sprites.MODULE_TYPE_SPRITE_REFERENCES[(int)modType] != null)
			typeSprite.spriteName = ArTypes.Sprites.MODULE_TYPE_SPRITE_REFERENCES[(int)modType];
	}
}
