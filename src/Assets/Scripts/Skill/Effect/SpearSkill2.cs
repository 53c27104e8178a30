/*
 * Delayed line-strike spear skill. After delay, it plays a sound, waits 30% of destroyTime, and
 * hits every Monster or Named collider on a horizontal ray spanning range on each side. It then
 * shakes the camera and is destroyed after the remaining 70%.
 */
using System.Collections;
using UnityEngine;

public class SpearSkill2 : SkillEffectPrefab
{
  public float delay;

  private void OnEnable() => this.StartCoroutine(this.SkillCoroutine());

  private IEnumerator SkillCoroutine()
  {
    yield return new WaitForSeconds(this.delay);
    SoundManager.instance.Play("skill_spear_flashoflight");
    // With destroyTime 1, the hit lands 0.3 s after the delay, and the object is gone 0.7 s after
    // that.
    yield return new WaitForSeconds(this.destroyTime * 0.3f);
    // Starting range units to the left and casting 2 × range units to the right centres the hit
    // line on the effect.
    RaycastHit2D[] hits = Physics2D.RaycastAll(this.transform.position + Vector3.up * 0.3f + Vector3.left * this.range, Vector2.right, this.range * 2f, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
    float finalDamage = this.isCastedAI ? GameManager.instance.aiController.finalDamage * this.damageFactor : GameManager.instance.playerController.skillDamage * this.damageFactor;
    if (hits.Length != 0)
    {
      for (int index = 0; index < hits.Length; ++index)
      {
        hits[index].collider.GetComponent<CharacterController>().HitDamage(HIT.NORMAL, finalDamage);
      }
    }
    GameManager.instance.cameraController.Shake(0.15f, 0.5f);
    SoundManager.instance.Play("skill_spear_flashoflight_explosion");
    yield return new WaitForSeconds(this.destroyTime * 0.7f);
    Object.Destroy(this.gameObject);
  }
}
