using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : HeroController {
	[Header("Player")]
	public Transform ts_Shield;				// shown while guarding (bosses miss, Named_Charger bounces off)
	public PostProcessingController PPController;
	public bool isGaurd;					// held by Button_Deffense
	public float skillDamage;
	public float boxBonus;					// chest floor chance (ShieldSkill_SkullCollector)

	[Header("Devil")]
	public GameObject pref_SummonDemon;
	public int devilGaugeMax = 100;			// kills to fill the gauge

	private float devilGauge;
	private bool isDemonization;
	private float shieldTime;				// shield skill

	protected override void Start() {
		base.Start();
		GameManager.instance.event_EndBattle += EndBattle;
	}

	protected override void Update() {
		shieldTime -= Time.deltaTime;
		ts_Shield.gameObject.SetActive(isGaurd || shieldTime > 0f);
		base.Update();
	}

	public override void Initialize() {
		currentFloor = GameManager.instance.currentFloor;
		damageFactor = 1f + TalentManager.instance.GetValue(TALENT.ATTACK_UP);
		base.Initialize();

		for (int i = 0; i < arrPet.Length; i++) {
			arrPet[i].ChangeTarget(transform);
		}

		InventoryManager.instance.arrShieldPassiveSkillData[InventoryManager.instance.equipedShield.num].Cast((int)InventoryManager.instance.equipedShield.grade);
		InventoryManager.instance.arrArmorPassiveSkillData[InventoryManager.instance.equipedArmor.num].Cast((int)InventoryManager.instance.equipedArmor.grade);

		UIManager.instance.dashCooltime *= 1f - TalentManager.instance.GetValue(TALENT.DASH_COOLTIME_DOWN);
	}

	protected override void StartBattle() {
		base.StartBattle();
		UIManager.instance.SetEnemyCount(true);
	}

	protected override void SetDamage() {
		base.SetDamage();
		if (isDemonization) finalDamage *= 1f + InventoryManager.instance.devilPower * (1f + UIManager.instance.uI_Inventory.GetBonusDevilPower());
		skillDamage = finalDamage * (1f + TalentManager.instance.GetValue(TALENT.SKILL_DAMAGE_UP));
	}

	protected override bool IsGuard() {
		return ts_Shield.gameObject.activeSelf;
	}

	protected override void ShowHP() {
		if (GameManager.instance.isPvPMode) UIManager.instance.ingame_PvP.SetPlayerHP(Mathf.CeilToInt(_currentHP));
		else UIManager.instance.SetHP(Mathf.CeilToInt(_currentHP), Mathf.CeilToInt(hp));
	}

	#region Buttons
	// button_Attack : UI_Button.OnPressDown
	public void Click_Attack() {
		if (!IsActable()) return;
		animator.SetTrigger("Attack");
	}

	// button_Dash : UI_Button.OnPressDown
	public void Click_Dash() {
		if (!IsActable()) return;
		if (isWallCollision) UIManager.instance.SetSkillButtonsEnable(true);

		Dash();
		UIManager.instance.SetCooltimeDashButton(UIManager.instance.dashCooltime);
	}

	// Button_Deffense.OnPointerDown
	public void Click_Deffense() {
		if (!IsActable()) return;

		CharacterController target = currentFloor.GetTarget();
		if (target != null && target.transform.position.x - transform.position.x <= defaultRange) Deffense();
	}

	// UIManager.arrSkillButton[num].button.onClick : 0 DASH (armour), 1 DEFFENSE (shield), 2 ATTACK (weapon)
	public void Click_Skill(int num) {
		int bubble = arrBubble[num];
		if (!IsActable() || bubble == 0 || (num == (int)SKILL.ATTACK && isEnableSpearSkill1)) return;

		arrBubble[num] = 0;
		arrGage[num] = 0f;
		UIManager.instance.AddSkillGage((SKILL)num, 0, 0f, 1f);

		switch ((SKILL)num) {
			case SKILL.DASH: {
				float factor = weapon.weapon_type == WEAPON_TYPE.SWORD ? DataManager.instance.ARMOR_SKILL_DAMATA_FACTOR_SWORD : weapon.weapon_type == WEAPON_TYPE.SPEAR ? DataManager.instance.ARMOR_SKILL_DAMATA_FACTOR_SPEAR : DataManager.instance.ARMOR_SKILL_DAMATA_FACTOR_CLAW;
				List<CharacterController> listTarget = GetTargets(dashSpeed * dashTime + attackRange);
				for (int i = 0; i < listTarget.Count; i++) {
					Hit(listTarget[i], HIT.NORMAL, skillDamage * DataManager.instance.ARMOR_SKILL_DAMAGE[bubble - 1] * factor);
				}
				Dash();
				break;
			}
			case SKILL.DEFFENSE:
				shieldTime = DataManager.instance.SHIELD_SKILL_TIME[bubble - 1];
				break;
			case SKILL.ATTACK:
				UIManager.instance.SetSkillButtonsEnable(false, InventoryManager.instance.CastWeaponSkill(bubble));
				break;
		}
	}
	#endregion

	#region Devil
	protected override void Kill() {
		if (isDemonization || GameManager.instance.isPvPMode || TalentManager.instance.GetLevel(TALENT.DEVIL) == 0) return;

		devilGauge = Mathf.Min(devilGauge + 1f + TalentManager.instance.GetValue(TALENT.DEVIL_GAGE_UP), devilGaugeMax);
		UIManager.instance.SetDemonizationGauge((int)devilGauge, devilGaugeMax);
	}

	// UIManager.Click_Demonization
	public void Demonization() {
		devilGauge = 0f;
		StartCoroutine(DemonizationCoroutine());
	}

	private IEnumerator DemonizationCoroutine() {
		isDemonization = true;
		GameManager.instance.cameraController.SetDevilBG(true);
		Instantiate(pref_SummonDemon);

		while (UIManager.instance.image_DemonizationGuage.fillAmount > 0f) yield return null;	// until the gauge has drained, on its clock

		isDemonization = false;
		GameManager.instance.cameraController.SetDevilBG(false);
	}
	#endregion

	// Monster.HitDamage: TALENT.KILL_IMMEDIATELY
	public void ActiveAbility() {
		PPController.PlayChromaticAberration(0.5f);
	}

	public override void Death() {
		if (GameManager.instance.isPvPMode) {
			if (GameManager.instance.aiController.currentHP > 0f) EndPvP(false);
		}
		else {
			currentFloor.StopMonsterAttack();
			UIManager.instance.ShowResult(false);
		}
	}

	// GameManager.event_EndBattle: the floor is clear, climb to the next one
	private void EndBattle() {
		if (!GameManager.instance.isPvPMode) StartCoroutine(ClimbCoroutine());
	}

	private IEnumerator ClimbCoroutine() {
		yield return new WaitForSeconds(1f);

		float beforeY = currentFloor.transform.position.y;
		if (!GameManager.instance.NextFloor()) yield break;		// tower cleared: NextFloor shows the result

		currentFloor = GameManager.instance.currentFloor;
		Vector3 up = Vector3.up * (currentFloor.transform.position.y - beforeY);
		transform.position = new Vector3(startPos.x, transform.position.y, startPos.z) + up;
		GameManager.instance.cameraController.Move(GameManager.instance.cameraController.transform.position + up);
		isWallCollision = false;
		UIManager.instance.SetFloorCount();
		UIManager.instance.SetSkillButtonsEnable(true);

		yield return new WaitForSeconds(1.2f);		// GameManager.ClimbingEnd
		StartBattle();
	}
}
