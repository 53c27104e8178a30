/*
 * Controls a companion that trails a target transform and, depending on num, adds one player HP
 * (2), shoots the floor's current target (3), or drops three damage zones ahead of its owner (4).
 * Start subscribes Initialize to game and PvP start and StopAttack to battle end, and records the
 * offset to keep from the target. isAI decides whose data is read: the AI branch uses aiController
 * and pvpAIFloor, while the player branch uses playerController, currentFloor and the equipped
 * weapon. Attacks run as endless coroutines that act only while isAttackEnable is true.
 */
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

using System.Collections;

public class Pet : MonoBehaviour {
    public int num;
    public Animator animator;
    public Transform ts_Target;
    /// <summary>
    /// Follow rate for the Lerp in LateUpdate, multiplied by Time.deltaTime.
    /// </summary>
    public float moveSpeed = 0.5f;
    public GameObject[] arrObj_MultiAttackEffect;

    // 펫의 공격이 가능한가? (false면 펫이 계속 움직이기만 한다)
    [HideInInspector]
    public bool isAttackEnable;

    /// <summary>
    /// isActive mirrors the saved Pet{num} flag at Initialize; isPlaying switches LateUpdate from
    /// snapping to smooth following.
    /// </summary>
    private bool isActive;
    private bool isPlaying;

    // 펫이 AI를 공격하느냐?
    public bool isAI;

    /// <summary>
    /// The pet keeps its position at the target minus this offset.
    /// </summary>
    private Vector3 posInterval;

    private IEnumerator iEnumeratorSingleAttack;
    private IEnumerator iEnumeratorMultiAttack;

    /// <summary>
    /// Indexed by the weapon_type enum cast to int, so it covers only the first three values: 1,
    /// 1.25 and 2.3.
    /// </summary>
    private readonly float[] weaponTypeDamageFactor = new float[] { 1f, 1.25f, 2.3f };

    public void Start() {
        isAI = ts_Target.gameObject.name.Contains("AI");
        GameManager.instance.event_GameStart += new GameManager.EventCallback(Initialize);
        GameManager.instance.event_PvPGameStart += new GameManager.EventCallback(Initialize);
        GameManager.instance.event_EndBattle += new GameManager.EventCallback(StopAttack);
        // Measured before a player pet switches ts_Target to the UI character, so the offset comes
        // from the target set in the scene.
        posInterval = ts_Target.position - transform.position;

        // Initialize Pet
        if(!isAI) {
            ts_Target = UIManager.instance.ts_Character;
            // A player pet with no saved Pet{num} flag hides itself; Active can show it again
            // later.
            if(!ObscuredPrefs.GetBool(string.Format("Pet{0}", num))) {
                gameObject.SetActive(false);
            }
        }
    }

    private void LateUpdate() {
        if(isPlaying) {
            // While playing it eases toward its offset spot, and pet 1 is pulled one unit along
            // -z; otherwise it snaps there every frame.
            transform.position = Vector3.Lerp(transform.position, ts_Target.position - posInterval + Vector3.back * (num == 1 ? 1f : 0f), Time.deltaTime * moveSpeed);
        }
        else {
            transform.position = ts_Target.position - posInterval;
        }
    }

    public void Initialize() {
        isActive = ObscuredPrefs.GetBool(string.Format("Pet{0}", num));

        isPlaying = true;
        // A locked player pet stops here but has already switched to smooth following; an AI pet
        // always continues.
        if(!isActive && !isAI) {
            return;
        }
        switch(num) {
            case 2:
                // Add Hp
                if(isAI) {
                }
                else {
                    // Player pet 2 adds one to the player's hp field; the AI branch adds nothing.
                    GameManager.instance.playerController.hp++;
                }
                break;
            case 3:
                // Start Single Attack
                if(iEnumeratorSingleAttack != null) {
                    StopCoroutine(iEnumeratorSingleAttack);
                }
                iEnumeratorSingleAttack = SingleAttackCoroutine();
                StartCoroutine(iEnumeratorSingleAttack);
                break;
            case 4:
                // Start Multi Attack
                if(iEnumeratorMultiAttack != null) {
                    StopCoroutine(iEnumeratorMultiAttack);
                }
                iEnumeratorMultiAttack = MultiAttackCoroutine();
                StartCoroutine(iEnumeratorMultiAttack);
                break;
        }
    }

