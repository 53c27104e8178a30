/*
 * Runs a timed boss fight. Update counts the fight timer down and pushes HP and time to the UI.
 * SetAttack starts AttackCoroutine, which loops through random attack patterns. HitDamage lowers
 * HP and flashes the sprites, and calls Death once HP reaches zero. Death records the kill in
 * prefs, awards a chest and plays the ragdoll and chest animation. If the timer runs out first,
 * Update stops the attack loop and Dash plays a finishing sequence that damages the player.
 * Initialize resets the timer and HP, and the attack coroutine handle doubles as the flag that the
 * fight is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Boss_T3 : CharacterController
{
    /// <summary>
    /// Second animator driven alongside the boss's own: it gets the Attack, Attack2 and Finish
    /// triggers and is frozen and restored by Pause and Resume.
    /// </summary>
    public Animator ani_Dwarf;
    [Header("Boss T3")]
    public int bossNum;
    public Vector3 startPos;
    /// <summary>
    /// Ragdoll shown on death. Its child sprites are greyed in DeathCoroutine and reset to white in
    /// Initialize.
    /// </summary>
    public GameObject obj_RegDoll;
    /// <summary>
    /// Bodies launched when the ragdoll appears. Index 0 gets a fixed strong push, the rest get
    /// random smaller ones.
    /// </summary>
    public Rigidbody2D[] arrRg2D;
    /// <summary>
    /// Index 0 and 1 mark the near and far zones. Index 2 is moved onto one of them to show where a
    /// strike will land. Dash hides all of them.
    /// </summary>
    public GameObject[] arrObj_Warning;
    public GameObject obj_Skill2;
    /// <summary>
    /// Non-null only while the attack loop runs. Update counts time only while it is set, and
    /// SetAttack uses it to avoid starting a second loop.
    /// </summary>
    IEnumerator iEnumeratorAttack;
    /// <summary>
    /// Cached in Awake from every child, so the hit flash tints the whole body.
    /// </summary>
    SpriteRenderer[] arrSR;
    public GameObject obj_EyeRedLine;
    public Transform ts_Box;

    /// <summary>
    /// Orange starting colour of the hit flash, faded to white over 0.1 s.
    /// </summary>
    Color colorHit = new Color(1f, 0.5f, 0f, 1f);
    /// <summary>
    /// Seconds left in the fight. Reset to totalTime by Initialize and decreased in Update.
    /// </summary>
    float currentTime;
    public float hpFactor = 1f;
    /// <summary>
    /// Awake replaces this inspector value with DataManager.instance.BOSS_TIME.
    /// </summary>
    public float totalTime = 60f;

    public int chestNum = 100005;

    /// <summary>
    /// Running hit-flash coroutine, kept so a new hit can restart the flash and a timeout can
    /// cancel it.
    /// </summary>
    IEnumerator iEnumeratorHit;

    bool isAttacking;

    /// <summary>
    /// Seconds remaining at which the UI countdown effect begins, e.g. from 10 s left down to 0.
    /// </summary>
    int countDown = 10;
    /// <summary>
    /// True while the finishing barrage in DashCoroutine is firing.
    /// </summary>
    bool isFinalAttackOn;

    private void Awake()
    {
        startPos = transform.position;
        arrSR = GetComponentsInChildren<SpriteRenderer>();
        totalTime = DataManager.instance.BOSS_TIME;
    }

    private void Update()
    {
        // A paused fight freezes the timer as well.
        if (isPause) return;

        // The timer only runs once SetAttack has started the loop. Timeout and Death both clear
        // the handle, so after either of them this returns early and Dash is triggered only once.
        if (iEnumeratorAttack == null) return;

        if (GameManager.instance.playerController.currentHP <= 0f || _currentHP <= 0f) return;

        currentTime -= Time.deltaTime;
        UIManager.instance.SetBossHP(currentHP, hp, currentTime, totalTime);

        // Called every frame during the last countDown seconds, not just once.
        if (currentTime <= countDown)
        {
            UIManager.instance.BossCountDownEffect(currentTime);
        }

        // On timeout, a pending hit flash is stopped and the sprites are forced back to white,
        // because HitCoroutine's own reset would never run.
        if (currentTime <= 0)
        {
            StopCoroutine(iEnumeratorAttack); iEnumeratorAttack = null;

            if (iEnumeratorHit != null)
            {
                StopCoroutine(iEnumeratorHit); iEnumeratorHit = null;
                for (int i = 0; i < arrSR.Length; i++)
                {
                    arrSR[i].color = Color.white;
                }
            }

            Dash();
        }
    }

    public override void Initialize()
    {
        GetComponent<Collider2D>().enabled = true;

        // Refills the fight timer for a new attempt.
        currentTime = totalTime;

        // Scales hp by the third entry of the boss HP factor table, then starts the boss at full
        // health.
        hp *= DataManager.instance.BOSS_HP_FACTOR[2];
        _currentHP = hp;

        moveSpeed = 0f;

        // Shows the live body and hides the ragdoll, clearing the grey tint a previous death left
        // on it.
        transform.GetChild(0).gameObject.SetActive(true);
        obj_RegDoll.SetActive(false);
        SpriteRenderer[] arrSr = obj_RegDoll.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < arrSr.Length; i++)
        {
            arrSr[i].color = Color.white;
        }
    }

    public override void Attack()
    {
        if (GameManager.instance.playerController.currentHP <= 0f) return;
        // An active player shield blocks this contact hit entirely.
        if (GameManager.instance.playerController.ts_Shield.gameObject.activeSelf) return;

        // Melee range is any horizontal gap under 2 units, e.g. boss at x=10 and player at x=8.5
        // gives 1.5, which hits and pushes the player.
        if (transform.position.x - GameManager.instance.playerController.transform.position.x < 2f)
        {
            GameManager.instance.playerController.HitDamage(HIT.NORMAL, attackPower);
            GameManager.instance.playerController.Push(true, false, 1f);
        }
    }

    public override void Death()
    {
        SoundManager.instance.StopBGM();
        SoundManager.instance.Play("boss_common_dead");
        GoogleAnalyticsV3.instance.LogEvent("Game", "_Boss", "_BossClearC", 1);

        // The kill time is stored on every kill. The first-kill flag, package time and GameManager
        // flag are set only the first time.
        ObscuredPrefs.SetString($"BossKilledTime{bossNum}", System.DateTime.Now.ToString());
        if (!ObscuredPrefs.GetBool($"FirstKillBoss{bossNum}", false))
        {
            GameManager.instance.isBossFirstKill = true;
            ObscuredPrefs.SetBool($"FirstKillBoss{bossNum}", true);
            ObscuredPrefs.SetString($"BossPackageTime{bossNum}", System.DateTime.Now.ToString());
        }

        InventoryManager.instance.AddChest(chestNum, false);
        UIManager.instance.listResultChestNum.Add(chestNum);

        // Progress advances only when this boss is the current frontier, e.g. count 3 and bossNum
        // 3 becomes 4. Refighting an earlier boss leaves it unchanged.
        int count = ObscuredPrefs.GetInt("LastTowerCount", 0);
        if (count == bossNum)
        {
            count++;
            ObscuredPrefs.SetInt("LastTowerCount", count);
        }

        // Clearing the handle also makes Update return early, so the timer stops counting.
        if (iEnumeratorAttack != null)
        {
            StopCoroutine(iEnumeratorAttack);
            iEnumeratorAttack = null;
        }

        if (GameManager.instance.currentFloor.IsClear())
        {
            GameManager.instance.SetEndBattle();
        }

        StartCoroutine(DeathCoroutine());

        // Stops the UI countdown flash, which may still be running if the kill happened in the
        // last seconds.
        if (UIManager.instance.iEnumeratorBossCountDownFlashEffect != null)
        {
            UIManager.instance.StopCoroutine(UIManager.instance.iEnumeratorBossCountDownFlashEffect);
            UIManager.instance.iEnumeratorBossCountDownFlashEffect = null;
        }

        // Increments both the all-bosses quest counter and entry 11.
        QuestManager.instance.arrCurrentCount[(int)QuestManager.GOAL_TYPE.BOSS_ALL]++;
        QuestManager.instance.arrCurrentCount[11]++;
    }

    IEnumerator DeathCoroutine()
    {
        // Disabling the collider stops further hits, and zero gravity keeps the root from falling
        // while the ragdoll takes over.
        GetComponent<Collider2D>().enabled = false;
        rb.gravityScale = 0f;
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        obj_RegDoll.SetActive(true);

        // Converts the UI chest icon position into world space so the box can fly to it.
        Vector3 targetPos = Camera.main.ScreenToWorldPoint(UIManager.instance.chestScreenPos);

        // Body 0 gets a fixed push of (350, 525) and torque 90. Every other body gets a random
        // force of 50 to 150 along (0.3 to 1, 1.5) and torque 5 to 25.
        for (int i = 0; i < arrRg2D.Length; i++)
        {
            if (i == 0)
            {
                arrRg2D[i].AddForce(new Vector2(1f, 1.5f) * 350f);
                arrRg2D[i].AddTorque(90f);
            }
            else
            {
                arrRg2D[i].AddForce(new Vector2(Random.Range(0.3f, 1f), 1.5f) * Random.Range(50f, 150f));
                arrRg2D[i].AddTorque(Random.Range(5f, 25f));
            }
        }

        // WaitForSeconds counts scaled time, so at half speed this slow-motion lasts about 2 real
        // seconds.
        Time.timeScale = 0.5f;
        yield return new WaitForSeconds(1f);

        Time.timeScale = 1f;

        float t = 0f;
        ts_Box.gameObject.SetActive(true);
        Color color = Color.white;
        SpriteRenderer[] arrSR = obj_RegDoll.GetComponentsInChildren<SpriteRenderer>();
        // Over about 1 s, the ragdoll fades from white to 50% grey. Each frame the box moves
        // deltaTime*3 of the remaining distance toward the chest (about 5% per frame at 60 fps),
        // so it eases in and may not reach the target before it is hidden.
        while (t < 1f)
        {
            color.r = Mathf.Lerp(1f, 0.5f, t);
            color.g = Mathf.Lerp(1f, 0.5f, t);
            color.b = Mathf.Lerp(1f, 0.5f, t);
            for (int i = 0; i < arrSR.Length; i++)
            {
                arrSR[i].color = color;
            }

            ts_Box.position = Vector3.Lerp(ts_Box.position, targetPos, Time.deltaTime * 3f);

            t += Time.deltaTime;
            yield return null;
        }
        ts_Box.gameObject.SetActive(false);

        // Reveals the chest text only after the box animation finishes.
        UIManager.instance.SetChestText(true);
    }

    public override bool HitDamage(HIT hit, float damage)
    {
        // No damage is taken after the timeout or once dead, and false is returned so the caller
        // does not count a kill.
        if (currentTime <= 0f) return false;
        if (_currentHP <= 0f) return false;

        // Blood appears at a random offset within 0.25 units around a point half a unit up, moved
        // one unit toward the camera.
        PoolManager.instance.ActivateObject("Blood", transform.position + Vector3.back + Vector3.up * 0.5f + (Vector3)(Random.insideUnitCircle * 0.25f), null);

        ShowDamageText(damage, hit == HIT.CRITICAL);

        // Clamping keeps HP within [0, hp]. For example, 30 HP taking 50 damage gives -20, which
        // clamps to 0 and leads to Death. true is returned only on that killing blow.
        _currentHP -= damage;
        _currentHP = Mathf.Clamp(_currentHP, 0f, hp);
        UIManager.instance.SetBossHP(currentHP, hp, currentTime, totalTime);
        if (_currentHP <= 0f)
        {
            _currentHP = 0f;

            Death();
            return true;
        }

        // Restarting the flash makes repeated hits begin again from full orange instead of
        // stacking coroutines.
        if (iEnumeratorHit != null)
        {
            StopCoroutine(iEnumeratorHit);
            iEnumeratorHit = null;
        }
        iEnumeratorHit = HitCoroutine();
        StartCoroutine(iEnumeratorHit);

        return false;
    }

    IEnumerator HitCoroutine()
    {
        float t = 0f;
        // Fades from orange to white over 0.1 s, then forces white and clears the handle so
        // HitDamage and Update see no flash running.
        while(t < 0.1f)
        {
            Color hitColor = Color.Lerp(colorHit, Color.white, t / 0.1f);
            for(int i = 0; i < arrSR.Length; i++)
            {
                arrSR[i].color = hitColor;
            }
            t += Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < arrSR.Length; i++)
        {
            arrSR[i].color = Color.white;
        }
        iEnumeratorHit = null;
    }

    public override void SetAttack()
    {
        // No attack loop is started after the timeout or once the player is dead.
        if (currentTime <= 0f) return;
        if (GameManager.instance.playerController.currentHP <= 0f) return;

        if (iEnumeratorAttack != null) return;

        iEnumeratorAttack = AttackCoroutine();
        StartCoroutine(iEnumeratorAttack);

        UIManager.instance.SetBossHP(currentHP, hp, currentTime, totalTime);
    }

    IEnumerator AttackCoroutine()
    {
        // Gives the player a 3 second grace period before the first pattern.
        yield return new WaitForSeconds(3f);

        // Runs until the player dies. Otherwise it is ended from outside by the timeout in Update,
        // by Death or by Dash.
        while(GameManager.instance.playerController.currentHP > 0f)
        {
            if (isPause)
            {
                yield return null;
            }
            else
            {
                // Four patterns, each with a 25% chance: far strike, dwarf attack, triple breath
                // strike and dwarf Attack2.
                float rnd = Random.value;

                if (rnd < 0.25f)
                {
                    // WaitForSeconds keeps counting while the game is paused, so these loops hold
                    // each next step until the game resumes.
                    while (isPause)
                    {
                        yield return null;
                    }

                    // Warnings are shown only while the FirstKillBoss2 pref is false. This is a
                    // fixed key, not one built from bossNum.
                    if (!ObscuredPrefs.GetBool("FirstKillBoss2", false))
                    {
                        arrObj_Warning[0].SetActive(true);
                    }
                    yield return new WaitForSeconds(0.5f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    if (!ObscuredPrefs.GetBool("FirstKillBoss2", false))
                    {
                        arrObj_Warning[1].SetActive(true);
                    }
                    yield return new WaitForSeconds(0.5f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    animator.SetTrigger("Attack");
                    yield return new WaitForSeconds(1f);
                    while (isPause)
                    {
                        yield return null;
                    }
                    SoundManager.instance.Play("boss_T3_dragonswing");
                    yield return new WaitForSeconds(0.53f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    // Moves the strike marker onto the far warning's position.
                    arrObj_Warning[2].transform.position = arrObj_Warning[1].transform.position;
                    arrObj_Warning[2].SetActive(true);
                    yield return new WaitForSeconds(0.87f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    Instantiate(obj_Skill2, transform.position + Vector3.left * 3f, Quaternion.identity);
                    SoundManager.instance.Play("boss_T3_thunder");
                    yield return new WaitForSeconds(0.1f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    // The far strike hits only when the player is more than 2 units left of the
                    // boss, the zone Attack does not cover. For example, boss x=10 and player x=6
                    // gives 4, which hits.
                    if (GameManager.instance.playerController.currentHP > 0f && !GameManager.instance.playerController.ts_Shield.gameObject.activeSelf)
                    {
                        if (transform.position.x - GameManager.instance.playerController.transform.position.x > 2f)
                        {
                            GameManager.instance.playerController.HitDamage(HIT.NORMAL, attackPower);
                        }
                    }
                    yield return new WaitForSeconds(1f);
                }
                else if (rnd < 0.5f)
                {
                    while (isPause)
                    {
                        yield return null;
                    }

                    if (!ObscuredPrefs.GetBool("FirstKillBoss2", false))
                    {
                        arrObj_Warning[0].SetActive(true);
                    }
                    yield return new WaitForSeconds(0.5f);

                    // Only triggers the dwarf animation. This coroutine applies no damage for this
                    // pattern.
                    ani_Dwarf.SetTrigger("Attack");
                    yield return new WaitForSeconds(1.8f);
                }
                else if (rnd < 0.75f)
                {
                    while (isPause)
                    {
                        yield return null;
                    }

                    // Each of the three strikes picks the far or near zone with a 50% chance. Far
                    // hits a gap over 2 units and near hits a gap of 2 or less, so every strike
                    // covers exactly one zone.
                    bool isLongAttack = Random.value < 0.5f;

                    arrObj_Warning[2].transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
                    arrObj_Warning[2].SetActive(true);
                    yield return new WaitForSeconds(0.4f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    animator.SetTrigger("Breath");
                    yield return new WaitForSeconds(0.87f);
                    // This sound plays before the pause check, so it can play even while the game
                    // is paused.
                    SoundManager.instance.Play("boss_T3_lightning_roar");
                    while (isPause)
                    {
                        yield return null;
                    }

                    Instantiate(obj_Skill2, arrObj_Warning[isLongAttack ? 1 : 0].transform.position, Quaternion.identity);
                    SoundManager.instance.Play("boss_T3_thunder");
                    yield return new WaitForSeconds(0.1f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    if (GameManager.instance.playerController.currentHP > 0f && !GameManager.instance.playerController.ts_Shield.gameObject.activeSelf)
                    {
                        if (isLongAttack ? transform.position.x - GameManager.instance.playerController.transform.position.x > 2f : transform.position.x - GameManager.instance.playerController.transform.position.x <= 2f)
                        {
                            GameManager.instance.playerController.HitDamage(HIT.NORMAL, attackPower);
                        }
                    }

                    isLongAttack = Random.value < 0.5f;

                    arrObj_Warning[2].transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
                    arrObj_Warning[2].SetActive(true);
                    yield return new WaitForSeconds(0.87f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    Instantiate(obj_Skill2, arrObj_Warning[isLongAttack ? 1 : 0].transform.position, Quaternion.identity);
                    SoundManager.instance.Play("boss_T3_thunder");
                    yield return new WaitForSeconds(0.1f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    if (GameManager.instance.playerController.currentHP > 0f && !GameManager.instance.playerController.ts_Shield.gameObject.activeSelf)
                    {
                        if (isLongAttack ? transform.position.x - GameManager.instance.playerController.transform.position.x > 2f : transform.position.x - GameManager.instance.playerController.transform.position.x <= 2f)
                        {
                            GameManager.instance.playerController.HitDamage(HIT.NORMAL, attackPower);
                        }
                    }

                    isLongAttack = Random.value < 0.5f;

                    arrObj_Warning[2].transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
                    arrObj_Warning[2].SetActive(true);
                    yield return new WaitForSeconds(0.87f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    Instantiate(obj_Skill2, arrObj_Warning[isLongAttack ? 1 : 0].transform.position, Quaternion.identity);
                    SoundManager.instance.Play("boss_T3_thunder");
                    yield return new WaitForSeconds(0.1f);
                    while (isPause)
                    {
                        yield return null;
                    }

                    if (GameManager.instance.playerController.currentHP > 0f && !GameManager.instance.playerController.ts_Shield.gameObject.activeSelf)
                    {
                        if (isLongAttack ? transform.position.x - GameManager.instance.playerController.transform.position.x > 2f : transform.position.x - GameManager.instance.playerController.transform.position.x <= 2f)
                        {
                            GameManager.instance.playerController.HitDamage(HIT.NORMAL, attackPower);
                        }
                    }
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    // Unlike the other patterns, this one does not wait out a pause before showing
                    // its warning.
                    if (!ObscuredPrefs.GetBool("FirstKillBoss2", false))
                    {
                        arrObj_Warning[0].SetActive(true);
                    }
                    yield return new WaitForSeconds(0.5f);

                    ani_Dwarf.SetTrigger("Attack2");
                    yield return new WaitForSeconds(1.8f);
                }

                // Real-time wait of 0.5 to 1 s between patterns, unaffected by timeScale.
                yield return new WaitForSecondsRealtime(Random.Range(0.5f, 1f));
            }
        }
    }

    public void Dash()
    {
        SoundManager.instance.StopBGM();
        // Stops every coroutine on this component, including the attack loop and hit flash, before
        // starting the finishing sequence.
        StopAllCoroutines();
        StartCoroutine(DashCoroutine());
    }

    IEnumerator DashCoroutine()
    {
        if (obj_EyeRedLine != null)
        {
            SoundManager.instance.Play("boss_common_finish");
            obj_EyeRedLine.SetActive(true);
            obj_EyeRedLine.transform.rotation = Quaternion.identity;
        }
        // Freezes the player and the floor's monsters for the 1 s eye-line moment, then resumes
        // the monsters.
        GameManager.instance.playerController.Pause();
        GameManager.instance.currentFloor.PauseMonster(false, true);

        yield return new WaitForSeconds(1f);

        GameManager.instance.currentFloor.ResumeMonster();

        if (obj_EyeRedLine != null)
        {
            obj_EyeRedLine.SetActive(false);
        }

        // Hides any warning left active when the attack loop was cut off mid-pattern.
        for (int i = 0; i < arrObj_Warning.Length; i++)
        {
            arrObj_Warning[i].SetActive(false);
        }

        animator.SetTrigger("Finish");
        ani_Dwarf.SetTrigger("Finish");

        // Disables the floor's wall collider before the finishing breath.
        GameManager.instance.currentFloor.col_Wall.enabled = false;
        yield return new WaitForSeconds(1f);

        isFinalAttackOn = true;
        SoundManager.instance.Play("boss_T3_breath-finish");
        // Spawns ten skill instances 0.1 s apart, stepping 0.35 units left each time, so they span
        // 0 to 3.15 units left of the boss.
        for (int i = 0; i < 10; i++)
        {
            Instantiate(obj_Skill2, transform.position + Vector3.left * 0.35f * i, Quaternion.identity);
            yield return new WaitForSeconds(0.1f);
        }

        // Deals a fixed 5 damage regardless of player position or shield.
        GameManager.instance.playerController.HitDamage(HIT.NORMAL, 5f);

        yield return new WaitForSeconds(0.4f);

        animator.SetTrigger("Idle");
        isFinalAttackOn = false;
    }

    public override void Pause()
    {
        base.Pause();
        // Also freezes the second animator so it stays in sync with the boss. Resume restores it
        // to speed 1.
        ani_Dwarf.speed = 0f;
    }

    public override void Resume()
    {
        base.Resume();
        ani_Dwarf.speed = 1f;
    }
}
