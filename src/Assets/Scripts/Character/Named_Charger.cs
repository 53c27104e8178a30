/*
 * Drives a named melee monster that walks to local x 2.5, then repeatedly winds up for 3 s and
 * dashes left at a decaying speed until it nears the far side or is interrupted. AttackCoroutine
 * runs the cycle and AlwaysMoveCoroutine owns the walking velocity. BackCoroutine bounces the
 * monster right after it hits a shield, is pushed mid-charge, or stands too far left. In any
 * frame, the flags isChargeAttack and isMoving, together with coroutineBack, decide which of these
 * writes rb.velocity.
 */
using UnityEngine;

using System.Collections;

public class Named_Charger : Monster {
    // Variables
    [Header("Named")]
    public NAMED namedType;
    
    private float originMoveSpeed;
    private float originHP;

    /// <summary>
    /// True from the wind-up until the dash ends. Clearing it, as BackCoroutine does, cancels a
    /// pending or running dash.
    /// </summary>
    private bool isChargeAttack;

    private Coroutine coroutineMove;
    private Coroutine coroutineBack;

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
        QuestManager.instance.arrCurrentCount[21]++;
    }

    public override void SetAttack() {
        base.SetAttack();
    }

    private void OnCollisionEnter2D(Collision2D other) {
        // Touching a collider tagged Shield knocks the monster back, even in the middle of a dash.
        if (other.collider.CompareTag("Shield")) {
            coroutineBack = StartCoroutine(BackCoroutine());
        }
    }

    public override IEnumerator AttackCoroutine(bool isMove, Vector3 targetPos, float time = 0.5f) {
        while (isPause) {
            yield return null;
        }

        // Init Position
        if (transform.localPosition.x > 2.5f) {
            iEnumeratorMove = MoveCoroutine(transform.localPosition.x - 2.5f);
            StartCoroutine(iEnumeratorMove);
        }

        // Runs for the rest of the monster's life; only StopAllCoroutines in Death ends it.
        StartCoroutine(AlwaysMoveCoroutine());

        yield return new WaitForSeconds(Random.Range(1f, 3f));

        while ((GameManager.instance.playerController.currentHP > 0 || GameManager.instance.aiController.currentHP > 0) && currentHP > 0) {
            // Until the walk brings it to x 2.5, each pass only yields one frame.
            if (transform.localPosition.x <= 2.5f) {
                // Back Coroutine
                while (isPause) {
                    yield return null;
                }

                // Below world x 1 it first backs off, leaving room for the dash.
                if (transform.position.x < 1f) {
                    coroutineBack = StartCoroutine(BackCoroutine());
                }
                yield return new WaitForSeconds(1f);

                while (isPause) {
                    yield return null;
                }

                // Start Charge
                isChargeAttack = true;
                // Charge Animation
                animator.SetTrigger("Charge");
                yield return new WaitForSeconds(3f);
                
                while (isPause) {
                    yield return null;
                }

                // Charge Attack
                if (isChargeAttack) {
                    // Start Move
                    float t = 0f;
                    float dashSpeed = -25f;
                    Vector2 vel = new Vector2(dashSpeed, 0f);
                    // The dash starts at -25. After 0.05 s, each unpaused frame adds 18 × total
                    // elapsed time, so the slowdown grows and is capped at -5; at 60 fps the cap
                    // is reached after about a dozen frames. The dash ends at world x -2.5 or when
                    // a bounce clears isChargeAttack.
                    while (isChargeAttack && transform.position.x > -2.5f) {
                        if (isPause) {
                            rb.velocity = Vector2.zero;
                        }
                        else {
                            rb.velocity = vel;
                            t += Time.deltaTime;
                            if (t > 0.05f) {
                                dashSpeed += t * 18f;
                                if (dashSpeed > -5f) {
                                    dashSpeed = -5f;
                                }
                            }
                            vel.x = dashSpeed;
                        }
                        yield return null;
                    }
                    isChargeAttack = false;
                }
                yield return new WaitForSeconds(Random.Range(5f, 10f) * (isHighMonster ? 0.75f : 1f) );
            }
            yield return null;
        }
        
        iEnumeratorAttack = null;
        yield return null;
    }

    public override void Push(bool isAttackAgain = true, bool isHitPvP = false, float distanceFactor = 1f) {
        // While charging it bounces back instead of being pushed, unless the player is flagged as
        // against a wall.
        if (isChargeAttack && !GameManager.instance.playerController.isWallCollision) {
            coroutineBack = StartCoroutine(BackCoroutine());
        }
        else {
            animator.SetTrigger("Idle");
            StartCoroutine(PushCoroutine(isAttackAgain));
        }
    }

    public IEnumerator BackCoroutine() {
        animator.SetTrigger("Back");
        float t = 0;
        Vector2 velocity = new Vector2(5f, 0f);

        isMoving = false;
        isChargeAttack = false;
        // For 1.5 s it moves right at 10 while left of x 2.5 and holds still beyond that; the
        // starting 5 is overwritten on the first frame. isMoving stays false meanwhile so
        // AlwaysMoveCoroutine does not fight it, and is set back to true at the end.
        while (t < 1.5f) {
            if (transform.position.x < 2.5f) {
                velocity.x = 10f * (isPause ? 0f : 1f);
            }
            else {
                velocity.x = 0f;
            }

            rb.velocity = velocity;
            t += Time.deltaTime;
            yield return null;
        }
        isMoving = true;
        coroutineBack = null;
    }

    protected IEnumerator AlwaysMoveCoroutine() {
        Vector2 velocity = new Vector2(-originMoveSpeed, 0f);

        isMoving = true;
        while (true) {
            // Walks left only while moving, not charging and with the attack loop alive. Otherwise
            // it zeroes velocity, except while a bounce is running and owns it.
            if (isMoving && !isChargeAttack && iEnumeratorAttack != null) {
                velocity.x = -originMoveSpeed * (isPause ? 0f : 1f);
                rb.velocity = velocity;
            }
            else {
                if (coroutineBack == null) {
                    velocity.x = 0f;
                    rb.velocity = velocity;
                }
            }
            yield return null;
        }
    }
}