    public void Active() {
        if(ObscuredPrefs.GetBool(string.Format("Pet{0}", num))) {
            gameObject.SetActive(true);
        }
    }

    public void ResetPosition() {
        transform.position = ts_Target.position - posInterval;
    }

    public void ChangeTarget(Transform target) {
        ts_Target = target;
        // Snaps to the new target at once, using the existing offset.
        ResetPosition();
    }

    public void StartAttack() {
        // Unlike Initialize, this skips the unlock check and relies only on the object being
        // active.
        if(!gameObject.activeSelf) {
            return;
        }

        switch(num) {
            case 3:
                // Start Single Attack
                if(iEnumeratorSingleAttack != null) {
                    StopCoroutine(iEnumeratorSingleAttack);
                }
                iEnumeratorSingleAttack = SingleAttackCoroutine();
                StartCoroutine(iEnumeratorSingleAttack);
                break;
            case 4:
                // Start Multi Attack
                if(iEnumeratorMultiAttack != null) {
                    StopCoroutine(iEnumeratorMultiAttack);
                }
                iEnumeratorMultiAttack = MultiAttackCoroutine();
                StartCoroutine(iEnumeratorMultiAttack);
                break;
        }
    }

    public void StopAttack() {
        // Only clears the flag; the attack loops keep running and resume once isAttackEnable is
        // set again.
        isAttackEnable = false;
    }

    private IEnumerator SingleAttackCoroutine() {
        // The factor and the cooldown are read once when the loop starts, so later data changes
        // apply only after a restart.
        float damageFactor = DataManager.instance.PET_SINGLE_ATTACK_FACTOR;
        float finalDamage = 0f;
        WaitForSeconds wait = new WaitForSeconds(DataManager.instance.PET_SINGLE_ATTACK_COOLTIME);
        while(true) {
            if(isAttackEnable) {
                // The AI pet attacks only in PvP mode; otherwise the pass just waits out the
                // cooldown.
                if(isAI) {
                    if(GameManager.instance.isPvPMode) {
                        // Waits while the floor is frozen (timeFactor 0), the owner is against a
                        // wall, or either side has no HP.
                        while(GameManager.instance.pvpAIFloor.timeFactor == 0 || GameManager.instance.aiController.isWallCollision || GameManager.instance.aiController.currentHP <= 0 || GameManager.instance.playerController.currentHP <= 0) {
                            yield return null;
                        }
                        animator.SetTrigger("Attack");
                        // Damage is owner damage × factor × weapon-type factor, with a minimum of
                        // 1; for example 40 × 0.5 × 1.25 = 25, while a product of 0.01 becomes 1.
                        finalDamage = Mathf.Clamp(GameManager.instance.aiController.finalDamage * damageFactor * weaponTypeDamageFactor[(int)GameManager.instance.aiController.weapon.weapon_type], 1f, float.MaxValue);
                        CharacterController targetCh = GameManager.instance.pvpAIFloor.GetTarget();
                        if(targetCh != null) {
                            targetCh.HitDamage(HIT.NORMAL, finalDamage);
                        }
                    }
                }
                else {
                    // The player side also waits while the AI is down in PvP mode.
                    while(GameManager.instance.currentFloor.timeFactor == 0 || GameManager.instance.playerController.isWallCollision || GameManager.instance.playerController.currentHP <= 0 || (GameManager.instance.isPvPMode && GameManager.instance.aiController.currentHP <= 0)) {
                        yield return null;
                    }

                    animator.SetTrigger("Attack");
                    finalDamage = Mathf.Clamp(GameManager.instance.playerController.finalDamage * damageFactor * weaponTypeDamageFactor[(int)InventoryManager.instance.equipedWeapon.weapon_type], 1f, float.MaxValue);
                    CharacterController targetCh = GameManager.instance.currentFloor.GetTarget();
                    if(targetCh != null) {
                        targetCh.HitDamage(HIT.NORMAL, finalDamage);
                    }

                    // Play Sound
                    SoundManager.instance.Play("pet_shadow_shot");
                }
            }
            // The cooldown follows every pass, whether or not an attack happened.
            yield return wait;
        }
    }

