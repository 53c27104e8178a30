/*
 * Falling boss stone that shatters when it hits a Floor-tagged collider. It swaps to a ragdoll,
 * flings the pieces, and deals 1 damage and a push to a player or AI controller found within 0.75
 * units. It then spawns a dust effect, fades the pieces out after 2 s and destroys itself about 3
 * s after landing.
 */
using System.Collections;
using UnityEngine;

public class T4_Boss_Skill_Drop_Stone : MonoBehaviour
{
  public GameObject obj_FullSprite;
  public GameObject obj_Regdoll;
  public Rigidbody2D[] arrRB_Regdoll;

  private void OnCollisionEnter2D(Collision2D other)
  {
    // Only the floor triggers the shatter; other collisions are ignored.
    if (!other.collider.CompareTag("Floor"))
      return;
    SoundManager.instance.Play("named_common_dead");
    SoundManager.instance.Play("boss_T4_crystal_shatter");
    this.obj_FullSprite.SetActive(false);
    this.obj_Regdoll.SetActive(true);
    for (int index = 0; index < this.arrRB_Regdoll.Length; ++index)
    {
      // Each piece gets a force direction with x between -0.5 and 1 and y fixed at 1.5, scaled by
      // 100 to 250, so pieces mostly fly up and to the right.
      this.arrRB_Regdoll[index].AddForce(new Vector2(Random.Range(-0.5f, 1f), 1.5f) * Random.Range(100f, 250f));
      this.arrRB_Regdoll[index].AddTorque(Random.Range(10f, 50f));
    }
    // CircleCast returns only one hit, so at most one character on the Player layer is damaged.
    RaycastHit2D hit = Physics2D.CircleCast(this.transform.position, 0.75f, Vector2.zero, 0.0f, 1 << LayerMask.NameToLayer("Player"), 0.0f);
    if (hit.collider != null)
    {
      // The hit collider may carry either a PlayerController or an AIController, so both are
      // checked in that order.
      PlayerController player = hit.collider.GetComponent<PlayerController>();
      if (player != null)
      {
        player.HitDamage(HIT.NORMAL, 1f);
        player.Push(true, false, 1f);
      }
      else
      {
        AIController ai = hit.collider.GetComponent<AIController>();
        if (ai != null)
        {
          ai.HitDamage(HIT.NORMAL, 1f);
          ai.Push(true, false, 1f);
        }
      }
    }
    PoolManager.instance.ActivateObject("DustExplosion", this.transform.position, null);
    this.StartCoroutine(this.DestroyCoroutine());
  }

  public void DestroyObject() => Object.Destroy(this.gameObject, 3f);

  private IEnumerator DestroyCoroutine()
  {
    yield return new WaitForSeconds(2f);
    SpriteRenderer[] arrSR = this.obj_Regdoll.GetComponentsInChildren<SpriteRenderer>();
    float time = 0.0f;
    // The fade target is white with zero alpha. Lerping from white over one second takes every
    // piece from opaque to invisible.
    Color alpha = new Color(1f, 1f, 1f, 0.0f);
    while (time < 1f)
    {
      for (int index = 0; index < arrSR.Length; ++index)
        arrSR[index].color = Color.Lerp(Color.white, alpha, time);
      time += Time.deltaTime;
      yield return null;
    }
    Object.Destroy(this.gameObject);
  }
}
