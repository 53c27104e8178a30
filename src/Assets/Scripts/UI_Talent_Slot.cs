/*
 * Shows one talent in the grid: Initialize sets its icon, level text and max-level frame from
 * TalentManager, and Select and Deselect fade a selection frame in or out over 0.15 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Talent_Slot : MonoBehaviour
{
    public TALENT talent;
    public Text text_Level;
    public Image image_Icon;
    public Image image_Frame;
    public Image image_MaxLevelFrame;
    public Image image_SelectFrame;
    public Sprite sprite_Question;

    private Coroutine crt_SelectFrame = null;

    public void Initialize()
    {
        var level = TalentManager.instance.GetLevel(talent);

        GetComponent<Button>().interactable = true;

        image_Icon.sprite = TalentManager.instance.GetIcon(talent);
        image_Icon.color = Color.white;

        // A talent at level 0 shows a question-mark sprite and no level, and its button cannot be
        // clicked.
        if (TalentManager.instance.GetLevel(talent) == 0)
        {
            text_Level.text = string.Empty;
            image_Icon.sprite = sprite_Question;

            GetComponent<Button>().interactable = false;
        }
        else if (!TalentManager.instance.IsMaxLevel(talent))
        {
            image_MaxLevelFrame.gameObject.SetActive(false);
            text_Level.text = string.Format("Lv.{0}", level);
        }
        else
        {
            image_MaxLevelFrame.gameObject.SetActive(true);
            text_Level.text = string.Format("Lv.MAX");
        }
    }

    public void Select()
    {
        image_SelectFrame.gameObject.SetActive(true);

        // Stopping the running fade keeps a select and a deselect from fighting over the frame's
        // color.
        if (crt_SelectFrame != null)
        {
            StopCoroutine(crt_SelectFrame);
        }

        crt_SelectFrame = StartCoroutine(SelectFrameCoroutine(true));
    }

    public void Deselect()
    {
        if (crt_SelectFrame != null)
        {
            StopCoroutine(crt_SelectFrame);
        }

        crt_SelectFrame = StartCoroutine(SelectFrameCoroutine(false));
    }

    private IEnumerator SelectFrameCoroutine(bool isShow)
    {
        // Each fade starts from the full opposite alpha rather than the current color, so
        // interrupting a half-done fade makes it jump first.
        var beforeColor = Color.white;
        var targetColor = Color.white;

        beforeColor.a = isShow ? 0f : 1f;
        targetColor.a = isShow ? 1f : 0f;

        var t = 0f;
        var totalTime = 0.15f;

        while (t < totalTime)
        {
            image_SelectFrame.color = Color.Lerp(beforeColor, targetColor, t / totalTime);

            t += Time.deltaTime;

            yield return null;
        }

        // Snaps to the exact end color because t rarely lands on totalTime; a hidden frame is then
        // deactivated.
        image_SelectFrame.color = targetColor;

        if (!isShow)
        {
            image_SelectFrame.gameObject.SetActive(false);
        }
    }
}
