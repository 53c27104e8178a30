/*
 * Spawns one damaging skill effect for the player or the AI. Each cast fires the "SwordSkill"
 * animator trigger on the caster and works out the effect's position. It then instantiates the
 * prefab and gives its SkillEffectPrefab component the bubble count, a damage factor, the range
 * and the destroy time before calling Initialize. The damage factor comes from a DataManager table
 * when the skill name matches one of six known names, and from this asset's damageFactor
 * otherwise.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class EffectSkillData : SkillData {
    public Sprite icon;
    public float distanceFromPlayer;
    public GameObject prefSkillEffect;
    public float pauseTime = 1f;
    public bool isPlayerPosition = true   ;
    /// <summary>
    /// Assigned first on every cast, then replaced whenever the name matches one of the six table
    /// cases below.
    /// </summary>
    public float damageFactor = 5;
    public float destroyTime = 2f;
    public float range = 1;

    public override void Initialize() {

    }

    public override void Cast(int bubbleCount) {
        GameManager.instance.playerController.animator.SetTrigger("SwordSkill");
        Vector3 effectPos = GameManager.instance.playerController.transform.position;
        // Only x changes, and the caster's y and z are kept in both branches. With the caster at x
        // = 3 and distanceFromPlayer 1.5, the effect lands at x = 4.5. With isPlayerPosition off,
        // or a distance of 0, it lands at x = 0.
        if (isPlayerPosition && distanceFromPlayer != 0) {
            effectPos.x += distanceFromPlayer;
        } else {
            effectPos.x = 0;
        }

        GameObject damgeEffect = Instantiate(prefSkillEffect, effectPos, Quaternion.identity);
        SkillEffectPrefab skill = damgeEffect.GetComponent<SkillEffectPrefab>();
        skill.bubbleCount = bubbleCount;
        skill.damageFactor = damageFactor;
        // this.name is the string field declared in SkillData, which hides the Object name, so the
        // match uses that serialized value.
        switch(this.name) {
            case "SWORD_SKILL_ACTIVE1":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE1_SWORD_DAMAGE[0];
                break;
            case "CLAW_SKILL_ACTIVE1":
                // Claw and spear tables are indexed by bubbleCount - 1, so a count of 1 reads
                // entry 0 and a count of 3 reads entry 2. The count must be at least 1 and no
                // larger than the table length. Sword tables always read entry 0.
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE1_CLAW_DAMAGE[bubbleCount - 1];
                break;
            case "SPEAR_SKILL_ACTIVE1":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE1_SPEAR_DAMAGE[bubbleCount - 1];
                break;
            case "SWORD_SKILL_ACTIVE2":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE2_SWORD_DAMAGE[0];
                break;
            case "CLAW_SKILL_ACTIVE2":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE2_CLAW_DAMAGE[bubbleCount - 1];
                break;
            case "SPEAR_SKILL_ACTIVE2":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE2_SPEAR_DAMAGE[bubbleCount - 1];
                break;

        }
        skill.range = range;
        skill.destroyTime = destroyTime;
        // Passes false here, while CastByAI passes true.
        skill.Initialize(false);
    }

    /// <summary>
    /// Mirrors Cast, but takes the animator and position from the AI controller and initializes the
    /// effect with true.
    /// </summary>
    public override void CastByAI(int bubbleCount) {
        GameManager.instance.aiController.animator.SetTrigger("SwordSkill");
        Vector3 effectPos = GameManager.instance.aiController.transform.position;
        if (isPlayerPosition && distanceFromPlayer != 0) {
            effectPos.x += distanceFromPlayer;
        } else {
            effectPos.x = 0;
        }

        GameObject damgeEffect = Instantiate(prefSkillEffect, effectPos, Quaternion.identity);
        SkillEffectPrefab skill = damgeEffect.GetComponent<SkillEffectPrefab>();
        skill.bubbleCount = bubbleCount;
        skill.damageFactor = damageFactor;
        switch (this.name) {
            case "SWORD_SKILL_ACTIVE1":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE1_SWORD_DAMAGE[0];
                break;
            case "CLAW_SKILL_ACTIVE1":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE1_CLAW_DAMAGE[bubbleCount - 1];
                break;
            case "SPEAR_SKILL_ACTIVE1":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE1_SPEAR_DAMAGE[bubbleCount - 1];
                break;
            case "SWORD_SKILL_ACTIVE2":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE2_SWORD_DAMAGE[0];
                break;
            case "CLAW_SKILL_ACTIVE2":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE2_CLAW_DAMAGE[bubbleCount - 1];
                break;
            case "SPEAR_SKILL_ACTIVE2":
                skill.damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE2_SPEAR_DAMAGE[bubbleCount - 1];
                break;

        }
        skill.range = range;
        skill.destroyTime = destroyTime;
        skill.Initialize(true);
    }
}
