using UnityEngine;
using TMPro;
using UnityEngine.UI;

public abstract class CharacterController : MonoBehaviour {
	[Header("Character Controller")]
	public Animator animator;
	public Rigidbody2D rb;

	public abstract void Initialize();		// 초기화
	public abstract void Attack();			// 공격
	public abstract bool HitDamage(HIT hit, float damage);	// Damage를 받을 때
	public abstract void Death();			// 죽을 때

	public float hp = 1f;					// 최대 체력
	public float attackPower = 1f;			// 공격력
	public int attackCount = 1;				// 연타 횟수. 1은 단타

	public float moveSpeed = 1f;			// 이동속도
	public float addMoveSpeed = 0.018f;		// 몇층마다 올라가는 속도값?

	protected float _currentHP;				// 현재 체력
	public float currentHP {
		get { return _currentHP; }
	}

	private int damageTextLayer = 500;		// 데미지 이미지 떠올라있을 때 쌓이는 Order

	public bool isMoving;					// 움직이는 타입?
	public float targetMoveSpeed;			// 움직임 타입의 목표 속도

	[HideInInspector]
	public bool isInAIFloor;
	public Floor currentFloor;

	protected virtual void Start() {

		targetMoveSpeed = moveSpeed;

		// Needs GameManager.instance to exist when Start runs.
		GameManager.instance.event_GameStart 	+= Initialize;
		GameManager.instance.event_PvPGameStart += Initialize;

		if(animator != null) {
			animator.Update(Random.Range(0f, 1f));		// 얘네가 다 동시에 움직이면 약간 인위적이니까 랜덤으로 시작 시점 지정해줌
		}
	}

	public virtual void SetAttack() {				// 어택 가능한 상태일 때 타이밍 없이 공격 가능
	}

	public virtual void Stop(Vector3 pos) {
	}

	public virtual void Push(bool isAttackAgain = true, bool isHitPvP = false, float distanceFactor = 1f) {
	}

	private Vector2 beforeVelocity;	// 물리 되돌릴 때 필요한 값
	public bool isPause;		// 일시정지 상태인지?
	public virtual void Pause() {

		isPause = true;

        if(animator != null)
		    animator.speed = 0f;
        
		// Pause and Resume must alternate. A second Pause stores zero velocity, and Resume then
		// restores zero.
		beforeVelocity = rb.velocity;
		rb.velocity = Vector2.zero;
	}

	public virtual void Resume() {

		isPause = false;

        if(animator != null)
		    animator.speed = 1f;
        
		rb.velocity = beforeVelocity;
	}
	

	public void ShowDamageText(float damage, bool isCritical) {

		if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Show_Damage", true))
			return;
		
		Transform tsDamage = PoolManager.instance.ActivateObject("DamageEffect");

		if(tsDamage != null) {
			tsDamage.position = transform.position + Vector3.up * Random.Range(1f, 1.5f) + Vector3.right * Random.Range(-0.5f, 0.5f);

			TextMeshPro text = tsDamage.GetComponentInChildren<TextMeshPro>();
			if(text != null) {

				// Each new damage text draws above the previous ones. The order cycles 500 to 599
				// per character, then wraps.
				text.sortingOrder = damageTextLayer;
				damageTextLayer++;
				if(damageTextLayer >= 600)
					damageTextLayer = 500;

				// Floored with thousands separators, e.g. 12345.8 shows "12,345". Damage below 1
				// floors to 0, which this pattern prints with no digits.
				text.text = string.Format("{0:#,###}", Mathf.Floor(damage));
				text.color = isCritical ? new Color(1f, 165f / 255f, 0f) : Color.white;
				text.fontSize = isCritical ? 5.5f : 3;
			}
		}
	}
}
