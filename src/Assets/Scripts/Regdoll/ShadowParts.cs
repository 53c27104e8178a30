/*
 * Makes this sprite mirror another part. On enable it copies target's sprite and transform, and
 * every LateUpdate it follows ts_Target when that is set, otherwise target, copying local
 * position, world rotation and local scale.
 */
using UnityEngine;

public class ShadowParts : MonoBehaviour {

	public SpriteRenderer spriteRenderer;
	public SpriteRenderer target;
	public Transform ts_Target;

	void OnEnable(){
		if (target != null) {
			spriteRenderer.sprite = target.sprite;
			transform.localPosition = target.transform.localPosition;
			transform.rotation = target.transform.rotation;
			transform.localScale = target.transform.localScale;
		}
	}

	void LateUpdate () {
		if (ts_Target != null) {
			transform.localPosition = ts_Target.localPosition;
			transform.rotation = ts_Target.rotation;
			transform.localScale = ts_Target.localScale;
		} else {
			transform.localPosition = target.transform.localPosition;
			transform.rotation = target.transform.rotation;
			transform.localScale = target.transform.localScale;
		}
	}
}
