/*
 * Summons a follower figure that trails the caster and grants a weapon-specific buff while it is
 * visible. Initialize picks the caster (player or AI), registers itself on that controller, reads
 * the weapon type and duration, sets the sprites for the current bubbleCount, applies the buff and
 * then starts DestroyCoroutine. That coroutine handles the whole lifetime: the spawn effect, the
 * visible phase, the explosion, removing the buff and finally destroying the object. Meanwhile,
 * Update pulls the figure toward its target each frame until isDestroyTrigger is set.
 */
using System.Collections;
using UnityEngine;

public class Incarnation : SkillEffectPrefab
{
  public float lifeTime = 15f;
  /// <summary>
  /// Offset from the target's position that the figure settles at, half a unit to the left.
  /// </summary>
  protected Vector3 distance = new Vector3(-0.5f, 0.0f, 0.0f);
  public WEAPON_TYPE type;
  public Animator animator;
  [Header("Parts")]
  public SpriteRenderer sr_Head;
  public SpriteRenderer sr_Chest;
  public SpriteRenderer sr_Belly;
  public SpriteRenderer sr_Weapon;
  [Header("Spawn & Destroy Effect")]
  public GameObject[] arrObj_SpawnEffect;
  public SpriteToParticlesAsset.EffectorExplode[] explodes;
  public ParticleSystem ps_Weapon;
  public Color[] arrColor_Weapon;
  [Header("Sword")]
  public Sprite[] arrSprite_SwordHead;
  public Sprite[] arrSprite_SwordChest;
  public Sprite[] arrSprite_SwordBelly;
  public Sprite sprite_SwordWeapon;
  [Header("Spear")]
  public Sprite[] arrSprite_SpearHead;
  public Sprite[] arrSprite_SpearChest;
  public Sprite[] arrSprite_SpearBelly;
  public Sprite sprite_SpearWeapon;
  [Header("Claw")]
  public Sprite[] arrSprite_ClawHead;
  public Sprite[] arrSprite_ClawChest;
  public Sprite[] arrSprite_ClawBelly;
  public Sprite sprite_ClawWeapon;
  [HideInInspector]
  public bool isDestroyTrigger;
  /// <summary>
  /// Transform that Update follows; Awake points it at the player so Update has a target before
  /// Initialize runs.
  /// </summary>
  protected Transform target;

  protected void Awake() => this.target = GameManager.instance.playerController.transform;

  public override void Initialize(bool isCastedAI = false)
  {
    this.isCastedAI = isCastedAI;
    if (isCastedAI)
    {
      this.target = GameManager.instance.aiController.transform;
      GameManager.instance.aiController.incarnation = this;
      this.type = GameManager.instance.aiController.weapon.weapon_type;
    }
    else
    {
      this.target = GameManager.instance.playerController.transform;
      GameManager.instance.playerController.incarnation = this;
      this.type = InventoryManager.instance.equipedWeapon.weapon_type;
    }
    // Cleared so that a reused object follows its target again and runs its full duration.
    this.isDestroyTrigger = false;
    // Only the three listed weapon types set destroyTime; any other type keeps the value
    // destroyTime already had.
    switch (this.type)
    {
      case WEAPON_TYPE.SWORD:
        this.destroyTime = DataManager.instance.WEAPON_SKILL_BUFF_SWORD_TIME;
        break;
      case WEAPON_TYPE.CLAW:
        this.destroyTime = DataManager.instance.WEAPON_SKILL_BUFF_CLAW_TIME;
        break;
      case WEAPON_TYPE.SPEAR:
        this.destroyTime = DataManager.instance.WEAPON_SKILL_BUFF_SPEAR_TIME;
        break;
    }
    // Sprites and buff are set before the coroutine starts, because both read bubbleCount and
    // type, which must already be final here.
    this.SetParts();
    this.SetBuff(true);
    this.StartCoroutine(this.DestroyCoroutine());
  }

  protected virtual IEnumerator DestroyCoroutine()
  {
    SoundManager.instance.Play("skill_spirit_summon");
    yield return new WaitForSeconds(1f);
    for (int i = 0; i < this.arrObj_SpawnEffect.Length; ++i)
      this.arrObj_SpawnEffect[i].SetActive(false);
    this.sr_Head.enabled = true;
    this.sr_Belly.enabled = true;
    this.sr_Chest.enabled = true;
    this.sr_Weapon.enabled = true;
    float t = 0.0f;
    // The timer adds up frame deltas, so setting isDestroyTrigger ends the visible phase on the
    // next frame.
    while (t < this.destroyTime && !this.isDestroyTrigger)
    {
      t += Time.deltaTime;
      yield return null;
    }
    this.sr_Head.enabled = false;
    this.sr_Belly.enabled = false;
    this.sr_Chest.enabled = false;
    this.sr_Weapon.enabled = false;
    this.ps_Weapon.gameObject.SetActive(false);
    for (int i = 0; i < this.explodes.Length; ++i)
      this.explodes[i].ExplodeAt(this.transform.position, 8f, 180f, -45f, 0.5f);
    // Clears the controller's reference before the buff is removed, so the controller stops
    // treating this figure as active.
    if (this.isCastedAI)
      GameManager.instance.aiController.incarnation = null;
    else
      GameManager.instance.playerController.incarnation = null;
    // Removing the buff must use the same type and bubbleCount as applying it; otherwise the
    // critical added at start is not the amount taken away.
    this.SetBuff(false);
    SoundManager.instance.Play("skill_spirit_unsummon");
    yield return new WaitForSeconds(3f);
    Object.Destroy(this.gameObject);
  }

