/*
 * Runs a melee enemy that walks left toward the player, is knocked back when hit and breaks into a
 * ragdoll when it dies. Initialize prepares a pooled instance for reuse by resetting pose, tints,
 * HP and speeds that scale with the tower count. SetAttack starts AttackCoroutine, which speeds
 * the monster up until the player's HP reaches zero. Push, HitDamage and Death stop or replace
 * running coroutines through the handles kept in fields. After a knockback, or a hit or death that
 * leaves the floor uncleared, the floor (or the PvP AI floor) is asked to restart monster attacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster : CharacterController
{
	public SpriteRenderer image_Circle;

	public HIT hit;

	public Vector3 startPos;

	public GameObject obj_RegDoll;

	/// <summary>
	/// Ragdoll bodies that DeathCoroutine throws with random force and torque.
	/// </summary>
	public Rigidbody2D[] arrRg2D;

	public bool isHitted;

	[SerializeField]
	[Header("Parts SpriteRenderer")]
	private SpriteRenderer sr_Body;

	[SerializeField]
	private SpriteRenderer sr_Weapon;

	[SerializeField]
	private SpriteRenderer sr_Head;

	[SerializeField]
	private SpriteRenderer sr_Shield;

	[SerializeField]
	private SpriteRenderer[] sr_Leg;

	[SerializeField]
	[Header("Parts Sprites")]
	private Sprite[] arrSprite_Body;

	[SerializeField]
	private Sprite[] arrSprite_Weapon;

	[SerializeField]
	private Sprite[] arrSprite_Head;

	[SerializeField]
	private Sprite[] arrSprite_Shield;

	[SerializeField]
	private Sprite[] arrSprite_Leg;

	public bool isHighMonster;

	public int myFloorNum;

	public GameObject obj_UpgradeParticle;

	public SpriteRenderer sr_Buff;

	public IEnumerator iEnumeratorCircle;

	public IEnumerator iEnumeratorAttack;

	public IEnumerator iEnumeratorMove;

	/// <summary>
	/// Child renderers cached in Awake; HitCoroutine tints these and no others.
	/// </summary>
	private SpriteRenderer[] arrSR;

	/// <summary>
	/// Base speeds that SetMultiflyMoveSpeed restores when given a negative multiplier; Initialize
	/// overwrites them for objects whose name contains "Monster" or "Assassin".
	/// </summary>
	private float originalTargetSpeed;

	private float originalAddSpeed;

	/// <summary>
	/// Speed saved at the start of a knockback; only Named puts it back when the knockback ends.
	/// </summary>
	private float beforeMoveSpeed;

	public float deathEffectPowerFactor = 1f;

	public float pushDistance = 1f;

	public int skullCount = 1;

	public float hpFactor = 1f;

	protected IEnumerator iEnumeratorPushCoroutine;

	private Color colorHit = new Color(1f, 0.5f, 0f, 1f);

	private IEnumerator iEnumeratorHit;

	protected virtual void Awake()
	{
		startPos = base.transform.position;
		arrSR = GetComponentsInChildren<SpriteRenderer>();
		// The inspector moveSpeed becomes the target, so the stored originals start from the
		// prefab's values.
		targetMoveSpeed = moveSpeed;
		originalTargetSpeed = targetMoveSpeed;
		originalAddSpeed = addMoveSpeed;
	}

	protected override void Start()
	{
		// Advancing each animator by a random 0–1 s offset keeps monsters from idling in lockstep.
		animator.Update(Random.Range(0f, 1f));
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	public override void Initialize()
	{
		SetParts();
		Resume();
		GetComponent<Collider2D>().enabled = true;
		rb.velocity = Vector2.zero;
		isMoving = false;
		_currentHP = hp;
		// Set to zero so the next attack speeds up from a standstill.
		moveSpeed = 0f;
		if (base.gameObject.name.Contains("Monster"))
		{
			// Lerp clamps t, so a tower count of 3 or more uses the top values. Example:
			// towerCount 1 gives t ≈ 0.333, a target speed of about 1.833 and an acceleration of
			// about 2.667.
			float t = GameManager.instance.towerCount / 3f;
			originalTargetSpeed = Mathf.Lerp(1.75f, 2f, t);
			originalAddSpeed = Mathf.Lerp(2f, 4f, t);
		}
		else if (base.gameObject.name.Contains("Assassin"))
		{
			float t = GameManager.instance.towerCount / 3f;
			originalTargetSpeed = Mathf.Lerp(2.5f, 3f, t);
			originalAddSpeed = Mathf.Lerp(3f, 5f, t);
		}
		targetMoveSpeed = originalTargetSpeed;
		addMoveSpeed = originalAddSpeed;
		animator.SetTrigger("Idle");
		// Child 0 is the live body that DeathCoroutine hides. It is shown again here with its
		// scale and the rotation of all its children reset.
		transform.GetChild(0).gameObject.SetActive(value: true);
		transform.GetChild(0).localScale = Vector3.one;
		Transform[] childTransforms = transform.GetChild(0).GetComponentsInChildren<Transform>();
		for (int i = 0; i < childTransforms.Length; i++)
		{
			childTransforms[i].localRotation = Quaternion.identity;
		}
		SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < spriteRenderers.Length; i++)
		{
			spriteRenderers[i].color = Color.white;
		}
		// Ragdoll pieces are reset through any Initialize receivers and then hidden until the next
		// death.
		obj_RegDoll.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
		obj_RegDoll.SetActive(value: false);
		beforeMoveSpeed = moveSpeed;
	}

	public void SetParts()
	{
		if (sr_Body != null)
		{
			// Integer division places the floor in a band of 40. Example: towerCount 1 and floor
			// 85 give 3 + 2 = 5. Every sprite array needs an entry at that index, and sr_Leg needs
			// two renderers.
			int spriteIndex = GameManager.instance.towerCount * 3 + myFloorNum / 40;
			sr_Body.sprite = arrSprite_Body[spriteIndex];
			sr_Head.sprite = arrSprite_Head[spriteIndex];
			sr_Leg[0].sprite = arrSprite_Leg[spriteIndex];
			sr_Leg[1].sprite = arrSprite_Leg[spriteIndex];
			sr_Weapon.sprite = arrSprite_Weapon[spriteIndex];
			if (sr_Shield != null && arrSprite_Shield != null)
			{
				sr_Shield.sprite = arrSprite_Shield[spriteIndex];
			}
		}
	}

	public override void SetAttack()
	{
		if (GameManager.instance.playerController.currentHP > 0f)
		{
			Vector3 targetPos = GameManager.instance.playerController.transform.position + Vector3.right;
			// Only one attack coroutine runs at a time. Its handle is cleared only by Stop or
			// Death, so a finished attack is not started again until one of those runs.
			if (iEnumeratorAttack == null)
			{
				iEnumeratorAttack = AttackCoroutine(isMove: true, targetPos);
				StartCoroutine(iEnumeratorAttack);
			}
		}
	}

	public override void Stop(Vector3 pos)
	{
		if (iEnumeratorPushCoroutine != null)
		{
			StopCoroutine(iEnumeratorPushCoroutine);
			iEnumeratorPushCoroutine = null;
		}
		if (iEnumeratorAttack != null)
		{
			StopCoroutine(iEnumeratorAttack);
			iEnumeratorAttack = null;
		}
		if (iEnumeratorMove != null)
		{
			StopCoroutine(iEnumeratorMove);
			iEnumeratorMove = null;
		}
		isMoving = false;
		rb.velocity = Vector2.zero;
		animator.SetBool("Move", value: false);
		moveSpeed = 0f;
	}

	public override void Push(bool isAttackAgain = true, bool isHitPvP = false, float distanceFactor = 1f)
	{
		if (iEnumeratorPushCoroutine == null)
		{
			// A running knockback has already set moveSpeed to zero, so the speed is saved only on
			// the first hit. Repeated hits therefore keep the speed from before the knockback.
			beforeMoveSpeed = moveSpeed;
		}
		Stop(base.transform.position);
		if (iEnumeratorPushCoroutine != null)
		{
			StopCoroutine(iEnumeratorPushCoroutine);
		}
		iEnumeratorPushCoroutine = PushCoroutine(isAttackAgain, isHitPvP, distanceFactor);
		StartCoroutine(iEnumeratorPushCoroutine);
	}

	protected virtual IEnumerator PushCoroutine(bool isAttackAgain, bool isHitPvP = false, float distanceFactor = 1f)
	{
		// Example: a normal push moves pushDistance × 1 × distanceFactor. Without a follow-up
		// attack the factor is 0.2. A PvP hit that still attacks again uses 3, moving 3 units when
		// the other values are 1.
		float pushFactor = isAttackAgain ? 1f : 0.2f;
		if (isHitPvP && isAttackAgain)
		{
			pushFactor = 3f;
		}
		Vector3 targetPos = base.transform.position + Vector3.right * pushDistance * pushFactor * distanceFactor;
		float t = 0f;
		moveSpeed = 0f;
		// The floor's shared speed drives the PvP branch of AttackCoroutine, so zeroing it also
		// halts PvP advancing.
		currentFloor.monsterMoveSpeed = 0f;
		while (t < 0.7f)
		{
			// Each frame eases a fraction of the remaining gap, so after 0.7 s the monster is near
			// targetPos but may not be exactly on it.
			base.transform.position = Vector3.Lerp(base.transform.position, targetPos, Time.deltaTime * 3f);
			t += Time.deltaTime;
			yield return null;
		}
		yield return new WaitForSeconds(0.075f);
		if (isAttackAgain)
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
		// This is an exact type check: only Named gets its speed back. Named_Archer and the base
		// class speed up again from zero once attacks restart.
		if (GetType() == typeof(Named))
		{
			moveSpeed = beforeMoveSpeed;
		}
		iEnumeratorPushCoroutine = null;
	}

	public virtual IEnumerator AttackCoroutine(bool isMove, Vector3 targetPos, float time = 0.5f)
	{
		while (isPause)
		{
			yield return null;
		}
		// In PvP the velocity follows the floor's shared monsterMoveSpeed each frame rather than
		// this monster's acceleration.
		if (GameManager.instance.isPvPMode)
		{
			Vector2 velocity = new Vector2(-currentFloor.monsterMoveSpeed, 0f);
			isMoving = true;
			animator.SetBool("Move", value: true);
			while (GameManager.instance.playerController.currentHP > 0f)
			{
				if (!isPause)
				{
					velocity.x = -currentFloor.monsterMoveSpeed;
					rb.velocity = velocity;
				}
				yield return null;
			}
			isMoving = false;
			animator.SetBool("Move", value: false);
		}
		else
		{
			Vector2 velocity = new Vector2(-moveSpeed, 0f);
			isMoving = true;
			animator.SetBool("Move", value: true);
			while (GameManager.instance.playerController.currentHP > 0f)
			{
				if (!isPause)
				{
					if (moveSpeed < targetMoveSpeed)
					{
						// Speed rises by addMoveSpeed per second and can overshoot the target by
						// one frame's step. Example: an acceleration of 2 and a target of 1.75
						// reach full speed in about 0.875 s.
						moveSpeed += addMoveSpeed * Time.deltaTime;
					}
					velocity.x = -moveSpeed;
					rb.velocity = velocity;
				}
				yield return null;
			}
			isMoving = false;
			animator.SetBool("Move", value: false);
		}
	}

	public override void Attack()
	{
		if (GameManager.instance.playerController.currentHP > 0f)
		{
			// The damage uses this monster's own hit type and attackPower.
			GameManager.instance.playerController.HitDamage(hit, attackPower);
		}
	}

	/// <summary>
	/// Returns true only when this call kills the monster. Hits on a monster that is already dead
	/// return false without any effect.
	/// </summary>
	public override bool HitDamage(HIT hit, float damage)
	{
		if (base._currentHP <= 0f)
		{
			return false;
		}
		PoolManager.instance.ActivateObject("Blood", base.transform.position + Vector3.back + Vector3.up * 0.5f + (Vector3)(Random.insideUnitCircle * 0.25f), null);
		// An instant kill can trigger only while HP is at least the maximum, with the talent's
		// value as the chance.
		if (base._currentHP >= hp && Random.value < TalentManager.instance.GetValue(TALENT.KILL_IMMEDIATELY))
		{
			PoolManager.instance.ActivateObject("Kill_Effect", sr_Head.transform.position, null);
			_currentHP = 0f;
			SoundManager.instance.Play("cha_direct_kill");
			GameManager.instance.playerController.ActiveAbility();
		}
		else
		{
			_currentHP -= damage;
			if (hit != HIT.NORMAL)
			{
				ShowDamageText(damage, hit == HIT.CRITICAL);
			}
		}
		if (base._currentHP <= 0f)
		{
			Death();
			return true;
		}
		if (iEnumeratorHit != null)
		{
			StopCoroutine(iEnumeratorHit);
			iEnumeratorHit = null;
		}
		iEnumeratorHit = HitCoroutine();
		StartCoroutine(iEnumeratorHit);
		// A surviving hit still ends the battle if the floor reports clear. Attacks restart only
		// when no knockback is running, because PushCoroutine restarts them itself.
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
		return false;
	}

	public override void Death()
	{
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
		StartCoroutine(DeathCoroutine());
		// The monster count drops only for an active object, so an inactive instance is not
		// counted twice.
		if (base.gameObject.activeSelf)
		{
			currentFloor.RemoveMonsterCount();
		}
		SoundManager.instance.Play("minion_common_dead");
		if (currentFloor.isUpgradeNamed && currentFloor.IsClear())
		{
			StartCoroutine(Slow());
		}
		QuestManager.instance.arrCurrentCount[1]++;
	}

	private IEnumerator Slow()
	{
		// WaitForSeconds uses scaled time, so at half speed the slow motion lasts about 2 real
		// seconds.
		Time.timeScale = 0.5f;
		yield return new WaitForSeconds(1f);
		Time.timeScale = 1f;
	}

	protected IEnumerator DeathCoroutine()
	{
		GetComponent<Collider2D>().enabled = false;
		rb.gravityScale = 0f;
		transform.GetChild(0).gameObject.SetActive(value: false);
		obj_RegDoll.SetActive(value: true);
		for (int i = 0; i < arrRg2D.Length; i++)
		{
			// Each body gets a direction with x in −0.5..1 and y of 1.5, scaled by 150–450 and
			// then by deathEffectPowerFactor.
			arrRg2D[i].AddForce(new Vector2(Random.Range(-0.5f, 1f), 1.5f) * Random.Range(150f, 450f) * deathEffectPowerFactor);
			arrRg2D[i].AddTorque(Random.Range(10f, 50f) * deathEffectPowerFactor);
		}
		if (!GameManager.instance.isPvPMode) BroadcastMessage("SetSkull", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1f);
		float t = 0f;
		Color color = Color.white;
		SpriteRenderer[] arrSR = obj_RegDoll.GetComponentsInChildren<SpriteRenderer>();
		// Over one second the ragdoll tint fades from white to 50% grey and stays there.
		while (t < 1f)
		{
			color.r = Mathf.Lerp(1f, 0.5f, t);
			color.g = Mathf.Lerp(1f, 0.5f, t);
			color.b = Mathf.Lerp(1f, 0.5f, t);
			for (int j = 0; j < arrSR.Length; j++)
			{
				arrSR[j].color = color;
			}
			t += Time.deltaTime;
			yield return null;
		}
	}

	private IEnumerator HitCoroutine()
	{
		float t = 0f;
		while (t < 0.1f)
		{
			// The tint ramps from white to orange over 0.1 s and then snaps back to white.
			Color color = Color.Lerp(Color.white, colorHit, t / 0.1f);
			for (int i = 0; i < arrSR.Length; i++)
			{
				arrSR[i].color = color;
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

	public void SetMultiflyMoveSpeed(float multi)
	{
		if (multi < 0f)
		{
			targetMoveSpeed = originalTargetSpeed;
			addMoveSpeed = originalAddSpeed;
		}
		else
		{
			// Multipliers compound on the current values. Example: 1.5 and then 0.6666 leaves
			// about 0.9999 of the original. The current speed is then clamped to the range
			// 0..targetMoveSpeed.
			targetMoveSpeed *= multi;
			addMoveSpeed *= multi;
		}
		if (moveSpeed > targetMoveSpeed)
		{
			moveSpeed = targetMoveSpeed;
		}
		else if (moveSpeed < 0f)
		{
			moveSpeed = 0f;
		}
	}

	public void SetMultiflyHP(float multi)
	{
		if (base._currentHP > 0f)
		{
			// A positive multi adds a share of maximum HP, so hp 100 with 0.5 adds 50. Zero or a
			// negative value only caps current HP at the maximum, whatever the amount.
			if (multi > 0f)
			{
				base._currentHP += hp * multi;
			}
			else if (base._currentHP >= hp)
			{
				base._currentHP = hp;
			}
		}
	}

	protected virtual IEnumerator MoveCoroutine(float distance)
	{
		animator.SetBool("Move", value: true);
		moveSpeed = originalTargetSpeed;
		Vector2 velocity = new Vector2(-moveSpeed, 0f);
		isMoving = true;
		// The move ends once local x passes targetX. Velocity is zero while paused, but the
		// coroutine keeps waiting.
		float targetX = base.transform.localPosition.x - distance;
		while (base.transform.localPosition.x > targetX)
		{
			velocity.x = -moveSpeed * (isPause ? 0f : 1f);
			rb.velocity = velocity;
			yield return null;
		}
		rb.velocity = Vector2.zero;
		animator.SetBool("Move", value: false);
		isMoving = false;
		iEnumeratorMove = null;
	}

	public virtual void Upgrade()
	{
		// isHighMonster later strengthens Named buffs and shortens the archer's cooldown.
		base.transform.localScale *= 1.25f;
		if (obj_UpgradeParticle != null)
		{
			obj_UpgradeParticle.SetActive(value: true);
		}
		isHighMonster = true;
	}
}
