/*
 * Registers itself in ArManagerReferences on Awake. It empties the loadout for the tutorial and
 * puts it back when a level unloads. WipeLoadout backs up modules and plugins before clearing
 * them; the order matters, because clearing first would leave nothing to restore. RestoreLoadout
 * is hooked to OnLevelUnloaded while the component is enabled.
 */
using UnityEngine;

public class ArTutorialLoadout : MonoBehaviour
{
    // Unity Callbacks
    
    void Awake()
    {
        ArManagerReferences.tutorialLoadout = this;
    }
    
    void OnEnable()
    {
        ArEventManager.Game.OnLevelUnloaded += RestoreLoadout;
    }
    
    void OnDisable()
    {
        ArEventManager.Game.OnLevelUnloaded -= RestoreLoadout;
    }
    
    public void WipeLoadout()
    {
        ArLoadout.BackupModules( );
        ArLoadout.BackupPlugins( );
        
        ArLoadout.ClearModules( false );
        ArLoadout.ClearPlugins( true );
    }
    
    public void RestoreLoadout()
    {
        ArLoadout.RestoreModules( false );
        ArLoadout.RestorePlugins( true );
    }
}
