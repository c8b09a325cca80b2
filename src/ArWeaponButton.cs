/*
 * Extends the equipment button for a holder that carries a module, showing the uses left as a fill
 * and a live cooldown countdown. Attack, cooldown and death events are handled only while the
 * button is enabled. An attack with this module flashes the overlay and refreshes the fill. When
 * uses reach zero, a coroutine prints the remaining cooldown each frame until it ends. Player
 * death stops all running coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (ArEquipmentHolder))]
public class ArWeaponButton : ArEquipmentButton
{
  public const float COOLDOWN_FLASH_TIME = 0.3f;
  private UILabel _cooldownInt;
  private UILabel _cooldownDec;

  protected override void OnEnable()
  {
    base.OnEnable();
    
    ArEventManager.Combat.OnAttack += OnAttack;
    ArEventManager.Loadout.UsableModulesOnCooldown += UsableModulesOnCooldown;
    ArEventManager.Player.OnDeath += PlayerOnDeath;
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    
    ArEventManager.Combat.OnAttack -= OnAttack;
    ArEventManager.Loadout.UsableModulesOnCooldown -= UsableModulesOnCooldown;
    ArEventManager.Player.OnDeath -= PlayerOnDeath;
  }

  /// <summary>
  /// The module's uses and cooldown are reset both on start and on destroy.
  /// </summary>
  protected override void Start()
  {
    base.Start();

    if (_equipmentHolder.module != null)
    {
      _equipmentHolder.module.ResetUsesAndCooldown();
    }
  }

  protected virtual void OnDestroy()
  {
    if (_equipmentHolder.module != null)
    {
      _equipmentHolder.module.ResetUsesAndCooldown();
    }
  }

  protected void OnAttack(ArModule attackModule)
  {
    if (_isEmpty) return;
    
    // Only the button whose equipment equals the attacking module flashes, for that module's
    // attackTime, and then refreshes.
    if (attackModule.Equals(equipment))
    {
      StartCoroutine(FlashOverlay(USE_ICON_FLASH_COLOR, attackModule.attackTime));
      RefreshUses();
    }
  }

  /// <summary>
  /// Icon references are fetched on first use. The fill is usesRemaining / uses, so 2 of 4 uses
  /// gives 0.5. At zero or below, the background turns full and red, the type sprite gives way to
  /// the countdown labels, and the timer starts.
  /// </summary>
  protected override void RefreshUses()
  {
    if (!IconReferencesSet())
    {
      SetIconReferences();
    }

    ArModule module = _equipmentHolder.module;

    if (module.usesRemaining <= 0.0f)
    {
      _backgroundSprite.fillAmount = 1.0f;
      _backgroundSprite.color = Color.red;
      _typeSprite.gameObject.SetActive(false);
      _cooldownInt.gameObject.SetActive(true);
      _cooldownDec.gameObject.SetActive(true);
      StartCoroutine(CooldownTimerUpdate(module.cooldown));
    }
    else
    {
      _backgroundSprite.fillAmount = module.usesRemaining / module.uses;
      _typeSprite.gameObject.SetActive(true);
      _cooldownInt.gameObject.SetActive(false);
      _cooldownDec.gameObject.SetActive(false);
    }
  }

  private IEnumerator CooldownTimerUpdate(float duration)
  {
    // The loop ends when the cooldown reaches zero or the labels become inactive. While timeScale
    // is 0 it keeps waiting without updating the text.
    while (_equipmentHolder.module.currCooldown > 0.0f && _cooldownInt.gameObject.activeInHierarchy)
    {
      if (Time.timeScale > 0)
      {
        // Rounds to hundredths, so 3.456 becomes 3.46 and prints as "3" and ".46".
        float timeToPrint = Mathf.Round(_equipmentHolder.module.currCooldown * 100.0f) / 100.0f;
        _cooldownInt.text = ((int) timeToPrint).ToString();
        _cooldownDec.text = "." + (timeToPrint * 100.0f % 100).ToString("00");
      }

      yield return new WaitForEndOfFrame();
    }

    _cooldownInt.gameObject.SetActive(false);
    _cooldownDec.gameObject.SetActive(false);
    _typeSprite.gameObject.SetActive(true);
    _cooldownInt.text = "0";
    _cooldownDec.text = ".00";

    _equipmentHolder.icon.ResetComponentTints();
  }

  private void PlayerOnDeath(GameObject playerObject)
  {
    StopAllCoroutines();
  }

  protected override void SetIconReferences()
  {
    base.SetIconReferences();

    ArModuleIcon moduleIcon = (ArModuleIcon) _equipmentHolder.icon;

    _cooldownInt = moduleIcon.cooldownInt;
    _cooldownDec = moduleIcon.cooldownDec;
  }

  protected void UsableModulesOnCooldown(ArModule[] modules)
  {
    foreach (ArModule module in modules)
    {
      if (module != null && _equipmentHolder.module != null && module.id == _equipmentHolder.module.id)
      {
        StartCoroutine(FlashOverlay(USE_ICON_FLASH_COLOR, COOLDOWN_FLASH_TIME));
      }
    }
  }
}
