/*
 * Base passive for shield and armor items. Initialize adds damagePower to passiveDamageUp on the
 * player when a PlayerController is a parent, and on the AI controller in every other case.
 */
using UnityEngine;

public class ShieldAndArmorSkill : MonoBehaviour
{
  public float damagePower = 0.03f;

  public virtual void Initialize()
  {
    switch (this.GetComponentInParent<CharacterController>())
    {
      case PlayerController _:
        GameManager.instance.playerController.passiveDamageUp += this.damagePower;
        break;
      default:
        GameManager.instance.aiController.passiveDamageUp += this.damagePower;
        break;
    }
  }
}
