/*
 * Drives a named monster that advances until it touches the player, then stops and explodes after
 * a 2.5 s fuse, hitting the Player layer within radius 2. AttackCoroutine only starts one movement
 * step and returns. Contact starts Bomb, which cancels that step and, after a 2 s recovery, calls
 * SetAttack to resume. isBomb keeps a second contact from starting another bomb, and Stop cancels
 * a bomb still in progress.
 */
using UnityEngine;

using System.Collections;

public class Named_Sturner : Monster {
    // Variables
    [Header("Sturner")]
    public NAMED namedType;

    public GameObject obj_Bomb_Effect;

    private float originMoveSpeed;
    private float originHP;

    private bool isBomb;

    private IEnumerator iEnumeratorBomb;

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
        // Speed grows here too, and Initialize copies it back to moveSpeed, so repeated upgrades
        // compound: two upgrades give 2.25 times the base speed.
        originMoveSpeed *= 1.5f;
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
        QuestManager.instance.arrCurrentCount[19]++;
    }

    public override void SetAttack() {
        base.SetAttack();
    }

    public override IEnumerator AttackCoroutine(bool isMove, Vector3 targetPos, float time = 0.5f) {
        while (isPause) {
            yield return null;
        }

        // No move is started while a bomb is in progress, so a SetAttack during the fuse leaves
        // the monster standing.
        if (!isBomb) {
            moveSpeed = originMoveSpeed;
            iEnumeratorMove = MoveCoroutine(transform.localPosition.x + 2.5f);
            StartCoroutine(iEnumeratorMove);
        }
        // Cleared at once, because this coroutine ends after starting the move, and the move
        // continues on its own.
        iEnumeratorAttack = null;
        
        yield return null;
    }

    private void OnCollisionEnter2D(Collision2D other) {
        // Only Player-tagged contacts trigger it, and only when no bomb is already running.
        if (!isBomb && other.collider.CompareTag("Player")) {
            iEnumeratorBomb = Bomb();
            StartCoroutine(iEnumeratorBomb);
        }
    }

    public override void Push(bool isAttackAgain = true, bool isHitPvP = false, float distanceFactor = 1f) {
            StartCoroutine(PushCoroutine(isAttackAgain));
    }

    public override void Stop(Vector3 pos) {
        base.Stop(pos);
        // A pending bomb is cancelled and isBomb is reset, so a later contact can start a new one.
        if (iEnumeratorBomb != null) {
            StopCoroutine(iEnumeratorBomb);
            iEnumeratorBomb = null;
            isBomb = false;
            animator.SetTrigger("Idle");
        }
    }

    // Bomb
    private IEnumerator Bomb() {
        while (isPause) {
            yield return null;
        }

        isBomb = true;

        // Halts the approach: the move step is stopped, speed is zeroed and the Move animation
        // bool is cleared.
        if (iEnumeratorMove != null) {
            StopCoroutine(iEnumeratorMove);
            iEnumeratorMove = null;

            moveSpeed = 0;
            rb.velocity = Vector2.zero;
            animator.SetBool("Move", false);
        }
        if (iEnumeratorAttack != null) {
            StopCoroutine(iEnumeratorAttack);
            iEnumeratorAttack = null;
        }

        animator.SetTrigger("Attack");
        yield return new WaitForSeconds(2.5f);
        while (isPause) {
            yield return null;
        }
        // Effect
        obj_Bomb_Effect.SetActive(true);
        // Sound
        SoundManager.instance.Play("named_sturner_elplosion");

        yield return new WaitForSeconds(0.5f);
        while (isPause) {
            yield return null;
        }

        // Hit Player
        RaycastHit2D hit = Physics2D.CircleCast(transform.position, 2f, Vector2.zero, 0f, 1 << LayerMask.NameToLayer("Player"));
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

        // Cleared before the 2 s recovery, so a new contact in that window can start another Bomb.
        isBomb = false;

        yield return new WaitForSeconds(2f);
        while (isPause) {
            yield return null;
        }
        SetAttack();
    }
}
