/*
 * An equipment button that also tints its plug sprite to match the icon background. This handler
 * is added after the base one, so it copies the colour after the icon refresh.
 */
using UnityEngine;

[RequireComponent(typeof(ArEquipmentHolder))]
public class ArPluginButton : ArEquipmentButton
{
    public UISprite pluginPlug;

    protected override void OnEnable()
    {
        base.OnEnable();

        ArEventManager.Loadout.OnChanged += UpdatePlugin;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        ArEventManager.Loadout.OnChanged -= UpdatePlugin;
    }

    void UpdatePlugin()
    {
        if (_backgroundSprite != null && pluginPlug != null)
        {
            pluginPlug.color = _backgroundSprite.color;
        }
    }
}
