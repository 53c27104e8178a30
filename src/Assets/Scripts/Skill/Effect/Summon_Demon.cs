/*
 * Summoned demon that sweeps across the stage and finishes every Monster- or Named-tagged collider
 * it touches. It appears at the player's height at x = -2.5 and eases to x = 1.4 over half a
 * second. Then it shakes the camera, heads toward x = 40 until 5 s have passed, and destroys
 * itself.
 */
using System.Collections;
using UnityEngine;

public class Summon_Demon : MonoBehaviour
{
  private void Start()
  {
    Vector3 position = GameManager.instance.playerController.transform.position;
    position.x = -2.5f;
    this.transform.position = position;
    this.StartCoroutine(this.MoveCoroutine());
  }

  private void OnTriggerEnter2D(Collider2D other)
  {
    if (!other.CompareTag("Monster") && !other.CompareTag("Named"))
      return;
    CharacterController enemy = other.GetComponent<CharacterController>();
    // Deals damage equal to the enemy's current HP, tagged as HIT.MISS.
    enemy.HitDamage(HIT.MISS, enemy.currentHP);
  }

  private IEnumerator MoveCoroutine()
  {
    float t = 0.0f;
    Vector3 targetPos = this.transform.position;
    targetPos.x = 1.4f;
    SoundManager.instance.Play("summon_demon");
    while (t < 0.5f)
    {
      // The blend factor rises from 0 to 1 over the half second, so the demon reaches x = 1.4 by
      // the end.
      this.transform.position = Vector3.Lerp(this.transform.position, targetPos, t / 0.5f);
      t += Time.deltaTime;
      yield return null;
    }
    targetPos.x = 40f;
    GameManager.instance.cameraController.Shake(0.2f, 2.5f);
    // t carries over from the first phase, so this phase lasts about 4.5 s. The blend factor goes
    // from about 0.02 up to 0.2, so the demon accelerates away.
    while (t < 5f)
    {
      this.transform.position = Vector3.Lerp(this.transform.position, targetPos, t / 5f * 0.2f);
      t += Time.deltaTime;
      yield return null;
    }
    Object.Destroy(this.gameObject);
  }
}
