/*
 * Calls HitDamage(HIT.NORMAL, 1) on any Player-tagged collider entering this trigger.
 */
using UnityEngine;

public class EnemySkillObject : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            other.GetComponent<PlayerController>().HitDamage(HIT.NORMAL, 1f);
        }
    }
}
