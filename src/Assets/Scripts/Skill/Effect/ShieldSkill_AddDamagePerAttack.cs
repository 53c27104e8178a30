/*
 * Stacking damage passive. Initialize subscribes DamageUpPerAttack to the owner's attack event and
 * records whether the owner is the AI. The base damagePower bonus is not applied, because the base
 * Initialize is not called. On each attack, addDamageByTick is added to damageUpPerAttack until it
 * reaches addMaxDamage; with the defaults of 0.002 and 0.1, that takes about 50 attacks.
 */
using UnityEngine;

public class ShieldSkill_AddDamagePerAttack : ShieldAndArmorSkill
{
  private bool isAI;
  public float addDamageByTick = 0.002f;
  public float addMaxDamage = 0.1f;
  private CharacterController ch;

  public override void Initialize()
  {
    this.ch = this.GetComponentInParent<CharacterController>();
    switch (this.ch)
    {
      case PlayerController _:
        GameManager.instance.playerController.event_Attack.AddListener(this.DamageUpPerAttack);
        break;
      default:
        this.isAI = true;
        GameManager.instance.aiController.event_Attack.AddListener(this.DamageUpPerAttack);
        break;
    }
  }

  public void DamageUpPerAttack()
  {
    if (this.isAI)
    {
      // The cap is checked before adding, so the total stops once it is at or above addMaxDamage.
      if (GameManager.instance.aiController.damageUpPerAttack >= this.addMaxDamage)
        return;
      GameManager.instance.aiController.damageUpPerAttack += this.addDamageByTick;
    }
    else
    {
      if (GameManager.instance.playerController.damageUpPerAttack >= this.addMaxDamage)
        return;
      GameManager.instance.playerController.damageUpPerAttack += this.addDamageByTick;
    }
  }
}
