/*
 * Runs a delayed area attack once enabled. After delay it plays a sound, then damages Monster and
 * Named colliders inside range in ticks spaced a fifth of destroyTime apart, with a camera shake
 * on each tick. It then pushes monsters on the caster's floor and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ClawSkill1 : SkillEffectPrefab {
    public float delay;

	void OnEnable(){
		StartCoroutine(SkillCoroutine());
	}

	IEnumerator SkillCoroutine(){
		yield return new WaitForSeconds(delay);
		SoundManager.instance.Play("skill_claw_bloodyclaw");
		float t = 0f;
        float f = 1f;
        // Damage is computed once, before the loop, and scales with bubbles (1 gives 1x, 2 gives
        // 2x, 3 gives 4x), with each tick dealing a fifth; for example skillDamage 100,
        // damageFactor 1.5 and two bubbles give 100*1.5*0.2*2 = 60 per tick.
        if (bubbleCount == 2)
        {
            f = 2f;
        }
        else if (bubbleCount == 3)
        {
            f = 4f;
        }
        float finalDamage = 0f;

        if (isCastedAI)
        {
            finalDamage = GameManager.instance.aiController.finalDamage * damageFactor * 0.2f * f;
        }
        else
        {
            finalDamage = GameManager.instance.playerController.skillDamage * damageFactor * 0.2f * f;
        }

		while (t < destroyTime) {
            RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, range, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
			if (hits.Length > 0) 
			{
				for (int n = 0; n < hits.Length; n++) {
                    CharacterController cc = hits[n].collider.GetComponent<CharacterController>();
                    cc.HitDamage(HIT.NORMAL, finalDamage);
				}
			}
			t += destroyTime*0.2f;
			GameManager.instance.cameraController.Shake(0.15f, 0.5f);
			yield return new WaitForSeconds(destroyTime*0.2f);
		}

        if (isCastedAI)
        {
            GameManager.instance.pvpAIFloor.PushMonster(true, false, 1f);
        }
        else
        {
            if (GameManager.instance.currentFloor != null)
            {
                GameManager.instance.currentFloor.PushMonster(true, false, 1f);
            }
        }

        Destroy(gameObject);
	}
}
