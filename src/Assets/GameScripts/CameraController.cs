/*
 * Moves the camera for the game. It stores a rest position and, when a game starts, lowers that
 * position for PvP. It then shakes, zooms or pans the camera with coroutines, and each effect
 * settles back on originPosInFloor. Shake and SetSize stop every running coroutine first, so a new
 * shake or zoom replaces whatever effect was running, a pan included.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour {

	public Camera cam;
	public Camera cam_Boss;
	public Animator ani_DevilBG;

	Vector3 originPosInFloor;
	Vector3 originPos;
    public float shakeRange = 0.1f;

	void Start () {
		originPos = transform.position;
		originPosInFloor = originPos;

		if(GameManager.instance != null) {
			GameManager.instance.event_GameStart	+= Initialize;
			GameManager.instance.event_PvPGameStart += Initialize;
		}
	}

	public void Initialize() {
		transform.position = originPos;

		// PvP keeps the start x and z but drops the rest point to y = -1.3.
		if(GameManager.instance.isPvPMode) {	// Pvp Mode면 위치를 아래로...
			originPosInFloor = originPos;
			originPosInFloor.y = -1.3f;
		}
		else {
			originPosInFloor = originPos;
		}
	}
	
	public void Shake (float range = 0.3f, float time = 0.5f) {
		if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Vibe", true))
			return;

		StopAllCoroutines();
		// Resetting first matters because ShakeCoroutine takes the current position as its base;
		// starting mid-shake would bake the old offset in.
		cam.transform.position = originPosInFloor;
		StartCoroutine(ShakeCoroutine(range, null, time));
	}

	IEnumerator ShakeCoroutine(float range, Camera camera = null, float time = 0.5f) {
		if(camera == null)	camera = cam;
        
        float t = 0f;
        float range2 = Mathf.Lerp(0.05f, 0.3f, (camera.orthographicSize - 5f) / (30.5f - 5f));

        originPosInFloor = camera.transform.position;
        while (t < time) {
			// Time.deltaTime is scaled, so while paused the offset is skipped and t stops
			// advancing, stretching the shake past the pause.
			if(Time.timeScale > 0)
            	camera.transform.position = originPosInFloor + (Vector3)Random.insideUnitCircle * range;
            t += Time.deltaTime;
            yield return null;
        }
        camera.transform.position = originPosInFloor;
    }

	public void SetSize(float size, int followerLevel) {
		StopAllCoroutines();
		cam.transform.position = originPosInFloor;
		StartCoroutine(OrthoSizeCoroutine(size, followerLevel));
	}

	IEnumerator OrthoSizeCoroutine(float size, int followerLevel) {

		float t = 0f;

		// t keeps growing, so the lerp factor rises each frame and the size closes in faster;
		// after about one second it snaps to the exact size.
		while(t < 1f) {
			t += Time.deltaTime;
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, size, t);

			yield return null;
		}

		cam.orthographicSize = size;
	}

	public void Move(Vector3 targetPos) {
		StartCoroutine(MoveCoroutine(targetPos));
	}
	
    IEnumerator MoveCoroutine(Vector3 targetPos) {

		float t = 0f;

		// Only y follows the target; x is pinned to 0 and z to -100.
		targetPos.x = 0f;
		targetPos.z = -100f;

		// Set before the pan starts, so a shake or zoom started meanwhile resets to the new floor.
		originPosInFloor = targetPos;
		// The lerp factor t / 5 climbs from 0 to 1 over five seconds, then the position snaps to
		// the target.
		while(t < 5) {
			transform.position = Vector3.Lerp(transform.position, targetPos, t / 5f);
			t += Time.deltaTime;
			yield return null;
		}
		transform.position = targetPos;
    }

	public void SetDevilBG(bool isShow) {
		if (isShow) {
			ani_DevilBG.SetTrigger("Show");
		} else {
			ani_DevilBG.SetTrigger("Hide");
		}
	}
}
