/// <summary>
/// Sets the player's boxBonus to skullBonus, whoever owns the item.
/// </summary>
public class ShieldSkill_SkullCollector : ShieldAndArmorSkill
{
  public float skullBonus = 0.5f;

  public override void Initialize() => GameManager.instance.playerController.boxBonus = this.skullBonus;
}
