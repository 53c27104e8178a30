/*
 * Repeats random strikes for up to eight seconds once Initialize runs. Attack spawns an effect at
 * a random x between just right of the player and 2.2, and one second later AttackCoroutine
 * damages Monster and Named colliders within 1 unit of that point. The loop stops early if the
 * caster's HP reaches zero. DestroyNow, also subscribed to the battle-end event, unsubscribes,
 * stops every coroutine including pending strikes, and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class GodSkill : SkillEffectPrefab {
    public bool isDestroyTrigger;
	public float delay;
	public GameObject[] arrPref;

	public override void Initialize(bool isCastedAI = false){
		GameManager.instance.event_EndBattle += DestroyNow;
		StartCoroutine(SkillCoroutine(isCastedAI));
	}

	IEnumerator SkillCoroutine(bool isCastedAI = false){
        float f = 1f;
        float maxTime = 8f;

        // The interval between strikes shrinks with bubbles: 1 s by default, 0.7 s at two, 0.4 s
        // at three, giving about 8, 11 or 20 strikes over the eight seconds.
        delay = 1f;
        if (bubbleCount == 2)
        {
            f = 1;
            delay = 0.7f;
        }
        else if (bubbleCount == 3)
        {
            f = 1.3f;
            delay = 0.4f;
        }

		float t = 0f;
		float totalTime = 0f;
        while (totalTime < maxTime)
        {
            if (isCastedAI)
            {
                if (GameManager.instance.aiController.currentHP <= 0f)
                {
                    break;
                }
            }
            else
            {
                if (GameManager.instance.playerController.currentHP <= 0f)
                {
                    break;
                }
            }
            if (t >= delay) {
                t = 0f;
                Attack();
            }
		    t+=Time.deltaTime;
            totalTime += Time.deltaTime;
		    yield return null;
        }
        DestroyNow();
	}

    public void DestroyNow()
    {
        // It unsubscribes first so the battle-end event no longer calls into a destroyed object;
        // DestroyNow runs both when the loop ends and when the battle ends.
        GameManager.instance.event_EndBattle -= DestroyNow;
        StopAllCoroutines();
        Destroy(gameObject);
	}

	public void Attack(){
		Vector3 pos = transform.position;
		pos.x = Random.Range(GameManager.instance.playerController.transform.position.x + 0.5f, 2.2f);
		int num = 0;
        // Below three bubbles only the first prefab is used.
        if (bubbleCount >= 3)
        {
            num = Random.Range(0, arrPref.Length);
        }
        Instantiate(arrPref[num], pos, Quaternion.identity);
		StartCoroutine(AttackCoroutine(pos, num));
	}

	IEnumerator AttackCoroutine(Vector3 pos, int effectNum){
		yield return new WaitForSeconds(1f);
		RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, 1f, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));

        // For example, three bubbles with a claw give 4.5*2.3 = 10.35 times skillDamage;
        // damageFactor is not applied here.
        float f = 3f;
        if (bubbleCount == 2)
        {
            f = 4f;
        }
        else if (bubbleCount == 3)
        {
            f = 4.5f;
        }
        if (GameManager.instance.playerController.weapon.weapon_type == WEAPON_TYPE.CLAW)
        {
            f *= 2.3f;
        }
        else if (GameManager.instance.playerController.weapon.weapon_type == WEAPON_TYPE.SPEAR)
        {
            f *= 1.25f;
        }
        float finalDamage = GameManager.instance.playerController.skillDamage * f;
        if (isCastedAI)
        {
            finalDamage = GameManager.instance.aiController.finalDamage * f;
        }
        
		for (int a = 0; a < hits.Length; a++) {
			CharacterController cc = hits[a].collider.GetComponent<CharacterController>();
            cc.HitDamage(HIT.NORMAL, finalDamage);
		}
		GameManager.instance.cameraController.Shake(0.1f, 0.5f);
	}
}
