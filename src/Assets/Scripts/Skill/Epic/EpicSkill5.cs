/*
 * Spawns an incarnation as a child one unit left of this object when Initialize runs, passes it
 * bubbleCount (clamped to 0..3), damageFactor and destroyTime, then initializes it with the caster
 * flag. It also plays a thunder sound and eases the spawned object one unit right over half a
 * second.
 */
using UnityEngine;
using System.Collections;

public class EpicSkill5 : SkillEffectPrefab {
    public float delay;
    public GameObject pref;

    public override void Initialize(bool isCastedAI = false)
    {
        StartCoroutine(SkillCoroutine(isCastedAI));
    }

    IEnumerator SkillCoroutine(bool isCastedAI = false){
        Vector3 pos = transform.position;
        pos.x--;
        GameObject obj = Instantiate(pref, pos, Quaternion.identity, transform);
        Animator ani = obj.GetComponentInChildren<Animator>();
        T5_Incarnation incarnation = obj.GetComponentInChildren<T5_Incarnation>();
        // These fields are copied before incarnation.Initialize so that it starts with this
        // skill's values.
        incarnation.bubbleCount = Mathf.Clamp(bubbleCount, 0, 3);
        incarnation.damageFactor = damageFactor;
        incarnation.destroyTime = destroyTime;
        incarnation.Initialize(isCastedAI);

		SoundManager.instance.Play("boss_T3_thunder");

        
        float f = 1f;
        if (bubbleCount == 2)
        {
            f = 1f;
        }
        else if (bubbleCount == 3)
        {
            f = 1.3f;
        }
        float finalDamage = GameManager.instance.playerController.skillDamage * damageFactor * f;

		float t = 0f;
		Vector3 targetPos = pos + Vector3.right;
		while (t < 0.5f) {
			obj.transform.position = Vector3.Lerp(obj.transform.position, targetPos, Time.deltaTime*5f);
			t+=Time.deltaTime;
			yield return null;
		}
    }

	IEnumerator SetEnemyDamage(RaycastHit2D[] hits, float damage){
		yield return new WaitForSeconds(0.1f);
		for (int a = 0; a < hits.Length; a++) {
			CharacterController cc = hits[a].collider.GetComponent<CharacterController>();
            cc.HitDamage(HIT.NORMAL, damage);
		}
		GameManager.instance.cameraController.Shake(0.3f, 0.5f);
	}
}
