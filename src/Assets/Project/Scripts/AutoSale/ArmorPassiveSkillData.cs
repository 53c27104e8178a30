/*
 * Adds a configurable set of passive armor effects to the player or the AI. For each listed kind,
 * both casts spawn the matching effect prefab as a child of that side's controller. They then cast
 * its ShieldAndArmorSkill component to the concrete type that kind calls for, copy the relevant
 * tuning value from this asset into it, and call its Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class ArmorPassiveSkillData : SkillData {
    public enum ARMOR_PASSIVE_SKILL {
        SWORD_POWER_UP,
        CLAW_POWER_UP,
        SPEAR_POWER_UP,
        ALL_POWER_UP,

        HEALTH_UP,
        CRITICAL,
    }
    /// <summary>
    /// Each entry spawns one effect, so a kind listed twice spawns twice and an empty list spawns
    /// nothing.
    /// </summary>
    public List<ARMOR_PASSIVE_SKILL> listPassive;
    [Space]
    public GameObject[] arrPrefSkillEffect;

    [Header("Damage Up")]
    public float damageUp = 0.1f;
    [Header("Health Up")]
    public int healthUp = 1;
    [Header("Critical")]
    public float criticalUp = 0.1f;

    public override void Initialize() {

    }

    public override void Cast(int bubbleCount) {
        for (int i = 0; i < listPassive.Count; i++) {
            // The position is the world origin, and the effect is parented to the player's
            // transform, so it moves with the player afterwards.
            ShieldAndArmorSkill skillEffect = Instantiate(arrPrefSkillEffect[(int)listPassive[i]], Vector3.zero, Quaternion.identity, GameManager.instance.playerController.transform).GetComponent<ShieldAndArmorSkill>();
            switch (listPassive[i]) {
                case ARMOR_PASSIVE_SKILL.SWORD_POWER_UP:
                case ARMOR_PASSIVE_SKILL.CLAW_POWER_UP:
                case ARMOR_PASSIVE_SKILL.SPEAR_POWER_UP:
                case ARMOR_PASSIVE_SKILL.ALL_POWER_UP:
                    ((ArmorSkill_PowerUp)skillEffect).powerUpFactor = damageUp;
                    break;
                case ARMOR_PASSIVE_SKILL.HEALTH_UP:
                    ((ArmorSkill_HealthUp)skillEffect).healthUp = healthUp;
                    break;
                case ARMOR_PASSIVE_SKILL.CRITICAL:
                    ((ShieldSkill_Critical)skillEffect).critical = criticalUp;
                    break;
            }
                // Called after the switch, so the effect already holds the value assigned above
                // when it initializes.
                skillEffect.Initialize();
        }
    }

    /// <summary>
    /// Same as Cast, except the effects are parented to the AI controller.
    /// </summary>
    public override void CastByAI(int bubbleCount) {
        for (int i = 0; i < listPassive.Count; i++) {
            ShieldAndArmorSkill skillEffect = Instantiate(arrPrefSkillEffect[(int)listPassive[i]], Vector3.zero, Quaternion.identity, GameManager.instance.aiController.transform).GetComponent<ShieldAndArmorSkill>();
            switch (listPassive[i]) {
                case ARMOR_PASSIVE_SKILL.SWORD_POWER_UP:
                case ARMOR_PASSIVE_SKILL.CLAW_POWER_UP:
                case ARMOR_PASSIVE_SKILL.SPEAR_POWER_UP:
                case ARMOR_PASSIVE_SKILL.ALL_POWER_UP:
                    ((ArmorSkill_PowerUp)skillEffect).powerUpFactor = damageUp;
                    break;
                case ARMOR_PASSIVE_SKILL.HEALTH_UP:
                    ((ArmorSkill_HealthUp)skillEffect).healthUp = healthUp;
                    break;
                case ARMOR_PASSIVE_SKILL.CRITICAL:
                    ((ShieldSkill_Critical)skillEffect).critical = criticalUp;
                    break;
            }
            skillEffect.Initialize();
        }
    }
}
