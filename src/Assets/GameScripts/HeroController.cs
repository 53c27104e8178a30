using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// The hero (PlayerController) and the PvP bot (AIController) fight by the same rules on their own floor.
public abstract class HeroController : CharacterController {
	[Header("Hero")]
	public Weapon weapon;
	[System.NonSerialized]
	public Incarnation incarnation;			// set by the weapon skill while it lives
	public Pet[] arrPet;
	public SpriteRenderer srBody;

	[Header("Attack Effect")]
	public Animator ani_StabEffect;
	public Animator ani_AttackEffectUp;
	public Animator ani_AttackEffectDown;
	public Animator ani_SpearAttack1;
	public Animator ani_SpearAttack2;
	public Animator ani_ClawAttack;

	[Header("Move")]
	public float defaultRange = 1.2f;		// attack range without talent and buff
	public float hitDistance = 0.6f;		// a minion this close hits (or is blocked)
	public float dashSpeed = 10f;
	public float dashTime = 0.2f;
	public float pushDistance = 1f;			// knock back when hit
	public float wallPositionX = -2.9f;		// the floor's left wall

	[Header("Status")]
	public float finalDamage;
	public float critical;
	public float buffDamage;
	public float passiveDamageUp;
	public float damageUpPerAttack;
	public float damageUpByWeaponType;
	public float claw2ndAttack;
	public float attackRange;
	public float originRange;
	public int maxAttackCount = 2;			// targets of a spear attack
	public bool isWallCollision;			// pushed against the wall
	public bool isEnableSpearSkill1;

	public UnityEvent event_Attack = new UnityEvent();
	public UnityEvent event_Deffense = new UnityEvent();

	protected Vector3 startPos;
	protected float damageFactor = 1f;
	protected int[] arrBubble = new int[3];		// skill bubbles by SKILL
	protected float[] arrGage = new float[3];
	protected IEnumerator iEnumeratorDash;
	protected IEnumerator iEnumeratorPush;

	protected abstract void ShowHP();
	protected abstract bool IsGuard();

	protected virtual void Awake() {
		startPos = transform.position;
	}

	public override void Initialize() {
		weapon = InventoryManager.instance.equipedWeapon;
		transform.position = startPos;
		rb.velocity = Vector2.zero;
		isWallCollision = false;
		animator.SetInteger("WeaponType", (int)weapon.weapon_type);

		hp *= 1f + TalentManager.instance.GetValue(TALENT.HP_UP);
		critical = weapon.critical + TalentManager.instance.GetValue(TALENT.CRITICAL_UP);
		originRange = defaultRange * (1f + TalentManager.instance.GetValue(TALENT.ATTACK_RANGE_UP));
		attackRange = originRange;

		StartCoroutine(StartBattleCoroutine());
	}

	private IEnumerator StartBattleCoroutine() {
		yield return new WaitForSeconds(1f);	// pets and passives have raised hp by now

		_currentHP = hp;
		ShowHP();
		StartBattle();
	}

	protected virtual void StartBattle() {
		SetDamage();
		currentFloor.SetMonsterAttack();
	}

	protected virtual void SetDamage() {
		finalDamage = weapon.damage * (1f + 0.1f * weapon.enchant) * (damageFactor + passiveDamageUp + damageUpPerAttack + damageUpByWeaponType);
	}

	protected bool IsActable() {
		return _currentHP > 0f && !isPause && iEnumeratorPush == null && !GameManager.instance.isFloorClimbing;
	}

	// The minion line reaches the hero: blocked by the guard, or a hit and both sides are pushed back
	protected virtual void Update() {
		if (!IsActable() || iEnumeratorDash != null) return;

		CharacterController target = currentFloor.GetTarget();
		if (target is Monster && target.isMoving && !target.isPause && target.transform.position.x - transform.position.x <= hitDistance) {
			if (IsGuard()) {
				Deffense();
			}
			else {
				if (this is PlayerController) target.Attack();
				else HitDamage(HIT.NORMAL, target.attackPower);
				if (_currentHP <= 0f) return;

				Push();
				currentFloor.PushMonster(true, GameManager.instance.isPvPMode);
			}
		}
	}

