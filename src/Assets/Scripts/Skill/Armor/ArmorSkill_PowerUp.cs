/*
 * Grants a damage bonus tied to weapon type. Initialize compares the inventory's equipped weapon
 * with needType, and on a match, or always for ALL, sets damageUpByWeaponType to powerUpFactor.
 * The bonus goes on the player controller if the owning character is a PlayerController, and on
 * the AI controller otherwise.
 */
using UnityEngine;

public class ArmorSkill_PowerUp : ShieldAndArmorSkill {
	public enum NEED_TYPE {
		ALL,
		SWORD,
		CLAW,
		SPEAR
	}

	public NEED_TYPE needType;
	public float powerUpFactor = 0.1f;

	public override void Initialize(){
		CharacterController cc = GetComponentInParent<CharacterController>();
		switch (needType) {
		case NEED_TYPE.SWORD:
			{
				// The check reads the inventory's equipped weapon whichever side owns the armor;
				// when it doesn't match, the bonus is left as it was.
				if (InventoryManager.instance.equipedWeapon.weapon_type == WEAPON_TYPE.SWORD) {
					if (cc is PlayerController) {
						// The bonus is assigned rather than added, so a later assignment replaces
						// it instead of stacking; the default is 0.1.
						GameManager.instance.playerController.damageUpByWeaponType = powerUpFactor;
					} else {
						GameManager.instance.aiController.damageUpByWeaponType = powerUpFactor;
					}
				}
			}
			break;
		case NEED_TYPE.CLAW:
			{
				if (InventoryManager.instance.equipedWeapon.weapon_type == WEAPON_TYPE.CLAW) {
					if (cc is PlayerController) {
						GameManager.instance.playerController.damageUpByWeaponType = powerUpFactor;
					} else {
						GameManager.instance.aiController.damageUpByWeaponType = powerUpFactor;
					}
				}
			}
			break;
		case NEED_TYPE.SPEAR:
			{
				if (InventoryManager.instance.equipedWeapon.weapon_type == WEAPON_TYPE.SPEAR) {
					if (cc is PlayerController) {
						GameManager.instance.playerController.damageUpByWeaponType = powerUpFactor;
					} else {
						GameManager.instance.aiController.damageUpByWeaponType = powerUpFactor;
					}
				}
			}
			break;
		case NEED_TYPE.ALL:
			{
				if (cc is PlayerController) {
					GameManager.instance.playerController.damageUpByWeaponType = powerUpFactor;
				} else {
					GameManager.instance.aiController.damageUpByWeaponType = powerUpFactor;
				}
			}
			break;
		}
	}
}
