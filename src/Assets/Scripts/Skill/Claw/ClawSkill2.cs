/*
 * After delay, plays the ClawSkill2 animation on the caster and hits Monster and Named colliders
 * in range every destroyTime/20 seconds until destroyTime has elapsed, shaking the camera on each
 * tick. It then returns the caster to Idle and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ClawSkill2 : SkillEffectPrefab {
    public float delay;

	void OnEnable(){
		StartCoroutine(SkillCoroutine());
	}

	IEnumerator SkillCoroutine(){
		yield return new WaitForSeconds(delay);
		float t = 0f;
        float finalDamage = 0f;

        if (isCastedAI)
        {
            // Each tick deals destroyTime/20 of the base damage; for example, destroyTime 2 gives
            // ticks every 0.1 s, each worth 10% of the base.
            finalDamage = GameManager.instance.aiController.finalDamage * damageFactor * (destroyTime / 20f);
            GameManager.instance.aiController.animator.SetTrigger("ClawSkill2");
        }
        else
        {
            finalDamage = GameManager.instance.playerController.skillDamage * damageFactor * (destroyTime / 20f);
            GameManager.instance.playerController.animator.SetTrigger("ClawSkill2");
        }

        while (t < destroyTime){
            RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, range, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
			if (hits.Length > 0) 
			{
				for (int n = 0; n < hits.Length; n++) {
					CharacterController cc = hits[n].collider.GetComponent<CharacterController>();
                    cc.HitDamage(HIT.NORMAL, finalDamage);
				}
			}
			t += destroyTime/20f;
			GameManager.instance.cameraController.Shake(0.15f, 0.5f);
			yield return new WaitForSeconds(destroyTime/20f);
		}

        if (isCastedAI)
        {
            GameManager.instance.aiController.animator.SetTrigger("Idle");
        }
        else
        {
            GameManager.instance.playerController.animator.SetTrigger("Idle");
        }
		Destroy(gameObject);
	}
}
