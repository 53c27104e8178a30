/*
 * Adds healthUp to the hp of the nearest parent CharacterController when initialized.
 */
using UnityEngine;

public class ArmorSkill_HealthUp : ShieldAndArmorSkill {
	public int healthUp = 1;

	public override void Initialize(){
		GetComponentInParent<CharacterController>().hp += healthUp;
	}
}
