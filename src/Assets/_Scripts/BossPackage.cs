/*
 * Shows a boss package with a 24-hour countdown from its stored time, hides it when the countdown
 * ends, and opens its popup on click. Deactivating stops both coroutines, so each enable restarts
 * them and rereads the time.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class BossPackage : MonoBehaviour
{
    public int bossPackageNum;
    public TextMeshPro text_Time;
    public Animator animator;

    private void OnEnable()
    {
        StartCoroutine(BrightCoroutine());
        StartCoroutine(TimeCoroutine());
    }

    private IEnumerator BrightCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 6f));
            animator.SetTrigger("Bright");
        }
    }

    private IEnumerator TimeCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);

        string key = string.Format("BossPackageTime{0}", bossPackageNum);
        // With no stored value the default is DateTime.MinValue, so span is positive and the
        // package hides at once.
        DateTime killedTime = DateTime.Parse(ObscuredPrefs.GetString(key, DateTime.MinValue.ToString()));
        // Negative while under 24 hours have passed: killed at 10:00, now 15:30 gives -18:30:00,
        // shown as 18:30:00.
        TimeSpan span = DateTime.Now.Subtract(killedTime.AddHours(24));

        while (span.TotalSeconds < 0)
        {
            text_Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                Mathf.Abs(span.Hours), Mathf.Abs(span.Minutes), Mathf.Abs(span.Seconds));

            yield return wait;
            span = DateTime.Now.Subtract(killedTime.AddHours(24));
        }

        gameObject.SetActive(false);
    }

    private void OnMouseUp()
    {
        // EventSystem이 입력을 받았는지 확인하십시오.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        // Clicks are ignored while the option panel is open.
        if (UIManager.instance.panel_Option.activeSelf)
        {
            return;
        }

        UIManager.instance.ShowBossPackagePopup(bossPackageNum);
    }
}
