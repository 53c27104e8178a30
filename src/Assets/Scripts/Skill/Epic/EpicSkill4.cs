/*
 * Summons a puncher as a child at x = -4.2 when Initialize runs. It eases one unit right over half
 * a second, pauses, then attacks bubbleCount times (clamped to 1..3). Each attack raycasts 8 units
 * right from half a unit up and damages the hits 0.1 s later with a shake. After a further second
 * it eases back left, and the whole object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class EpicSkill4 : SkillEffectPrefab {
	public float delay;
	public GameObject pref;

	public override void Initialize(bool isCastedAI = false){
		StartCoroutine(SkillCoroutine());
	}

	IEnumerator SkillCoroutine(){
		Vector3 pos = transform.position;
		pos.x = -4.2f;
		GameObject obj = Instantiate(pref, pos, Quaternion.identity, transform);
		Animator ani = obj.GetComponent<Animator>();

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
			// Each frame moves a deltaTime*5 fraction of the remaining gap, so the motion slows
			// near the target and may not fully reach it within 0.5 s.
			obj.transform.position = Vector3.Lerp(obj.transform.position, targetPos, Time.deltaTime*5f);
			t+=Time.deltaTime;
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

        int punchCount = Mathf.Clamp(bubbleCount, 1, 3);
        for (int i = 0; i < punchCount; i++) {
			// The second punch uses Attack2 and the first and third use Attack1, with punches
			// spaced 0.583 s apart.
			ani.SetTrigger(i == 1 ? "Attack2" : "Attack1");
			RaycastHit2D[] hits = Physics2D.RaycastAll(pos + Vector3.up * 0.5f, Vector2.right, 8f, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
			Debug.DrawLine(pos + Vector3.up * 0.5f, pos + Vector3.up * 0.5f + Vector3.right * 8f, Color.red, 10f);
			if (hits.Length > 0) 
			{
				StartCoroutine(SetEnemyDamage(hits, finalDamage) );
			}
			yield return new WaitForSeconds(0.583f);
        }
        yield return new WaitForSeconds (1f);

        targetPos = pos + Vector3.left;
        t = 0f;
		while (t < 0.5f) {
			obj.transform.position = Vector3.Lerp(obj.transform.position, targetPos, Time.deltaTime*5f);
			t+=Time.deltaTime;
			yield return null;
		}

        Destroy(gameObject);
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
