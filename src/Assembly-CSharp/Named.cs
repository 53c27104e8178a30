/*
 * Runs a named enemy that either advances like a normal Monster or, when its passive list has
 * entries, walks to about local x 2.5 and casts a buff over every monster on its floor. Initialize
 * clears the passive list and hides the buff icons and effect. AttackCoroutine either walks or
 * calls SetSkill, which starts the cast coroutine. SetPassiveSkill applies the buffs when the cast
 * ends and reverses them when this monster dies. An inspector move speed of exactly 1 marks a
 * variant that moves in fixed steps at a constant speed instead of speeding up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Named : Monster
{
	[Header("Named")]
	public NAMED namedType;

	public List<NAMED_PASSIVE_SKILL> passive;

	public NAMED_ACTIVE_SKILL active;

	public GameObject obj_SkillEffect;

	public GameObject[] obj_SkillBuffIcon;

	public Sprite[] arrSprite_BuffIcon;

	private float originMoveSpeed;

	private float originHP;

	private bool isSkillCasted;

	private IEnumerator iEnumeratorMoveDistanceCoroutine;

	protected override void Awake()
	{
		base.Awake();
		// Read after base.Awake, so this is the inspector speed before Initialize sets moveSpeed
		// to zero.
		originMoveSpeed = moveSpeed;
		passive = new List<NAMED_PASSIVE_SKILL>();
		originHP = hp;
	}

	public override void Initialize()
	{
		base.Initialize();
		// Step-walkers keep their speed, and their knockback shrinks with the tower count: 0.75 at
		// tower 0 down to 0.5 at tower 3 or above.
		if (originMoveSpeed == 1f)
		{
			moveSpeed = originMoveSpeed;
			pushDistance = Mathf.Lerp(0.75f, 0.5f, GameManager.instance.towerCount / 3f);
		}
		if (obj_SkillEffect != null)
		{
			obj_SkillEffect.SetActive(value: false);
		}
		if (obj_SkillBuffIcon != null)
		{
			for (int i = 0; i < obj_SkillBuffIcon.Length; i++)
			{
				obj_SkillBuffIcon[i].SetActive(value: false);
			}
		}
		isSkillCasted = false;
		passive.Clear();
	}

	public override void Upgrade()
	{
		base.Upgrade();
		// All named monsters gain 1.5× HP, and the GOLAM case stacks to 2.25×. These multiply hp
		// itself, so repeated upgrades compound.
		hp *= 1.5f;
		switch (namedType)
		{
		case NAMED.GOLAM:
			hp *= 1.5f;
			break;
		case NAMED.ASSASSIN:
			originMoveSpeed *= 1.5f;
			addMoveSpeed *= 1.5f;
			break;
		}
	}

	public void SetSkill()
	{
		for (int i = 0; i < passive.Count; i++)
		{
			switch (passive[i])
			{
			case NAMED_PASSIVE_SKILL.MONSTER_SPEED_UP:
			case NAMED_PASSIVE_SKILL.MONSTER_HP_UP:
			case NAMED_PASSIVE_SKILL.MONSTER_LOW_PUSH_DISTANCE:
				// The method returns at the first passive of a known kind, so one call starts at
				// most one cast.
				if (!isSkillCasted)
				{
					StartCoroutine(CastPassiveSkillCoroutine());
				}
				return;
			}
		}
	}

	private void SetPassiveSkill(bool isEnable)
	{
		// Enabling is skipped for a dead monster, but disabling still runs so Death can undo the
		// buffs.
		if (base._currentHP <= 0f && isEnable)
		{
			return;
		}
		if (isEnable)
		{
			SoundManager.instance.Play("named_priest_burf");
			for (int i = 0; i < obj_SkillBuffIcon.Length; i++)
			{
				obj_SkillBuffIcon[i].SetActive(i < passive.Count);
			}
			// One to three icons are spaced evenly around x 0. obj_SkillBuffIcon must be at least
			// as long as the passive list.
			switch (passive.Count)
			{
			case 1:
			{
				Vector3 localPosition = obj_SkillBuffIcon[0].transform.localPosition;
				localPosition.x = 0f;
				obj_SkillBuffIcon[0].transform.localPosition = localPosition;
				break;
			}
			case 2:
			{
				Vector3 leftPosition = obj_SkillBuffIcon[0].transform.localPosition;
				leftPosition.x = -0.1f;
				obj_SkillBuffIcon[0].transform.localPosition = leftPosition;
				Vector3 rightPosition = obj_SkillBuffIcon[1].transform.localPosition;
				rightPosition.x = 0.1f;
				obj_SkillBuffIcon[1].transform.localPosition = rightPosition;
				break;
			}
			case 3:
			{
				Vector3 localPosition = obj_SkillBuffIcon[0].transform.localPosition;
				localPosition.x = -0.15f;
				obj_SkillBuffIcon[0].transform.localPosition = localPosition;
				localPosition = obj_SkillBuffIcon[1].transform.localPosition;
				localPosition.x = 0f;
				obj_SkillBuffIcon[1].transform.localPosition = localPosition;
				localPosition = obj_SkillBuffIcon[2].transform.localPosition;
				localPosition.x = 0.15f;
				obj_SkillBuffIcon[2].transform.localPosition = localPosition;
				break;
			}
			}
		}
		else
		{
			for (int i = 0; i < obj_SkillBuffIcon.Length; i++)
			{
				obj_SkillBuffIcon[i].SetActive(value: false);
			}
		}
		// Example: an upgraded caster makes the speed buff 2.25× on enable. On disable it uses
		// 0.6666 / 1.5, about 0.444, which brings speeds back to about their original values.
		float buffFactor = isHighMonster ? 1.5f : 1f;
		for (int i = 0; i < passive.Count; i++)
		{
			switch (passive[i])
			{
			case NAMED_PASSIVE_SKILL.MONSTER_SPEED_UP:
				// Every floor entry is cast to Monster, including the caster.
				for (int j = 0; j < currentFloor.arrMonster.Length; j++)
				{
					((Monster)currentFloor.arrMonster[j]).SetMultiflyMoveSpeed(isEnable ? 1.5f * buffFactor : 0.6666f / buffFactor);
				}
				obj_SkillBuffIcon[i].GetComponentInChildren<SpriteRenderer>().sprite = arrSprite_BuffIcon[0];
				break;
			case NAMED_PASSIVE_SKILL.MONSTER_HP_UP:
				for (int j = 0; j < currentFloor.arrMonster.Length; j++)
				{
					((Monster)currentFloor.arrMonster[j]).SetMultiflyHP((isEnable ? 0.5f : -0.5f) * buffFactor);
				}
				obj_SkillBuffIcon[i].GetComponentInChildren<SpriteRenderer>().sprite = arrSprite_BuffIcon[1];
				break;
			case NAMED_PASSIVE_SKILL.MONSTER_LOW_PUSH_DISTANCE:
				for (int j = 0; j < currentFloor.arrMonster.Length; j++)
				{
					((Monster)currentFloor.arrMonster[j]).pushDistance -= (isEnable ? 0.5f : -0.5f) * buffFactor;
				}
				obj_SkillBuffIcon[i].GetComponentInChildren<SpriteRenderer>().sprite = arrSprite_BuffIcon[2];
				break;
			}
		}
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
		// Unlike the base Death, attacks restart even while a knockback is running, and the count
		// is always reduced as named.
		if (currentFloor.IsClear())
		{
			GameManager.instance.SetEndBattle();
		}
		else if (isInAIFloor)
		{
			GameManager.instance.pvpAIFloor.SetMonsterAttack();
		}
		else
		{
			GameManager.instance.currentFloor.SetMonsterAttack();
		}
		currentFloor.RemoveMonsterCount(isNamed: true);
		StartCoroutine(DeathCoroutine());
		if (obj_SkillBuffIcon != null)
		{
			for (int i = 0; i < obj_SkillBuffIcon.Length; i++)
			{
				obj_SkillBuffIcon[i].SetActive(value: false);
			}
		}
		// Buffs are reversed only if the cast finished, because isSkillCasted is set at the very
		// end of the cast.
		if (isSkillCasted)
		{
			SetPassiveSkill(isEnable: false);
		}
		obj_UpgradeParticle.SetActive(value: false);
		QuestManager.instance.arrCurrentCount[2]++;
		switch (namedType)
		{
		case NAMED.GOLAM:
			QuestManager.instance.arrCurrentCount[16]++;
			break;
		case NAMED.PRIEST:
			QuestManager.instance.arrCurrentCount[15]++;
			break;
		case NAMED.ASSASSIN:
			QuestManager.instance.arrCurrentCount[17]++;
			break;
		}
	}

	public override void SetAttack()
	{
		base.SetAttack();
	}

	public override void Stop(Vector3 pos)
	{
		base.Stop(pos);
	}

	public override IEnumerator AttackCoroutine(bool isMove, Vector3 targetPos, float time = 0.5f)
	{
		while (isPause)
		{
			yield return null;
		}
		if (passive.Count == 0)
		{
			// Step-walkers take one walk that ends at about local x −2.5. Example: from x 4 the
			// distance is 6.5, so targetX = 4 − 6.5 = −2.5.
			if (originMoveSpeed == 1f)
			{
				iEnumeratorMoveDistanceCoroutine = MoveDistanceCoroutine(base.transform.localPosition.x + 2.5f);
				StartCoroutine(iEnumeratorMoveDistanceCoroutine);
				yield break;
			}
			isMoving = true;
			animator.SetBool("Move", value: true);
			Vector2 velocity = rb.velocity;
			while (GameManager.instance.playerController.currentHP > 0f)
			{
				if (!isPause)
				{
					if (moveSpeed < targetMoveSpeed)
					{
						moveSpeed += addMoveSpeed * Time.deltaTime;
					}
					velocity.x = -moveSpeed;
					rb.velocity = velocity;
				}
				yield return null;
			}
			isMoving = false;
			rb.velocity = Vector2.zero;
			animator.SetBool("Move", value: false);
			yield break;
		}
		SetSkill();
		// After the cast, the monster steps 1 unit left every 3–5 s for as long as the player
		// lives.
		while (GameManager.instance.playerController.currentHP > 0f)
		{
			yield return new WaitForSeconds(Random.Range(3f, 5f));
			iEnumeratorMoveDistanceCoroutine = MoveDistanceCoroutine(1f);
			StartCoroutine(iEnumeratorMoveDistanceCoroutine);
		}
		isMoving = false;
		animator.SetBool("Move", value: false);
	}

	private IEnumerator MoveDistanceCoroutine(float distance)
	{
		animator.SetBool("Move", value: true);
		moveSpeed = originMoveSpeed;
		Vector2 velocity = new Vector2(-moveSpeed, 0f);
		isMoving = true;
		float targetX = base.transform.localPosition.x - distance;
		while (base.transform.localPosition.x > targetX)
		{
			// PushCoroutine sets moveSpeed to zero, and Stop does not stop this coroutine through
			// its own handle. The walk therefore keeps its velocity untouched during a knockback
			// and resumes when Named gets its speed back.
			if (moveSpeed > 0f)
			{
				velocity.x = -moveSpeed * (isPause ? 0f : 1f);
				rb.velocity = velocity;
			}
			yield return null;
		}
		rb.velocity = Vector2.zero;
		animator.SetBool("Move", value: false);
		isMoving = false;
		iEnumeratorMove = null;
	}

	private IEnumerator CastPassiveSkillCoroutine()
	{
		// Example: from local x 6 the monster walks 3.5 units left before casting.
		if (base.transform.localPosition.x > 2.5f)
		{
			StartCoroutine(MoveDistanceCoroutine(base.transform.localPosition.x - 2.5f));
			while (isMoving)
			{
				yield return null;
			}
		}
		animator.SetBool("Move", value: false);
		isMoving = false;
		// Each step of the cast (wind-up, Skill animation, effect, apply) waits out any pause
		// before it continues.
		yield return new WaitForSeconds(0.2f);
		while (isPause)
		{
			yield return null;
		}
		animator.SetTrigger("Skill");
		yield return new WaitForSeconds(1.4f);
		while (isPause)
		{
			yield return null;
		}
		obj_SkillEffect.SetActive(value: true);
		yield return new WaitForSeconds(0.2f);
		while (isPause)
		{
			yield return null;
		}
		isSkillCasted = true;
		SetPassiveSkill(isSkillCasted);
	}
}