	// Animation event (PlayerAnimationController.Attack)
	public override void Attack() {
		if (_currentHP <= 0f) return;

		event_Attack.Invoke();
		if (incarnation != null) incarnation.Attack();
		SetDamage();

		if (currentFloor.ts_Barrier.gameObject.activeSelf && currentFloor.ts_Barrier.position.x - transform.position.x <= attackRange)
			currentFloor.BarrierBreak();

		List<CharacterController> listTarget = GetTargets(attackRange);
		int count = weapon.weapon_type == WEAPON_TYPE.SPEAR ? maxAttackCount : 1;
		for (int i = 0; i < listTarget.Count && i < count; i++) {
			HIT hit = Random.value < critical ? HIT.CRITICAL : HIT.NORMAL;
			float damage = finalDamage + buffDamage;
			if (hit == HIT.CRITICAL) damage *= 2f + TalentManager.instance.GetValue(TALENT.CRITICAL_DAMAGE_UP);
			if (listTarget[i].CompareTag("Boss")) damage *= 1f + TalentManager.instance.GetValue(TALENT.BOSS_DAMAGE_UP);

			Hit(listTarget[i], hit, damage);
			if (claw2ndAttack > 0f) Hit(listTarget[i], hit, damage * claw2ndAttack);
		}

		if (listTarget.Count > 0) AddGage(SKILL.ATTACK);
	}

	// Living enemies of the own floor within range, nearest first
	protected List<CharacterController> GetTargets(float range) {
		List<CharacterController> listTarget = new List<CharacterController>(currentFloor.listNamed);
		listTarget.AddRange(currentFloor.arrMonster);
		listTarget.RemoveAll(ch => !ch.gameObject.activeSelf || ch.currentHP <= 0f || ch.transform.position.x - transform.position.x > range
			|| (ch is Chest && currentFloor.currentMonsterCount + currentFloor.currentNamedCount > 1));	// the chest takes hits only when it is the last enemy
		listTarget.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
		return listTarget;
	}

	protected void Hit(CharacterController target, HIT hit, float damage) {
		if (target.currentHP > 0f && target.HitDamage(hit, damage)) Kill();
	}

	protected virtual void Kill() {
	}

	protected void Dash() {
		if (iEnumeratorDash != null) StopCoroutine(iEnumeratorDash);
		iEnumeratorDash = DashCoroutine();
		StartCoroutine(iEnumeratorDash);
	}

	private IEnumerator DashCoroutine() {
		isWallCollision = false;
		animator.SetTrigger("Dash");
		AddGage(SKILL.DASH);

		float t = 0f;
		rb.velocity = Vector2.right * dashSpeed;
		while (t < dashTime && !IsTouched()) {
			t += Time.deltaTime;
			yield return null;
		}
		rb.velocity = Vector2.zero;

		currentFloor.PushMonster(true, false, 1f + TalentManager.instance.GetValue(TALENT.PUSH_DISTANCE_UP));
		iEnumeratorDash = null;
	}

	private bool IsTouched() {
		CharacterController target = currentFloor.GetTarget();
		return target != null && target.transform.position.x - transform.position.x <= hitDistance;
	}

	protected void Deffense() {
		currentFloor.PushMonster(true, false, 1f + TalentManager.instance.GetValue(TALENT.PUSH_DISTANCE_UP));
		event_Deffense.Invoke();
		AddGage(SKILL.DEFFENSE);
	}

