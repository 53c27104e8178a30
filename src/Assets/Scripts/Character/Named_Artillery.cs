/*
 * Drives a named ranged monster that walks to a firing spot and then loops: it plays a shoot
 * animation, lobs a bomb that flickers and explodes after a fuse, steps back, and steps forward
 * again. AttackCoroutine schedules each cycle, and ShootCoroutine runs each bomb on its own.
 * MoveCoroutine performs every step and sets the shared isMoving flag, which the attack loop waits
 * on. Push cancels the current step through coroutineMove so that wait cannot stall. Death pulls
 * the bomb and its effect back under this object before stopping everything.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections;

public class Named_Artillery : Monster {
    // Variables
    [Header("Named")]
    public NAMED namedType;

    /// <summary>
    /// Captured in Awake. Initialize restores moveSpeed from it, and MoveCoroutine always moves at
    /// this value rather than the current moveSpeed.
    /// </summary>
    private float originMoveSpeed;
    private float originHP;

    public Transform ts_ShootPoint;
    public GameObject obj_Bomb;
    public SpriteRenderer sr_Bomb;
    public Sprite[] arrSprite_Bomb;
    public GameObject obj_BombEffect;

    /// <summary>
    /// Handle of the recoil or return step started inside the attack loop, kept so Push can stop
    /// it; the opening walk runs through iEnumeratorMove instead.
    /// </summary>
    private Coroutine coroutineMove;

    // Methods
    protected override void Awake() {
        base.Awake();

        originMoveSpeed = moveSpeed;
        originHP = hp;
    }

	public override void Initialize() {
		base.Initialize();

        moveSpeed = originMoveSpeed;
	}

    public override void Upgrade() {
        base.Upgrade();
        hp *= 1.5f;
    }

    public override void Death() {
        // Change Parent
        obj_Bomb.transform.parent = transform;
        obj_Bomb.SetActive(false);
        obj_BombEffect.transform.parent = transform;
        // Sound
        SoundManager.instance.Play("named_common_dead");

        StopAllCoroutines();
        rb.velocity = Vector2.zero;
        if (iEnumeratorMove != null) {
            StopCoroutine(iEnumeratorMove);
            iEnumeratorMove = null;
        }
        if (iEnumeratorAttack != null) {
            StopCoroutine(iEnumeratorAttack);
            iEnumeratorAttack = null;
        }

        // Boss Clear Check
        if (currentFloor.IsClear()) {
            GameManager.instance.SetEndBattle();
        }
        else {
            // The floor only gets SetMonsterAttack when no push coroutine is running; the PvP AI
            // floor is used when this monster sits on it.
            if (iEnumeratorPushCoroutine == null) {
                if (isInAIFloor) {
                    GameManager.instance.pvpAIFloor.SetMonsterAttack();
                }
                else {
                    GameManager.instance.currentFloor.SetMonsterAttack();
                }
            }
        }
        currentFloor.RemoveMonsterCount(true);

        StartCoroutine(DeathCoroutine());

        // Update Quest (Monster Hunting)
        QuestManager.instance.arrCurrentCount[2]++;
        QuestManager.instance.arrCurrentCount[20]++;
    }

    public override void SetAttack() {
        base.SetAttack();
    }

    public override IEnumerator AttackCoroutine(bool isMove, Vector3 targetPos, float time = 0.5f) {
        while (isPause) {
            yield return null;
        }

        // Init Position
        if (transform.localPosition.x > 2.5f) {
            // Walks left by the excess so it stops at local x 2.5; from x = 4 the distance is 1.5.
            iEnumeratorMove = MoveCoroutine(transform.localPosition.x - 2.5f);
            StartCoroutine(iEnumeratorMove);
        }

        yield return new WaitForSeconds(Random.Range(1f, 3f));

        // Cycles until the player or this monster reaches 0 HP; each isMoving wait keeps a phase
        // from starting in the middle of a step.
        while (GameManager.instance.playerController.currentHP > 0 && currentHP > 0) {
            while (isPause || isMoving) {
                yield return null;
            }

            // Shoot Animation
            animator.SetTrigger("Shoot");
            yield return new WaitForSeconds(0.58f);

            // After this wait the bomb is fired in parallel and a recoil starts: a negative
            // distance moves right at twice the speed, so -0.5 is a quick half-unit backstep that
            // MoveCoroutine(1f) later walks back.
            while (isPause || isMoving) {
                yield return null;
            }

            // Shoot Bomb
            StartCoroutine(ShootCoroutine());
            // Back Animation
            coroutineMove = StartCoroutine(MoveCoroutine(-0.5f));
            yield return new WaitForSeconds(1f);

            while (isPause || isMoving) {
                yield return null;
            }

            yield return new WaitForSeconds(0.2f);

            while (isPause || isMoving) {
                yield return null;
            }

            // Idle Animation
            coroutineMove = StartCoroutine(MoveCoroutine(1f));
            // Gap between volleys is 5–10 s, or 3.75–7.5 s for a high monster.
            yield return new WaitForSeconds(Random.Range(5f, 10f) * (isHighMonster ? 0.75f : 1f) );
        }
        iEnumeratorAttack = null;
        
        yield return null;
    }

    public override void Push(bool isAttackAgain = true, bool isHitPvP = false, float distanceFactor = 1f) {
        // Stopping the step midway leaves isMoving set, so it is cleared here; otherwise the
        // attack loop would wait forever.
        if (coroutineMove != null) {
            isMoving = false;
            iEnumeratorMove = null;
            StopCoroutine(coroutineMove);
        }
        StartCoroutine(PushCoroutine(isAttackAgain));
    }

    public override void Stop(Vector3 pos) {
        base.Stop(pos);
    }

    // Shoot Bomb
    private IEnumerator ShootCoroutine() {
        // Force points up and to the left along (-1, 1), scaled by a random 100–200.
        Vector2 vel = Vector2.left + Vector2.up;

        // Active Velocity
        obj_Bomb.transform.position = ts_ShootPoint.position;
        obj_Bomb.transform.parent = null;
        sr_Bomb.sprite = arrSprite_Bomb[0];
        obj_Bomb.SetActive(true);
        obj_Bomb.GetComponent<Rigidbody2D>().AddForce(vel * Random.Range(100f, 200f));
        obj_Bomb.GetComponent<Rigidbody2D>().AddTorque(20);
        // Play Shoot Sound
        SoundManager.instance.Play("named_artillery_fire");

        // Block Time With Flicker Image
        float t = 0;
        float flipTime = 0;
        // The flip interval starts at 0.5 s and shrinks by 0.8 on each flip (0.5, 0.4, 0.32 …), so
        // ticks land near 0.5, 0.9, 1.22 and 1.48 s and speed up toward the 2.5 s fuse. The fuse
        // stalls during a pause because t is not advanced then.
        float flipMaxTime = 0.5f;
        int bombSpriteIndex = 1;
        while (t < 2.5f) {
            while (isPause) {
                yield return null;
            }

            flipTime += Time.deltaTime;
            if (flipTime >= flipMaxTime) {
                flipTime = 0;
                flipMaxTime *= 0.8f;
                // Alternates between sprites 1 and 0, so arrSprite_Bomb needs at least two
                // entries.
                sr_Bomb.sprite = arrSprite_Bomb[bombSpriteIndex];
                bombSpriteIndex = bombSpriteIndex == 1 ? 0 : 1;
                SoundManager.instance.Play("named_artillery_timer");
            }
            t += Time.deltaTime;
            yield return null;
        }

        // Bomb Explosion
        obj_Bomb.transform.parent = transform;
        obj_Bomb.SetActive(false);
        Vector3 effectPos = obj_BombEffect.transform.position;
        effectPos.x = obj_Bomb.transform.position.x;
        obj_BombEffect.transform.position = effectPos;
        obj_BombEffect.transform.parent = null;
        obj_BombEffect.SetActive(true);
        // Play Explosion Sound
        SoundManager.instance.Play("named_sturner_elplosion");

        yield return new WaitForSeconds(0.2f);

        // Hit Player
        RaycastHit2D hit = Physics2D.CircleCast(obj_BombEffect.transform.position, 0.75f, Vector2.zero, 0f, 1 << LayerMask.NameToLayer("Player"));
        if (hit.collider != null) {
            PlayerController player = hit.collider.GetComponent<PlayerController>();
            if (player != null) {
                player.HitDamage(HIT.NORMAL);
                player.Push();
            }
            else {
                AIController ai = hit.collider.GetComponent<AIController>();
                if (ai != null) {
                    ai.HitDamage(HIT.NORMAL);
                    ai.Push();
                }
            }
        }

        GameManager.instance.cameraController.Shake(0.3f, 0.5f);
    }

    protected override IEnumerator MoveCoroutine(float distance) {
        // The sign of distance picks the direction. A positive distance moves left at
        // originMoveSpeed and plays Move; a negative one gives factor -2, moving right at double
        // speed with no trigger.
        float moveSpeedFactor = distance > 0f ? 1f : -2;
        if (distance > 0f) {
            animator.SetTrigger("Move");
        }
        Vector2 velocity = new Vector2(-originMoveSpeed * moveSpeedFactor, 0f);

        isMoving = true;
        float targetX = transform.localPosition.x - distance;

        while (distance > 0f ? transform.localPosition.x > targetX : transform.localPosition.x < targetX) {
            // Velocity is rewritten every frame, so a pause zeroes it without ending the step;
            // only reaching targetX ends the loop.
            velocity.x = -originMoveSpeed * moveSpeedFactor * (isPause ? 0f : 1f) ;
            rb.velocity = velocity;
            yield return null;
        }
        rb.velocity = Vector2.zero;

        isMoving = false;
        iEnumeratorMove = null;
    }
}
