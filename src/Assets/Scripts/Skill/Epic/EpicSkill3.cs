/*
 * Calls down a row of thunder strikes when Initialize runs: 2*bubbleCount strikes spread evenly
 * from one unit right of this object to x = 2.5, all spawned within 0.65 s. Each strike spawns an
 * effect and a sound, and if anything is in range it damages the hits 0.1 s later with a small
 * shake. The object is destroyed one second after the last strike.
 */
using UnityEngine;
using System.Collections;

public class EpicSkill3 : SkillEffectPrefab {
	public float delay;
	public GameObject pref_Thunder;
	public int thunderCount = 10;

	public override void Initialize(bool isCastedAI = false){
		StartCoroutine(SkillCoroutine());
	}

	IEnumerator SkillCoroutine(){
        thunderCount = 2 * bubbleCount;
        Vector3 endPos = transform.position;

        float waitTime = 0.65f / thunderCount;
		for (int i = 0; i < thunderCount; i++) {
			endPos.x = 2.5f;
			// With four strikes the lerp factors are 0, 1/3, 2/3 and 1, so the first and last
			// strikes land exactly on the two ends.
			Vector3 pos = Vector3.Lerp(transform.position+Vector3.right, endPos, (float)i/(thunderCount-1));

			Instantiate(pref_Thunder, pos, Quaternion.identity);
			SoundManager.instance.Play("boss_T3_thunder");
			RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, range, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
            float f = 1f;
            if (bubbleCount == 2)
            {
                f = 1f;
            }
            else if (bubbleCount == 3)
            {
                f = 1.5f;
            }
            float finalDamage = GameManager.instance.playerController.skillDamage * damageFactor * f;
			if (hits.Length > 0) 
			{
				StartCoroutine(SetEnemyDamage(hits, finalDamage) );
			}
            
			yield return new WaitForSeconds(waitTime);

        }
        yield return new WaitForSeconds (1f);
		Destroy (gameObject);
    }

	IEnumerator SetEnemyDamage(RaycastHit2D[] hits, float damage){
		yield return new WaitForSeconds(0.1f);
		for (int a = 0; a < hits.Length; a++) {
			CharacterController cc = hits[a].collider.GetComponent<CharacterController>();
            cc.HitDamage(HIT.NORMAL, damage);
		}
		GameManager.instance.cameraController.Shake(0.1f, 0.5f);
	}
}
