/*
 * Replaces the base damage bonus with a critical bonus, added once to the owner's critical (the
 * player's, or otherwise the AI's).
 */
using UnityEngine;

public class ShieldSkill_Critical : ShieldAndArmorSkill
{
  public float critical = 0.1f;

  public override void Initialize()
  {
    switch (this.GetComponentInParent<CharacterController>())
    {
      case PlayerController _:
        GameManager.instance.playerController.critical += this.critical;
        break;
      default:
        GameManager.instance.aiController.critical += this.critical;
        break;
    }
  }
}
