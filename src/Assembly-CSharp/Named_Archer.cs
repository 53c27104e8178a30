/*
 * Runs a ranged named enemy that walks to about local x 2.5 and then loops: it plays a shot,
 * spawns an arrow attached to its target, pushes that target back and sometimes steps forward. In
 * PvP its target is the AI controller when it stands on the AI floor, and the player otherwise.
 * Knockback and the ragdoll death come from Monster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Named_Archer : Monster
{
	[Header("Named")]
	public NAMED namedType;

	public GameObject pref_Arrow;

	private float originMoveSpeed;

	private float originHP;

	protected override void Awake()
	{
		base.Awake();
		originMoveSpeed = moveSpeed;
		originHP = hp;
	}

	public override void Initialize()
	{
		base.Initialize();
		// Restores the inspector speed that base.Initialize set to zero.
		moveSpeed = originMoveSpeed;
	}

	public override void Upgrade()
	{
		base.Upgrade();
		hp *= 1.5f;
	}

	public override void Death()
	{
		SoundManager.instance.Play("named_common_dead");
		StopAllCoroutines();
		rb.velocity = Vector2.zero;
		if (iEnumeratorAttack != null)
		{
			StopCoroutine(iEnumeratorAttack);
			iEnumeratorAttack = null;
		}
		if (currentFloor.IsClear())
		{
			GameManager.instance.SetEndBattle();
		}
		else if (iEnumeratorPushCoroutine == null)
		{
			if (isInAIFloor)
			{
				GameManager.instance.pvpAIFloor.SetMonsterAttack();
			}
			else
			{
				GameManager.instance.currentFloor.SetMonsterAttack();
			}
		}
		currentFloor.RemoveMonsterCount(isNamed: true);
		StartCoroutine(DeathCoroutine());
		QuestManager.instance.arrCurrentCount[2]++;
		QuestManager.instance.arrCurrentCount[18]++;
	}

	public override void SetAttack()
	{
		base.SetAttack();
	}

	public override IEnumerator AttackCoroutine(bool isMove, Vector3 targetPos, float time = 0.5f)
	{
		while (isPause)
		{
			yield return null;
		}
		if (base.transform.localPosition.x > 2.5f)
		{
			iEnumeratorMove = MoveCoroutine(base.transform.localPosition.x - 2.5f);
			StartCoroutine(iEnumeratorMove);
		}
		// A random 1–3 s delay before the first shot staggers archers.
		yield return new WaitForSeconds(Random.Range(1f, 3f));
		while (GameManager.instance.playerController.currentHP > 0f && currentHP > 0f)
		{
			// Shots wait for any walk or pause to finish, so an arrow never fires mid-step.
			while (isPause || isMoving)
			{
				yield return null;
			}
			animator.SetTrigger("Shoot");
			yield return new WaitForSeconds(0.6f);
			while (isPause || isMoving)
			{
				yield return null;
			}
			// The arrow is placed 0.4 above the target's root and then reparented to its body
			// sprite. Setting the parent keeps the world position, so the arrow sticks where it
			// landed with a random 30–50° tilt.
			Transform arrow = Object.Instantiate(pref_Arrow, new Vector3(0f, 0f, 0f), Quaternion.Euler(0f, 0f, Random.Range(30f, 50f))).transform;
			if (GameManager.instance.isPvPMode && currentFloor == GameManager.instance.pvpAIFloor)
			{
				GameManager.instance.aiController.Push();
				arrow.parent = GameManager.instance.aiController.transform;
				arrow.localPosition = Vector3.up * 0.4f;
				arrow.parent = GameManager.instance.aiController.srBody.transform;
				arrow.localRotation = Quaternion.Euler(0f, 0f, Random.Range(30f, 50f));
			}
			else
			{
				GameManager.instance.playerController.Push();
				arrow.parent = GameManager.instance.playerController.transform;
				arrow.localPosition = Vector3.up * 0.4f;
				arrow.parent = GameManager.instance.playerController.srBody.transform;
				arrow.localRotation = Quaternion.Euler(0f, 0f, Random.Range(30f, 50f));
			}
			Object.Destroy(arrow.gameObject, 5f);
			SoundManager.instance.Play("named_archer_fire");
			SoundManager.instance.Play("named_archer_hit");
			yield return new WaitForSeconds(1f);
			while (isPause || isMoving)
			{
				yield return null;
			}
			// There is a 60% chance of a one-unit step left after each shot.
			if (Random.value < 0.6f)
			{
				iEnumeratorMove = MoveCoroutine(1f);
				StartCoroutine(iEnumeratorMove);
			}
			// The cooldown is 5 s, or 3.75 s when upgraded. A full cycle is about 6.6 s (0.6 + 1 +
			// 5) plus any waiting.
			yield return new WaitForSeconds(5f * (isHighMonster ? 0.75f : 1f));
		}
		isMoving = false;
		animator.SetBool("Move", value: false);
	}
}