    private IEnumerator MultiAttackCoroutine() {
        float damageFactor = DataManager.instance.PET_MULTI_ATTACK_FACTOR;
        float finalDamage = 0f;
        WaitForSeconds wait = new WaitForSeconds(0.65f);
        // One attack's timed steps add up to 1.6 s (0.65 wind-up, three 0.1 s placements, 0.35,
        // three 0.1 s hits). Subtracting 1.3 + 0.3 keeps a full cycle near the configured
        // cooldown: a 5 s setting gives 3.4 s here. Pauses inside the waits lengthen the cycle.
        WaitForSeconds cooldownWait = new WaitForSeconds(DataManager.instance.PET_MULTI_ATTACK_COOLTIME - 1.3f - 0.3f);
        while(true) {
            if(isAttackEnable) {
                if(isAI) {
                    if(GameManager.instance.isPvPMode) {
                        while(GameManager.instance.pvpAIFloor.timeFactor == 0 || GameManager.instance.aiController.isWallCollision || GameManager.instance.aiController.currentHP <= 0 || GameManager.instance.playerController.currentHP <= 0) {
                            yield return null;
                        }
                        animator.SetTrigger("Attack");
                        yield return wait;
                        // Every step re-checks the conditions and isAttackEnable, so a battle end
                        // or a wall freezes the sequence midway.
                        while(!isAttackEnable || (GameManager.instance.pvpAIFloor.timeFactor == 0 || GameManager.instance.aiController.isWallCollision || GameManager.instance.aiController.currentHP <= 0 || GameManager.instance.playerController.currentHP <= 0)) {
                            yield return null;
                        }
                        for(int i = 0; i < 3; i++) {
                            arrObj_MultiAttackEffect[i].SetActive(true);
                            // Zones sit 1.2, 2.4 and 3.6 units right of the owner and appear 0.1 s
                            // apart, so arrObj_MultiAttackEffect needs three entries.
                            arrObj_MultiAttackEffect[i].transform.position = GameManager.instance.aiController.transform.position + Vector3.right * 1.2f * (i + 1);
                            yield return new WaitForSeconds(0.1f);
                        }
                        yield return new WaitForSeconds(0.35f);
                        while(!isAttackEnable || (GameManager.instance.pvpAIFloor.timeFactor == 0 || GameManager.instance.aiController.isWallCollision || GameManager.instance.aiController.currentHP <= 0 || GameManager.instance.playerController.currentHP <= 0)) {
                            yield return null;
                        }
                        for(int i = 0; i < 3; i++) {
                            if(GameManager.instance.pvpAIFloor.timeFactor != 0 || !GameManager.instance.aiController.isWallCollision || GameManager.instance.aiController.currentHP > 0) {
                                // Each zone hits every collider within radius 0.5 on the Monster
                                // or Named layer, and each of those colliders must carry a
                                // CharacterController.
                                RaycastHit2D[] hit = Physics2D.CircleCastAll(arrObj_MultiAttackEffect[i].transform.position, 0.5f, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
                                finalDamage = Mathf.Clamp(GameManager.instance.aiController.finalDamage * damageFactor * weaponTypeDamageFactor[(int)GameManager.instance.aiController.weapon.weapon_type], 1f, float.MaxValue);
                                for(int j = 0; j < hit.Length; j++) {
                                    hit[j].collider.GetComponent<CharacterController>().HitDamage(HIT.NORMAL, finalDamage);
                                }
                            }
                            yield return new WaitForSeconds(0.1f);
                            while(!isAttackEnable || (GameManager.instance.pvpAIFloor.timeFactor == 0 || GameManager.instance.aiController.isWallCollision || GameManager.instance.aiController.currentHP <= 0 || GameManager.instance.playerController.currentHP <= 0)) {
                                yield return null;
                            }
                        }
                    }
                }
                else {
                    while(GameManager.instance.currentFloor.timeFactor == 0 || GameManager.instance.playerController.isWallCollision || GameManager.instance.playerController.currentHP <= 0 || (GameManager.instance.isPvPMode && GameManager.instance.aiController.currentHP <= 0)) {
                        yield return null;
                    }
                    animator.SetTrigger("Attack");
                    yield return wait;
                    while(!isAttackEnable || (GameManager.instance.currentFloor.timeFactor == 0 || GameManager.instance.playerController.isWallCollision || GameManager.instance.playerController.currentHP <= 0 || (GameManager.instance.isPvPMode && GameManager.instance.aiController.currentHP <= 0))) {
                        yield return null;
                    }
                    for(int i = 0; i < 3; i++) {
                        arrObj_MultiAttackEffect[i].SetActive(true);
                        arrObj_MultiAttackEffect[i].transform.position = GameManager.instance.playerController.transform.position + Vector3.right * 1.2f * (i + 1);

                        // The lightning sound plays only on the player side.
                        SoundManager.instance.Play("pet_evileye_lightning");
                        yield return new WaitForSeconds(0.1f);
                        while(!isAttackEnable || (GameManager.instance.currentFloor.timeFactor == 0 || GameManager.instance.playerController.isWallCollision || GameManager.instance.playerController.currentHP <= 0 || (GameManager.instance.isPvPMode && GameManager.instance.aiController.currentHP <= 0))) {
                            yield return null;
                        }
                    }
                    yield return new WaitForSeconds(0.35f);
                    while(!isAttackEnable || (GameManager.instance.currentFloor.timeFactor == 0 || GameManager.instance.playerController.isWallCollision || GameManager.instance.playerController.currentHP <= 0 || (GameManager.instance.isPvPMode && GameManager.instance.aiController.currentHP <= 0))) {
                        yield return null;
                    }
                    for(int i = 0; i < 3; i++) {
                        if(GameManager.instance.currentFloor.timeFactor != 0 || !GameManager.instance.playerController.isWallCollision || GameManager.instance.playerController.currentHP > 0) {
                            RaycastHit2D[] hit = Physics2D.CircleCastAll(arrObj_MultiAttackEffect[i].transform.position, 0.5f, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
                            // Damage is recomputed for each zone, so a change to the owner's
                            // damage between hits is picked up.
                            finalDamage = Mathf.Clamp(GameManager.instance.playerController.finalDamage * damageFactor * weaponTypeDamageFactor[(int)InventoryManager.instance.equipedWeapon.weapon_type], 1f, float.MaxValue);
                            for(int j = 0; j < hit.Length; j++) {
                                hit[j].collider.GetComponent<CharacterController>().HitDamage(HIT.NORMAL, finalDamage);
                            }
                        }
                        yield return new WaitForSeconds(0.1f);
                        while(!isAttackEnable || (GameManager.instance.currentFloor.timeFactor == 0 || GameManager.instance.playerController.isWallCollision || GameManager.instance.playerController.currentHP <= 0 || (GameManager.instance.isPvPMode && GameManager.instance.aiController.currentHP <= 0))) {
                            yield return null;
                        }
                    }
                }
            }
            yield return cooldownWait;
        }
    }
}
