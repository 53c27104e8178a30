/*
 * Thorn-wall spear skill. After all children appear, it slows the floor's monsters and deals
 * damage once per second along a horizontal ray, then reverses the children and destroys itself.
 * It also sets the caster controller's isEnableSpearSkill1 flag while it runs.
 */
using System.Collections;
using UnityEngine;

public class SpearSkill1 : SkillEffectPrefab
{
  public float enableTime = 10f;
  public GameObject[] arrObjChild;

  private void OnEnable()
  {
    // Children start hidden so that the coroutine can reveal them one by one.
    for (int index = 0; index < this.arrObjChild.Length; ++index)
      this.arrObjChild[index].SetActive(false);
    this.StartCoroutine(this.SkillCoroutine());
  }

  private IEnumerator SkillCoroutine()
  {
    // Waiting one frame lets values set right after instantiation, such as isCastedAI and
    // bubbleCount, be in place before they are read.
    yield return new WaitForEndOfFrame();
    if (this.isCastedAI)
      GameManager.instance.aiController.isEnableSpearSkill1 = true;
    else
      GameManager.instance.playerController.isEnableSpearSkill1 = true;
    for (int i = 0; i < this.arrObjChild.Length; ++i)
    {
      this.arrObjChild[i].SetActive(true);
      SoundManager.instance.Play("skill_spear_thornshell");
      // Children appear 0.15 s apart.
      yield return new WaitForSeconds(0.15f);
    }
    Floor targetFloor = this.isCastedAI ? GameManager.instance.pvpAIFloor : GameManager.instance.currentFloor;
    // The speed factor is 1 minus the slow table entry for this level; a slow value of 0.3 gives
    // monsters 70% speed.
    targetFloor.SetMonsterMoveSpeedFactor(1f - DataManager.instance.WEAPON_SKILL_ACTIVE1_SPEAR_SLOW[this.bubbleCount - 1]);
    float t = 0.0f;
    // Damage is fixed once here. The AI uses finalDamage, while the player uses skillDamage, each
    // scaled by damageFactor.
    float finalDamage = this.isCastedAI ? GameManager.instance.aiController.finalDamage * this.damageFactor : GameManager.instance.playerController.skillDamage * this.damageFactor;
    // Each pass advances t by 1 and waits 1 s. With enableTime 10 the limit is 9.55, so passes run
    // at t = 0 to 9, giving 10 damage ticks. The loop ends early if the floor is cleared.
    while (t < this.enableTime - 0.45f)
    {
      if (!targetFloor.IsClear())
      {
        Vector3 rayStartPos = this.transform.position + Vector3.up * 0.3f;
        // The ray always starts at x = -3 and runs 6 units right, so it covers x from -3 to 3 at
        // the effect's height plus 0.3.
        rayStartPos.x = -3f;
        RaycastHit2D[] hits = Physics2D.RaycastAll(rayStartPos, Vector2.right, 6f, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
        Debug.DrawLine(rayStartPos, rayStartPos + Vector3.right * 6f, Color.red, 1f);
        if (hits.Length != 0)
        {
          for (int index = 0; index < hits.Length; ++index)
          {
            hits[index].collider.GetComponent<CharacterController>().HitDamage(HIT.NORMAL, finalDamage);
            SoundManager.instance.Play("skill_spear_thornshell");
          }
        }
        ++t;
        yield return new WaitForSeconds(1f);
      }
      else
        break;
    }
    targetFloor.SetMonsterMoveSpeedFactor(-1f);
    for (int i = 0; i < this.arrObjChild.Length; ++i)
    {
      this.arrObjChild[i].GetComponent<Animator>().SetTrigger("Reverse");
      SoundManager.instance.Play("skill_spear_thornshell");
      yield return new WaitForSeconds(0.15f);
    }
    yield return new WaitForSeconds(1f);
    // Destroy takes effect at the end of the frame, so the flag reset below still runs.
    Object.Destroy(this.gameObject);
    if (this.isCastedAI)
      GameManager.instance.aiController.isEnableSpearSkill1 = false;
    else
      GameManager.instance.playerController.isEnableSpearSkill1 = false;
  }
}
