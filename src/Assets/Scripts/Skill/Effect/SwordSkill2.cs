/*
 * Summoned sword skill. Each copy destroys itself 2.5 s after being enabled, and its Hit method
 * damages every Monster or Named collider within range of its position. At level 2 or higher,
 * Initialize spawns a clone 0.5 units to the right after 0.3 s. At level 3 or higher, a second
 * clone appears 1 unit to the right after another 0.3 s, with double the table damage.
 */
using System.Collections;
using UnityEngine;

public class SwordSkill2 : SkillEffectPrefab
{
  private void OnEnable() => Object.Destroy(this.gameObject, 2.5f);

  public override void Initialize(bool isCastedAI = false)
  {
    this.isCastedAI = isCastedAI;
    if (this.bubbleCount <= 1)
      return;
    this.StartCoroutine(this.SpawnMoreSword());
  }

  private IEnumerator SpawnMoreSword()
  {
    SoundManager.instance.Play("skill_sword_summonsword");
    WaitForSeconds wait = new WaitForSeconds(0.3f);
    yield return wait;
    // The clone copies this object's serialized fields, but its Initialize is not called here, so
    // it spawns no further swords.
    GameObject sword = Object.Instantiate<GameObject>(this.gameObject, this.transform.position + Vector3.right * 0.5f, Quaternion.identity);
    sword.GetComponent<SkillEffectPrefab>().damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE2_SWORD_DAMAGE[1];
    // isCastedAI is a non-serialized protected field that Instantiate does not carry over, so it
    // is copied by hand.
    sword.GetComponent<SwordSkill2>().isCastedAI = this.isCastedAI;
    SoundManager.instance.Play("skill_sword_summonsword");
    if (this.bubbleCount > 2)
    {
      yield return wait;
      sword = Object.Instantiate<GameObject>(this.gameObject, this.transform.position + Vector3.right, Quaternion.identity);
      sword.GetComponent<SkillEffectPrefab>().damageFactor = DataManager.instance.WEAPON_SKILL_ACTIVE2_SWORD_DAMAGE[2] * 2f;
      sword.GetComponent<SwordSkill2>().isCastedAI = this.isCastedAI;
      SoundManager.instance.Play("skill_sword_summonsword");
    }
  }

  public void Hit()
  {
    // A circle cast with zero distance acts as an overlap test with radius range around the sword.
    RaycastHit2D[] hits = Physics2D.CircleCastAll(this.transform.position, this.range, Vector2.zero, 0.0f, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
    if (hits.Length == 0)
      return;
    // The AI uses finalDamage and the player uses skillDamage, each scaled by damageFactor.
    float finalDamage = this.isCastedAI ? GameManager.instance.aiController.finalDamage * this.damageFactor : GameManager.instance.playerController.skillDamage * this.damageFactor;
    for (int index = 0; index < hits.Length; ++index)
    {
      hits[index].collider.GetComponent<CharacterController>().HitDamage(HIT.NORMAL, finalDamage);
    }
    GameManager.instance.cameraController.Shake(0.2f, 0.5f);
  }
}
