/*
 * While the object is enabled, fires the animator's Bright trigger at once and then again after
 * each random 2 to 4 second pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossPackagePopupAnimation : MonoBehaviour {
    public Animator animator;

    void OnEnable() {
        StartCoroutine(BrightCoroutine());
    }

    IEnumerator BrightCoroutine() {
        while (true) {
            animator.SetTrigger("Bright");
            yield return new WaitForSeconds(Random.Range(2f, 4f));
        }
    }
}
