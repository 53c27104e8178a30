/*
 * Runs a treasure chest enemy that pays out reward chests when destroyed. Initialize dresses it
 * with sprites for the current tower index, refills HP and decides whether it is a high chest.
 * HitDamage takes damage only once the floor holds no monsters and one named enemy, and it flashes
 * the box on each hit. When HP runs out, Death records the reward, adds a second chest on a talent
 * roll and may end the battle. DeathCoroutine then scatters the box pieces and flies a box icon
 * toward the UI chest counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Chest : CharacterController {
    public GameObject obj_RegDoll;
    public Rigidbody2D[] arrRg2D;				// 상자 조각들
    public Transform ts_Box;					// 상자 UI
    public SpriteRenderer[] arrSR;				// 피격 이펙트 그릴 때

    public Sprite[] arrSprite_BoxIcon;			// 최종 보상으로 나타나는 상자 아이콘
    public Sprite[] arrSprite_BoxHighIcon;		// 최종 보상으로 나타나는 상자 아이콘

    public ParticleSystem ps_Hit;
    public ParticleSystem[] ps_Hit_T4;

    [Header("Sprite Renderer")]
    public SpriteRenderer sr_Stand;		// 상자 스탠드
    public SpriteRenderer sr_Box;		// 상자 배경
    public SpriteRenderer sr_Gold1;		// 금색 물건
    public SpriteRenderer sr_Gold2;		// 금색 물건 2
    public SpriteRenderer sr_Crown;		// 왕관
    public SpriteRenderer sr_Cup;		// 컵
    public SpriteRenderer sr_Sword;		// 검

    [Header("Sprite")]
    public Sprite[] arrSprite_Stand;		// 상자 스탠드
    public Sprite[] arrSprite_Box;			// 상자 배경
    public Sprite[] arrSprite_Gold1;		// 금색 물건
    public Sprite[] arrSprite_Gold2;		// 금색 물건 2
    public Sprite[] arrSprite_Crown;		// 왕관
    public Sprite[] arrSprite_Cup;			// 컵
    public Sprite[] arrSprite_Sword;		// 검

    [SerializeField] private bool isHigh;		// 귀한 상자면 true;
    private bool isPetActive;	// 펫이 있는지 없는지

	public float deathEffectPowerFactor = 1f;
    private IEnumerator iEnumeratorHit;

	public override void Initialize() {		// 초기상태

		sr_Stand.sprite = arrSprite_Stand[GameManager.instance.towerCount];
		sr_Box.sprite = arrSprite_Box[GameManager.instance.towerCount];
		sr_Gold1.sprite = arrSprite_Gold1[GameManager.instance.towerCount];
		sr_Gold2.sprite = arrSprite_Gold2[GameManager.instance.towerCount];
		sr_Crown.sprite = arrSprite_Crown[GameManager.instance.towerCount];
		sr_Cup.sprite = arrSprite_Cup[GameManager.instance.towerCount];
		sr_Sword.sprite = arrSprite_Sword[GameManager.instance.towerCount];

		_currentHP = hp;

		// With the Pet1 pref on, every chest is high; otherwise roughly one in five is.
		isPetActive = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Pet1", false);

		if(isPetActive) {
			isHigh = true;
		}
		else {
			isHigh = Random.value < 0.2f;	// 전체의 20%는 귀한 상자..
		}

		GetComponent<Collider2D>().enabled = true;
		transform.GetChild(0).gameObject.SetActive(true);

		// Re-read after child 0 is reactivated, so HitCoroutine tints the renderers of the box now
		// shown.
		arrSR = transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();

		// The pieces are reset before being hidden; DontRequireReceiver lets pieces without an
		// Initialize method pass silently.
		obj_RegDoll.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
		obj_RegDoll.SetActive(false);

		ts_Box.gameObject.SetActive(false);
	}

    public override void Attack() {
    }

	public override void Death() {
		SoundManager.instance.Play("named_common_dead");

		GameManager.instance.playerController.rb.velocity = Vector2.zero;

		/// 아이템 생성
		int itemLevel = GameManager.instance.towerCount * 6 + GameManager.instance.floorCount / 20;

		// itemLevel is towerCount * 6 plus floorCount / 20 by integer division, e.g. tower 1,
		// floor 45 gives 6 + 2 = 8; a high chest adds 10000, giving 10008.
		if(isHigh) {
			itemLevel += 10000;
		}
		
		if(isPetActive) {
			GameManager.instance.playerController.arrPet[1].animator.SetTrigger("Active");
			SoundManager.instance.Play("pet_mimic_footstep");
		}

		// The BONUS_CHEST talent value is compared with Random.value, so it acts as a probability
		// from 0 to 1 of adding a second chest of the same level.
		bool isBonusChest = Random.value < TalentManager.instance.GetValue(TALENT.BONUS_CHEST);

		InventoryManager.instance.AddChest(itemLevel, false);
		if(isBonusChest) {
			InventoryManager.instance.AddChest(itemLevel, false);
		}

		UIManager.instance.listResultChestNum.Add(itemLevel);

		GetComponent<Collider2D>().enabled = false;
		transform.GetChild(0).gameObject.SetActive(false);

		// If the floor reports clear after this chest is gone, the battle ends here.
		if(GameManager.instance.currentFloor.IsClear()) {
			GameManager.instance.SetEndBattle();
		}

		// Bonus chests run two animations: the first at once without touching the chest text, the
		// second a second later with the refresh, so the text updates after the last icon lands.
		if(isBonusChest) {
			StartCoroutine(DeathCoroutine(0f, false));
			StartCoroutine(DeathCoroutine(1f, true));
		}
		else {
			StartCoroutine(DeathCoroutine());
		}

		QuestManager.instance.arrCurrentCount[(int)QUEST.FIND_NAMED]++;
	}

	private IEnumerator DeathCoroutine(float delay = 0f, bool refreshText = true) {


		if(delay > 0)
			yield return new WaitForSeconds(delay);

		GetComponent<Collider2D>().enabled = false;

		rb.gravityScale = 0;
		transform.GetChild(0).gameObject.SetActive(false);
		obj_RegDoll.SetActive(true);

		for(int i = 0; i < arrRg2D.Length; i++) {
			// Each piece gets an upward push with a random sideways lean and a spin, both scaled
			// by deathEffectPowerFactor.
			arrRg2D[i].AddForce((new Vector2(Random.Range(-0.5f, 1f), 1.5f)) * Random.Range(150f, 450f) * deathEffectPowerFactor);
			arrRg2D[i].AddTorque(Random.Range(10f, 50f) * deathEffectPowerFactor);
		}

		yield return new WaitForSeconds(1f);

		float t = 0f;
		Color color = Color.white;

		SpriteRenderer[] arrSR_RegDoll = obj_RegDoll.GetComponentsInChildren<SpriteRenderer>();
		SoundManager.instance.Play("ui_looting_start");

		ts_Box.gameObject.SetActive(true);
		ts_Box.GetComponent<SpriteRenderer>().sprite = isHigh ? arrSprite_BoxHighIcon[GameManager.instance.towerCount] : arrSprite_BoxIcon[GameManager.instance.towerCount];
		ts_Box.position = transform.position;

		// The UI screen position is converted to world space so the icon flies toward the chest
		// counter.
		Vector3 targetPos = Camera.main.ScreenToWorldPoint(UIManager.instance.chestScreenPos);

		// Over one second the pieces fade to half brightness while the icon eases in; a lerp
		// factor of Time.deltaTime * 3 covers a share of the remaining distance each frame, so the
		// icon may not fully arrive before it is hidden.
		while(t < 1f) {

			color.r = Mathf.Lerp(1f, 0.5f, t);
			color.g = Mathf.Lerp(1f, 0.5f, t);
			color.b = Mathf.Lerp(1f, 0.5f, t);

			for(int i = 0; i < arrSR_RegDoll.Length; i++) {
				arrSR_RegDoll[i].color = color;
			}

			ts_Box.position = Vector3.Lerp(ts_Box.position, targetPos, Time.deltaTime * 3f);

			t += Time.deltaTime;

			yield return null;
		}
		SoundManager.instance.Play("ui_looting_laning");
		ts_Box.gameObject.SetActive(false);

		if(refreshText)
			UIManager.instance.SetChestText(true);
	}

	/// <summary>
	/// Returns true only for the hit that kills; an already dead chest, or a floor that still has
	/// monsters or a different named count, gets false with no damage.
	/// </summary>
	public override bool HitDamage(HIT hit, float damage) {
		if(_currentHP <= 0)		return false;

		if(GameManager.instance.currentFloor.currentMonsterCount == 0 && GameManager.instance.currentFloor.currentNamedCount == 1) {
			_currentHP -= damage;
			SoundManager.instance.Play("named_treasure_hit");
			
			ShowDamageText(damage, hit == HIT.CRITICAL);

			// Tower index 3 splits eight particles over two systems: Random.Range(2, 7) gives 2 to
			// 6, e.g. 5 and 3.
			if(GameManager.instance.towerCount == 3) {
				int count = Random.Range(2, 7);		// 2~6
				ps_Hit_T4[0].Emit(count);
				ps_Hit_T4[1].Emit(8 - count);
			}
			else {
				ps_Hit.Emit(8);
			}
			
			if(_currentHP <= 0) { 
				Death();
				return true;
			}

			// A running flash is stopped so a new hit restarts the tint from white.
			if(iEnumeratorHit != null)
				StopCoroutine(iEnumeratorHit);

			iEnumeratorHit = HitCoroutine();
			StartCoroutine(iEnumeratorHit);
		}

		return false;
	}

	public Color colorHit = new Color(1, 0.5f, 0, 1);
	/// <summary>
	/// Blends arrSR from white to colorHit over 0.1 seconds, then restores white and clears the
	/// handle so HitDamage sees no flash running.
	/// </summary>
	private IEnumerator HitCoroutine() {
		float t = 0;

		while(t < 0.1f) {
			Color hitColor = Color.Lerp(Color.white, colorHit, t / 0.1f);
			for(int i = 0; i < arrSR.Length; i++) {
				arrSR[i].color = hitColor;
			}

			t += Time.deltaTime;
			yield return null;
		}
		
		for(int i = 0; i < arrSR.Length; i++) {
			arrSR[i].color = Color.white;
		}

		iEnumeratorHit = null;
	}
}