  protected virtual void Update()
  {
    if (this.isDestroyTrigger)
      return;
    // Moves a fraction of the remaining gap each frame instead of a fixed step; at 60 fps the
    // fraction is about 0.033, so the figure eases in behind the target.
    this.transform.position = Vector3.Lerp(this.transform.position, this.target.position + this.distance, Time.deltaTime * 2f);
  }

  protected void SetBuff(bool isOn)
  {
    switch (this.type)
    {
      case WEAPON_TYPE.SWORD:
        float skillBuffSwordDamage = DataManager.instance.WEAPON_SKILL_BUFF_SWORD_DAMAGE[this.bubbleCount - 1];
        float skillBuffSwordCritical = DataManager.instance.WEAPON_SKILL_BUFF_SWORD_CRITICAL[this.bubbleCount - 1];
        if (this.isCastedAI)
        {
          // The bonus is computed from finalDamage at the time of the call: with finalDamage 100
          // and a table value of 0.2, buffDamage becomes 20. Switching off sets it to 0 rather
          // than subtracting.
          GameManager.instance.aiController.buffDamage = isOn ? GameManager.instance.aiController.finalDamage * skillBuffSwordDamage : 0.0f;
          // Critical is adjusted by adding and subtracting, so any other critical changes made
          // while the buff is active are kept.
          GameManager.instance.aiController.critical += isOn ? skillBuffSwordCritical : -skillBuffSwordCritical;
          break;
        }
        GameManager.instance.playerController.buffDamage = isOn ? GameManager.instance.playerController.finalDamage * skillBuffSwordDamage : 0.0f;
        GameManager.instance.playerController.critical += isOn ? skillBuffSwordCritical : -skillBuffSwordCritical;
        break;
      case WEAPON_TYPE.CLAW:
        float skillBuffClawDamage = DataManager.instance.WEAPON_SKILL_BUFF_CLAW_DAMAGE[this.bubbleCount - 1];
        if (this.isCastedAI)
        {
          GameManager.instance.aiController.claw2ndAttack = isOn ? skillBuffClawDamage : 0.0f;
          break;
        }
        GameManager.instance.playerController.claw2ndAttack = isOn ? skillBuffClawDamage : 0.0f;
        break;
      case WEAPON_TYPE.SPEAR:
        float skillBuffSpearDamage = DataManager.instance.WEAPON_SKILL_BUFF_SPEAR_DAMAGE[this.bubbleCount - 1];
        float skillBuffSpearDistance = DataManager.instance.WEAPON_SKILL_BUFF_SPEAR_DISTANCE[this.bubbleCount - 1];
        if (this.isCastedAI)
        {
          GameManager.instance.aiController.attackRange = isOn ? skillBuffSpearDistance : GameManager.instance.aiController.originRange;
          GameManager.instance.aiController.buffDamage = isOn ? GameManager.instance.aiController.finalDamage * skillBuffSpearDamage : 0.0f;
          // Levels 1 and 2 allow 3 attacks and level 3 or more allows 4; switching off restores 2.
          // Attack range goes back to originRange.
          GameManager.instance.aiController.maxAttackCount = isOn ? (this.bubbleCount > 2 ? 4 : 3) : 2;
          break;
        }
        GameManager.instance.playerController.attackRange = isOn ? skillBuffSpearDistance : GameManager.instance.playerController.originRange;
        GameManager.instance.playerController.buffDamage = isOn ? GameManager.instance.playerController.finalDamage * skillBuffSpearDamage : 0.0f;
        GameManager.instance.playerController.maxAttackCount = isOn ? (this.bubbleCount > 2 ? 4 : 3) : 2;
        break;
    }
  }

  public void SetParts()
  {
    // The weapon particle colour is picked by the enum's integer value, so arrColor_Weapon needs
    // an entry for each WEAPON_TYPE value that is used.
    this.ps_Weapon.startColor = this.arrColor_Weapon[(int) this.type];
    switch (this.type)
    {
      case WEAPON_TYPE.SWORD:
        this.sr_Head.sprite = this.arrSprite_SwordHead[this.bubbleCount - 1];
        this.sr_Chest.sprite = this.arrSprite_SwordChest[this.bubbleCount - 1];
        this.sr_Belly.sprite = this.arrSprite_SwordBelly[this.bubbleCount - 1];
        this.sr_Weapon.sprite = this.sprite_SwordWeapon;
        break;
      case WEAPON_TYPE.CLAW:
        this.sr_Head.sprite = this.arrSprite_ClawHead[this.bubbleCount - 1];
        this.sr_Chest.sprite = this.arrSprite_ClawChest[this.bubbleCount - 1];
        this.sr_Belly.sprite = this.arrSprite_ClawBelly[this.bubbleCount - 1];
        this.sr_Weapon.sprite = this.sprite_ClawWeapon;
        break;
      case WEAPON_TYPE.SPEAR:
        this.sr_Head.sprite = this.arrSprite_SpearHead[this.bubbleCount - 1];
        this.sr_Chest.sprite = this.arrSprite_SpearChest[this.bubbleCount - 1];
        this.sr_Belly.sprite = this.arrSprite_SpearBelly[this.bubbleCount - 1];
        this.sr_Weapon.sprite = this.sprite_SpearWeapon;
        break;
    }
  }

  public virtual void Attack()
  {
    // Does nothing when there is no current floor or that floor is already clear, so the figure
    // does not swing at an empty stage.
    if (GameManager.instance.currentFloor == null || GameManager.instance.currentFloor.IsClear())
      return;
    switch (this.type)
    {
      case WEAPON_TYPE.SWORD:
        this.animator.SetTrigger("Attack_Sword");
        break;
      case WEAPON_TYPE.SPEAR:
        this.animator.SetTrigger("Attack_Spear");
        break;
      case WEAPON_TYPE.CLAW:
        this.animator.SetTrigger("Attack_Claw");
        break;
    }
  }
}
