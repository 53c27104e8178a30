/*
 * Fires a horizontal beam after delay. It spawns start, end and beam effects as children 2.3 units
 * either side of this object and sizes them by bubbleCount. After 30% of destroyTime it raycasts
 * once and damages every Monster or Named collider hit. The beam and end caps then shrink to zero
 * over half a second, and the object is destroyed after a further 70% of destroyTime.
 */
using UnityEngine;
using System.Collections;

public class EpicSkill2 : SkillEffectPrefab {
	public float delay;
	public GameObject pref_Start;
	public GameObject pref_Beam;
	public GameObject pref_End;

	void OnEnable(){
		StartCoroutine(SkillCoroutine());
	}

	IEnumerator SkillCoroutine(){
		yield return new WaitForSeconds(delay);

		GameObject beamStart = Instantiate(pref_Start, transform.position + new Vector3(-2.3f, 0.5f, 0f), Quaternion.identity, transform);
		GameObject beamEnd = Instantiate(pref_End, transform.position + new Vector3(2.3f, 0.5f, 0f), Quaternion.identity, transform);
		GameObject beam = Instantiate(pref_Beam, transform.position + new Vector3(0f, 0.5f, -1f), Quaternion.identity, transform);

		LineRenderer line = beam.GetComponent<LineRenderer>();
        // Size grows linearly with bubbles: three bubbles give end caps of scale 0.9 and a line
        // width multiplier of 12.
        beamStart.transform.localScale = Vector3.one * 0.3f * bubbleCount;
        beamEnd.transform.localScale = Vector3.one * 0.3f * bubbleCount;
		line.SetVertexCount(2);
        line.SetPosition(0, transform.position + new Vector3(-2.3f, 0.5f, 0f));
        line.SetPosition(1, transform.position + new Vector3(2.3f, 0.5f, 0f));
        line.widthMultiplier = 4f * bubbleCount;

		SoundManager.instance.Play("boss_T2_beamdown");

		yield return new WaitForSeconds(destroyTime*0.3f);

		// The ray starts range units left of centre and 0.3 up, then runs 2*range to the right, so
		// it covers range on both sides.
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position+(Vector3.up*0.3f)+(Vector3.left*range), Vector2.right, range*2f, 1 << LayerMask.NameToLayer("Monster") | 1 << LayerMask.NameToLayer("Named"));
        float f = 1f;
        if (bubbleCount == 2)
        {
            f = 2f;
        }
        else if (bubbleCount == 3)
        {
            f = 4f;
        }
        float finalDamage = GameManager.instance.playerController.skillDamage * damageFactor * f;
		if (hits.Length > 0) 
		{
			for (int a = 0; a < hits.Length; a++) {
				CharacterController cc = hits[a].collider.GetComponent<CharacterController>();
                cc.HitDamage(HIT.NORMAL, finalDamage);
			}
		}

		GameManager.instance.cameraController.Shake(0.15f, 0.5f);

		float t = 0f;
		float width = line.widthMultiplier;
		float scale = beamStart.transform.localScale.x;
		// t*2 maps the half second onto a 0..1 lerp factor; the width is set to 0 afterwards
		// because the last frame can stop short of 1.
		while (t < 0.5f) {
			line.widthMultiplier = Mathf.Lerp(width, 0f, t*2f);
			beamStart.transform.localScale = Vector3.one * Mathf.Lerp(scale, 0f, t*2f);
			beamEnd.transform.localScale = beamStart.transform.localScale;
			t+=Time.deltaTime;
			yield return null;
		}
		line.widthMultiplier = 0f;
		yield return new WaitForSeconds(destroyTime*0.7f);

		Destroy(gameObject);
	}
}
