/*
 * Adds a configurable set of passive shield effects to the player or the AI. For each listed kind,
 * both casts spawn the matching prefab under the caster's controller. They then pass in its tuning
 * values through a cast to the concrete component type, and initialize it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class ShieldPassiveSkillData : SkillData {

    public enum SHIELD_PASSIVE_SKILL {
        POWER_UP_PER_ATTACK,
        SKULL_COLLECTOR,
        SHIELD_PUSH,
        CRITICAL,
    }

    /// <summary>
    /// Each entry spawns one effect, so duplicates spawn twice and an empty list spawns nothing.
    /// </summary>
    public List<SHIELD_PASSIVE_SKILL> listPassive;
    /// <summary>
    /// Read by the enum's integer value, so slot order must follow the enum: SKULL_COLLECTOR reads
    /// slot 1 and CRITICAL reads slot 3.
    /// </summary>
    public GameObject[] arrPrefSkillEffect;
    public int shieldLevel = 1;
    [Header("POWER_UP_PER_ATTACK")]
    public float powerUp = 0.002f;
    public float maxPowerUp = 0.1f;
    [Header("BOX")]
    public float skullBonus = 0.05f;
    [Header("SHIELD_PUSH")]
    public float shieldPush = 0.5f;
    [Header("CRITICAL")]
    public float critical = 0.05f;

    public override void Initialize() {

    }

    public override void Cast(int bubbleCount) {
        for(int i = 0; i < listPassive.Count; i++) {
            // The effect is placed at the world origin and parented to the player's transform, so
            // it moves with the player.
            ShieldAndArmorSkill skillEffect = Instantiate(arrPrefSkillEffect[(int)listPassive[i]], Vector3.zero, Quaternion.identity, GameManager.instance.playerController.transform).GetComponent<ShieldAndArmorSkill>();
            switch (listPassive[i]) {
                case SHIELD_PASSIVE_SKILL.POWER_UP_PER_ATTACK:
                    ((ShieldSkill_AddDamagePerAttack)skillEffect).addDamageByTick = powerUp;
                    ((ShieldSkill_AddDamagePerAttack)skillEffect).addMaxDamage = maxPowerUp;
                    break;
                case SHIELD_PASSIVE_SKILL.SKULL_COLLECTOR:
                    ((ShieldSkill_SkullCollector)skillEffect).skullBonus = skullBonus;
                    break;
                case SHIELD_PASSIVE_SKILL.SHIELD_PUSH:
                    ((ShieldSkill_Push)skillEffect).pushDamageFactor = shieldPush;
                    break;
                case SHIELD_PASSIVE_SKILL.CRITICAL:
                    ((ShieldSkill_Critical)skillEffect).critical = critical;
                    break;
            }
            // Runs after the switch, so the effect is initialized with the values just copied in.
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
                case SHIELD_PASSIVE_SKILL.POWER_UP_PER_ATTACK:
                    ((ShieldSkill_AddDamagePerAttack)skillEffect).addDamageByTick = powerUp;
                    ((ShieldSkill_AddDamagePerAttack)skillEffect).addMaxDamage = maxPowerUp;
                    break;
                case SHIELD_PASSIVE_SKILL.SKULL_COLLECTOR:
                    ((ShieldSkill_SkullCollector)skillEffect).skullBonus = skullBonus;
                    break;
                case SHIELD_PASSIVE_SKILL.SHIELD_PUSH:
                    ((ShieldSkill_Push)skillEffect).pushDamageFactor = shieldPush;
                    break;
                case SHIELD_PASSIVE_SKILL.CRITICAL:
                    ((ShieldSkill_Critical)skillEffect).critical = critical;
                    break;
            }
            skillEffect.Initialize();
        }
    }
}
