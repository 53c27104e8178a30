/*
 * Counter-damage passive. Initialize subscribes OnDeffense to the owner's defense event and
 * records whether the owner is the AI. Each defense then hits the current target of the matching
 * floor (the PvP AI floor for the AI, the current floor for the player) for finalDamage ×
 * pushDamageFactor. With finalDamage 200 and the default factor, that is 100 damage.
 */
using UnityEngine;

public class ShieldSkill_Push : ShieldAndArmorSkill
{
  private bool isAi;
  public float pushDamageFactor = 0.5f;

  public override void Initialize()
  {
    switch (this.GetComponentInParent<CharacterController>())
    {
      case PlayerController _:
        GameManager.instance.playerController.event_Deffense.AddListener(this.OnDeffense);
        break;
      default:
        this.isAi = true;
        GameManager.instance.aiController.event_Deffense.AddListener(this.OnDeffense);
        break;
    }
  }

  public void OnDeffense()
  {
    if (this.isAi)
    {
      // No floor means no target, so the counter-hit is skipped.
      if (GameManager.instance.pvpAIFloor == null)
        return;
      GameManager.instance.pvpAIFloor.GetTarget().HitDamage(HIT.NORMAL, GameManager.instance.aiController.finalDamage * this.pushDamageFactor);
    }
    else
    {
      if (GameManager.instance.currentFloor == null)
        return;
      GameManager.instance.currentFloor.GetTarget().HitDamage(HIT.NORMAL, GameManager.instance.playerController.finalDamage * this.pushDamageFactor);
    }
  }
}
