/*
 * Drives a chromatic aberration flash on the main post-processing profile and toggles a darkening
 * overlay. Start subscribes Initialize to both game-start events and at once plays a one-second
 * fade that ramps intensity from 1 down to 0 and then disables the main behaviour. Initialize
 * zeroes the intensity when a match begins.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class PostProcessingController : MonoBehaviour {
	public PostProcessingBehaviour PBehaviour_Main;
	public PostProcessingBehaviour PBehaviour_Popup;

	public GameObject obj_DarkScreen;
	void Start(){
		GameManager.instance.event_GameStart += this.Initialize;
		GameManager.instance.event_PvPGameStart += this.Initialize;
		PlayChromaticAberration(1f);
	}

	public void Initialize(){
		var settings = PBehaviour_Main.profile.chromaticAberration.settings;
		settings.intensity = 0f;
		PBehaviour_Main.profile.chromaticAberration.settings = settings;
	}

	public void PlayChromaticAberration(float time){
		StartCoroutine(ChromaticAberrationCoroutine(time));
	}
	IEnumerator ChromaticAberrationCoroutine(float time){
		float t = 0f;
		PBehaviour_Main.enabled = true;

		// The settings are read once, then edited and written back to the profile each frame,
		// because editing the local copy alone would not reach the profile.
		var settings = PBehaviour_Main.profile.chromaticAberration.settings;

		while(t < time){
			settings.intensity = Mathf.Lerp(1f, 0f, t / time);
			PBehaviour_Main.profile.chromaticAberration.settings = settings;
			t += Time.deltaTime;
			yield return null;
		}
		settings.intensity = 0f;
		PBehaviour_Main.profile.chromaticAberration.settings = settings;
		PBehaviour_Main.enabled = false;
	}

	public void SetBlur(bool isOn){
		obj_DarkScreen.SetActive(isOn);
	}
}
