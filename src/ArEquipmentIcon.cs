/*
 * Base class for module and plugin icons. It groups the sprites that draw an item, and subclasses
 * fill them in through SetIcon. It also provides shared helpers for layering, tinting, showing or
 * hiding the group, and rendering with a replacement material.
 */
using UnityEngine;

public abstract class ArEquipmentIcon : MonoBehaviour {
  protected Transform _transform;

  public Transform iconGroup;
  public UIFilledSprite backgroundSprite;
  public UISlicedSprite typeSprite;
  public UISlicedSprite overlaySprite;
  public UISprite borderSprite;
  /// <summary>
  /// Base background colour. It is not assigned here, and both tint methods use it as the starting
  /// colour.
  /// </summary>
  protected Color _backgroundTint;

	public abstract ArEquipment.EquipmentType type { get; }

	private void Awake() {
	  _transform = GetComponent<Transform>();
	}

  /// <summary>
  /// Only direct children are moved to the new layer. Deeper descendants keep their layer.
  /// </summary>
  public void SetLayer(int layer) {
    if (gameObject.layer != layer) {
      gameObject.layer = layer;
  
      foreach (Transform child in _transform) {
		    child.gameObject.layer = layer;
      }
    }
  }

	///
	/// Icon Rendering
	///
	public abstract void SetIcon(ArEquipment equipment);
	
  public void SetComponentTints(Color color) {
    // Colours multiply per channel. White leaves the background at its base tint, while a grey of
    // 0.5 halves each channel.
    backgroundSprite.color = _backgroundTint * color;
    typeSprite.color = color;
  }

  public void ResetComponentTints() {
    backgroundSprite.color = _backgroundTint;
    typeSprite.color = Color.white;
  }

  /// <summary>
  /// Pass false to show the icon group.
  /// </summary>
  public void HideIcon(bool hide = true) {
    iconGroup.gameObject.SetActive(!hide);
  }
  
  /// <summary>
  /// Builds a private copy of the current atlas with the new material, so other icons that share
  /// the original atlas are unaffected. Each call adds another UIAtlas component. Only direct
  /// children of iconGroup are retargeted.
  /// </summary>
  public void SetMaterial(Material material) {
    UIAtlas oldAtlas = backgroundSprite.atlas;
    UIAtlas newAtlas = gameObject.AddComponent<UIAtlas>();    
    oldAtlas.CopyTo(ref newAtlas);
    newAtlas.spriteMaterial = material;
    
    backgroundSprite.atlas = newAtlas;
    typeSprite.atlas = newAtlas;
    overlaySprite.atlas = newAtlas;
    
    foreach (Transform child in iconGroup) {
      UISprite childSprite = child.GetComponent<UISprite>();
      
      if (childSprite != null) {
        childSprite.atlas = newAtlas;
      }
    }
  }
}
