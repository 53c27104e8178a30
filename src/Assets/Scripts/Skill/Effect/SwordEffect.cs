/*
 * Travelling sword slash. OnEnable records the start position and moves the slash moveDistance to
 * the right, triggers its End animation at 0.6 s and destroys it at 1 s. Anything tagged Monster,
 * Named or Boss that it touches takes the player's skillDamage × damageFactor. Initialize spawns
 * one extra slash at level 2 and two at level 3.
 */
using System.Collections;
using UnityEngine;

public class SwordEffect : SkillEffectPrefab
{
  public float moveDistance = 4f;
  public float moveSpeed = 3f;
  public Animator ani;
  private Vector3 originPos;
  public GameObject obj_2nd;
  public GameObject obj_3rd;

  private void OnTriggerEnter2D(Collider2D other)
  {
    if (!other.CompareTag("Monster") && !other.CompareTag("Named") && !other.CompareTag("Boss"))
      return;
    // Damage always uses the player's skillDamage; isCastedAI is not consulted here.
    float finalDamage = GameManager.instance.playerController.skillDamage * this.damageFactor;
    other.GetComponent<CharacterController>().HitDamage(HIT.MISS, finalDamage);
    GameManager.instance.cameraController.Shake(0.15f, 0.5f);
  }

  private void OnEnable()
  {
    this.originPos = this.transform.position;
    this.StartMove();
  }

  public override void Initialize(bool isCastedAI = false)
  {
    // Level 1 has no follow-up slashes.
    if (this.bubbleCount <= 1)
      return;
    this.StartCoroutine(this.BubbleCoroutine());
  }

  public void StartMove() => this.StartCoroutine(this.MoveCoroutine());

  private IEnumerator BubbleCoroutine()
  {
    SoundManager.instance.Play("skill_earthcutting_s");
    WaitForSeconds wait = new WaitForSeconds(0.3f);
    yield return wait;
    // Follow-ups spawn at the original start position, not where this slash has moved to, 0.3 s
    // apart. Each takes its damage factor from table entries 1 and 2.
    GameObject effect = Object.Instantiate<GameObject>(this.obj_2nd, this.originPos, Quaternion.identity);
    effect.GetComponent<SkillEffectPrefab>().damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE1_SWORD_DAMAGE[1];
    SoundManager.instance.Play("skill_earthcutting_s");
    if (this.bubbleCount > 2)
    {
      yield return wait;
      effect = Object.Instantiate<GameObject>(this.obj_3rd, this.originPos, Quaternion.identity);
      effect.GetComponent<SkillEffectPrefab>().damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE1_SWORD_DAMAGE[2];
      SoundManager.instance.Play("skill_earthcutting_l");
    }
  }

  private IEnumerator MoveCoroutine()
  {
    Vector3 targetPos = this.transform.position;
    targetPos.x += this.moveDistance;
    float t = 0.0f;
    bool isEnd = false;
    while (t < 1f)
    {
      // Moves a share of the remaining gap each frame, so the slash slows as it nears targetPos.
      this.transform.position = Vector3.Lerp(this.transform.position, targetPos, Time.deltaTime * this.moveSpeed);
      t += Time.deltaTime;
      // isEnd makes the End trigger fire only once, on the first frame at or after 0.6 s.
      if (!isEnd && t >= 0.6f)
      {
        isEnd = true;
        this.ani.SetTrigger("End");
      }
      yield return null;
    }
    Object.Destroy(this.gameObject);
  }
}