	// Knock back toward the wall
	public override void Push(bool isAttackAgain = true, bool isHitPvP = false, float distanceFactor = 1f) {
		if (iEnumeratorDash != null) {
			StopCoroutine(iEnumeratorDash);
			iEnumeratorDash = null;
		}
		if (iEnumeratorPush != null) StopCoroutine(iEnumeratorPush);
		iEnumeratorPush = PushCoroutine(distanceFactor);
		StartCoroutine(iEnumeratorPush);
	}

	private IEnumerator PushCoroutine(float distanceFactor) {
		rb.velocity = Vector2.zero;
		Vector3 targetPos = transform.position + Vector3.left * pushDistance * distanceFactor;
		targetPos.x = Mathf.Max(targetPos.x, wallPositionX);

		float t = 0f;
		while (t < 0.3f) {
			transform.position = Vector3.Lerp(transform.position, targetPos, t / 0.3f);
			t += Time.deltaTime;
			yield return null;
		}
		transform.position = targetPos;
		iEnumeratorPush = null;

		if (targetPos.x <= wallPositionX) HitWall();
	}

	// The floor's wall stops the body when something solid (the barrier) carries it there
	private void OnCollisionEnter2D(Collision2D other) {
		if (!isWallCollision && currentFloor != null && other.collider == currentFloor.col_Wall) HitWall();
	}

	private void HitWall() {
		isWallCollision = true;
		if (this is PlayerController) UIManager.instance.SetSkillButtonsEnable(false, 0.5f, false, true);
	}

	// Skill gauges: armour (DASH), shield (DEFFENSE) and weapon (ATTACK), up to one bubble per grade
	protected void AddGage(SKILL skill) {
		int[] arrChargeCount = DataManager.instance.ARMOR_SKILL_CHARGE_COUNT;
		ITEM_GRADE grade = InventoryManager.instance.equipedArmor.grade;
		if (skill == SKILL.DEFFENSE) {
			arrChargeCount = DataManager.instance.SHIELD_SKILL_CHARGE_COUNT;
			grade = InventoryManager.instance.equipedShield.grade;
		}
		else if (skill == SKILL.ATTACK) {
			arrChargeCount = weapon.weapon_type == WEAPON_TYPE.SWORD ? DataManager.instance.WEAPON_SKILL_CHARGE_COUNT_SWORD : weapon.weapon_type == WEAPON_TYPE.SPEAR ? DataManager.instance.WEAPON_SKILL_CHARGE_COUNT_SPEAR : DataManager.instance.WEAPON_SKILL_CHARGE_COUNT_CLAW;
			grade = weapon.grade;
		}

		int num = (int)skill;
		if (arrBubble[num] >= Mathf.Min((int)grade, 3)) return;

		float maxGage = arrChargeCount[arrBubble[num]];
		arrGage[num] += 1f + TalentManager.instance.GetValue(TALENT.SKILL_GAGE_UP);
		if (arrGage[num] >= maxGage) {
			arrGage[num] = 0f;
			arrBubble[num]++;
		}
		if (this is PlayerController) UIManager.instance.AddSkillGage(skill, arrBubble[num], arrGage[num], maxGage);
	}

	// Damage in hearts
	public override bool HitDamage(HIT hit, float damage) {
		if (_currentHP <= 0f) return false;

		_currentHP -= damage;
		animator.SetTrigger("Hit");
		ShowHP();

		if (_currentHP <= 0f) {
			_currentHP = 0f;
			animator.SetTrigger("Death");
			Death();
			return true;
		}
		return false;
	}

	// Bomb of Named_Artillery / Named_Sturner: one heart
	public bool HitDamage(HIT hit) {
		return HitDamage(hit, 1f);
	}

	// PvP: the first to die loses
	protected void EndPvP(bool isPlayerWin) {
		GameManager.instance.pvpPlayerFloor.StopMonsterAttack();
		GameManager.instance.pvpAIFloor.StopMonsterAttack();
		UIManager.instance.ShowResult(isPlayerWin);
		UIManager.instance.StartCoroutine(UIManager.instance.ShowPvPResult(isPlayerWin));
	}
}
