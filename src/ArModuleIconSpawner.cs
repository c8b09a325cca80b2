/*
 * Instantiates an equipment icon prefab under this object on Awake, with the given scale, offset
 * and border setting. If an ArEquipmentHolder sits on the same object, it registers the icon as
 * the holder's module or plugin icon. The icon becomes the active one when the types match and is
 * hidden otherwise. The spawner then removes itself, and subclasses change only the icon size and
 * type.
 */
using UnityEngine;

public class ArModuleIconSpawner : MonoBehaviour 
{
	public Transform iconPrefab;
	public bool hideIcon;
	public Vector3 iconScale = new Vector3(1, 1, 1);
	public Vector3 iconOffset = new Vector3(0, 0, 0);
	public bool showBorder = true;
	
	protected static readonly Vector3 MODULE_ICON_SIZE = new Vector3(88, 68, 1);
	
	void Awake()
	{
		Transform icon_parent = GetComponent<Transform>();
		
		Transform icon = Instantiate(iconPrefab, transform.position, transform.rotation) as Transform;
		icon.gameObject.layer = gameObject.layer;
		// The icon was created at this object's position, so after parenting the offset is added
		// in the parent's local space.
		icon.parent = icon_parent;
		icon.localScale = iconScale;
		icon.localPosition += iconOffset;
		
		ArEquipmentIcon equipment_icon = icon.GetComponent<ArEquipmentIcon>();
		
		ArEquipmentHolder holder = GetComponent<ArEquipmentHolder>();
		if (holder != null)
		{
			// The typed slot is filled whatever the holder's current type is. Only holder.icon
			// depends on a match.
			if (type == ArEquipment.EquipmentType.MODULE)
				holder.moduleIcon = (ArModuleIcon) equipment_icon;
			
			else if (type == ArEquipment.EquipmentType.PLUGIN)
				holder.pluginIcon = (ArPluginIcon) equipment_icon;
				
			if (holder.type == type)
				holder.icon = equipment_icon;
			
			else
				hideIcon = true;
		}
		
		// With no holder, hideIcon keeps its inspector value.
		equipment_icon.HideIcon(hideIcon);
		equipment_icon.borderSprite.gameObject.SetActive(showBorder);
		
		// Only this component is destroyed, so the setup runs once per spawner and the icon and
		// holder stay.
		Destroy(this);
	}

	void OnDrawGizmos()
	{
		// The gizmo box is iconScale times iconSize times the world scale; for example, unit
		// scales draw 88 by 68 by 1.
		Gizmos.DrawWireCube(transform.position, Vector3.Scale(iconScale, Vector3.Scale(iconSize, transform.lossyScale)));
	}
	
	protected virtual Vector3 iconSize { get { return MODULE_ICON_SIZE; } }
	protected virtual ArEquipment.EquipmentType type { get { return ArEquipment.EquipmentType.MODULE; } }
}
