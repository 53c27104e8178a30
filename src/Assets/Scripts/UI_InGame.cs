/*
 * Drives the end-of-run result panel. ShowResultCoroutine hides the in-game counters, blurs the
 * view and picks the end or continue buttons. After a death it may show an interstitial, then it
 * reveals the title, skull multiplier, exit button and chest icons in 0.2 s steps.
 * Click_ResultButton either returns to the Main scene or, through a rewarded video or the NoAds
 * flag, reaches Callback_AD_ResultButton, which saves the multiplied skull count before loading
 * Main. adWithSkullCount is set during the reveal and read by that callback, so the AD path
 * depends on the coroutine having reached that step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_InGame : MonoBehaviour {
    public GameObject obj_NamedCount;
    public GameObject obj_MinionCount;
    public Image image_skullIcon;

    [Header("Result")]
    public GameObject obj_Result;
    public Animator ani_ResultBG;
    public Text text_ResultTitle;
    public Button button_ResultOK;
    public Text text_ResultSkull;
    public Button button_ResultAD;
    public Text text_ResultSkullFactor;
    public Text text_ResultSkullFactorResult;
    public Text text_ResultSkullFactor_Continue;
    public Text text_ResultSkullFactorResult_Continue;
    public Transform ts_GridResultChest;
    public GameObject pref_ResultChest;
    public ChestIcon[] arrIcons;
    public Button button_pause;
    public GameObject obj_EndButtons;
    public GameObject obj_ContinueButtons;

    public Sprite sprite_Key;

    int adWithSkullCount;

    /// <summary>
    /// Resets the panel to hidden each time the object is enabled, so the reveal sequence starts
    /// from a blank state.
    /// </summary>
    private void OnEnable() {
        obj_Result.SetActive(false);
        text_ResultTitle.gameObject.SetActive(false);
        button_ResultAD.gameObject.SetActive(false);
        button_ResultOK.gameObject.SetActive(false);
    }

    public void ShowResult(bool isComplete, int skullCount, int skullFactor, int[] arrChestNum, int key = 0) {
        StartCoroutine(ShowResultCoroutine(isComplete, skullCount, skullFactor, arrChestNum, key));
    }

    /// <summary>
    /// Set by Continue when the interstitial reports back, or by the timeout in
    /// ShowResultCoroutine; either one ends the wait loop.
    /// </summary>
    bool isContinue;
    /// <summary>
    /// Passed as the interstitial callback; it only sets isContinue, whatever isComplete holds.
    /// </summary>
    public void Continue(bool isComplete) {
        isContinue = true;
    }

    IEnumerator ShowResultCoroutine(bool isComplete, int skullCount, int skullFactor, int[] arrChestNum, int key = 0) {
        button_pause.interactable = false;
        GameManager.instance.playerController.PPController.SetBlur(true);
        obj_NamedCount.SetActive(false);
        obj_MinionCount.SetActive(false);

        obj_Result.SetActive(true);

        if (isComplete) {
            ani_ResultBG.SetTrigger("Complete");
            // A completed floor below 111 offers the continue buttons; at floor 111 or above, and
            // on any death, only the end buttons show.
            obj_ContinueButtons.SetActive(GameManager.instance.floorCount < 111);
            obj_EndButtons.SetActive(GameManager.instance.floorCount >= 111);
        } else {
            obj_ContinueButtons.SetActive(false);
            obj_EndButtons.SetActive(true);
        }
        SoundManager.instance.Play(isComplete ? "ui_result_conquest" : "ui_result_death");

        // The key reward is added to GameManager, and a saved counter of floor key rewards goes up
        // by one.
        if (isComplete && key > 0) {
            GameManager.instance.key += key;
            int index = ObscuredPrefs.GetInt("RewardKeyByFloor");
            ObscuredPrefs.SetInt("RewardKeyByFloor", ++index);
        }

        // Cleared before any interstitial so that a value left from an earlier result cannot skip
        // the wait.
        isContinue = false;

        // An interstitial is tried only on death, only without the NoAds flag, and only once the
        // Tutorial2 flag is set.
        if(!isComplete && !ObscuredPrefs.GetBool("NoAds") && ObscuredPrefs.GetBool("Tutorial2")) {
            if (MopubCommunicator.Instance.hasInsterstital()) {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_IS", dic);
                AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_AD", dic);
                MopubCommunicator.Instance.showInterstitial(Continue);

                float time = 0f;

                // Waits for the interstitial callback but gives up after 2 s of frame time, so the
                // result screen does not stall.
                while (!isContinue) {
                    time += Time.deltaTime;
                    if(time >= 2f) {
                        isContinue = true;
                    }
                    yield return null;
                }
            } else {
                // With no interstitial ready, one is requested for a later result and the screen
                // carries on at once.
                MopubCommunicator.Instance.loadInterstitial();
            }
        }

        text_ResultTitle.gameObject.SetActive(true);
        text_ResultTitle.text = JsonManager.instance.GetLanguageText(isComplete ? "COMPLETE" : "YOU_DIED");

        yield return new WaitForSeconds(0.2f);

        button_ResultAD.gameObject.SetActive(true);
        text_ResultSkullFactor.text = string.Format("x{0}", skullFactor);
        text_ResultSkullFactor_Continue.text = string.Format("x{0}", skullFactor);
        // The skull total offered by the AD button: 12 skulls at x3 gives 36. A total of zero or
        // less hides the button.
        adWithSkullCount = skullCount * skullFactor;
        text_ResultSkullFactorResult.text = string.Format("{0}", adWithSkullCount);
        text_ResultSkullFactorResult_Continue.text = string.Format("{0}", adWithSkullCount);
        if (adWithSkullCount <= 0)
            button_ResultAD.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        button_ResultOK.gameObject.SetActive(true);
        text_ResultSkull.text = JsonManager.instance.GetLanguageText("EXIT");

        yield return new WaitForSeconds(0.2f);

        GameObject obj;
        RectTransform rts;
        Vector3 pos;

        for (int a = 0; a < arrChestNum.Length; a++) {
            obj = Instantiate(pref_ResultChest, Vector3.zero, Quaternion.identity, ts_GridResultChest);
            rts = obj.GetComponent<RectTransform>();
            pos = rts.localPosition;
            // Chests fill a five-column grid: x runs from -200 to 200 in steps of 100, and each
            // row drops 200 from y = -150, so chest index 7 sits at (0, -350).
            pos.x = -200 + (100 * (a % 5));
            pos.y = -150 + (-200 * (a / 5));
            pos.z = 0f;
            rts.localPosition = pos;
            // Uses the first ChestIcon whose inclusive range holds this chest's number; if none
            // matches, the prefab keeps its own sprite.
            for (int b = 0; b < arrIcons.Length; b++) {
                if (arrChestNum[a] >= arrIcons[b].minNum && arrChestNum[a] <= arrIcons[b].maxNum) {
                    Image image = obj.GetComponent<Image>();
                    image.sprite = arrIcons[b].sprite;
                    image.SetNativeSize();
                    break;
                }
            }
            yield return new WaitForSeconds(0.2f);
        }

        if (isComplete && key > 0) {
            obj = Instantiate(pref_ResultChest, Vector3.zero, Quaternion.identity, ts_GridResultChest);
            rts = obj.GetComponent<RectTransform>();
            pos = rts.localPosition;
            // The key icon takes the grid slot right after the last chest.
            pos.x = -200 + (100 * (arrChestNum.Length % 5));
            pos.y = -150 + (-200 * (arrChestNum.Length / 5));
            pos.z = 0f;
            rts.localPosition = pos;
            Image image = obj.GetComponent<Image>();
            image.sprite = sprite_Key;
            image.SetNativeSize();
        }
    }

    public void Click_ResultButton(bool isWithAD) {
        SoundManager.instance.Play("ui_btn_click");
        if (isWithAD) {
            if (ObscuredPrefs.GetBool("NoAds")) {
                Callback_AD_ResultButton();
            } else {
                if (MopubCommunicator.Instance.hasVideo()) {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_RV", dic);
                    AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_AD", dic);
                    // AD_Count stops counting at 3, so the three-views event fires only on the
                    // view that brings it to 3.
                    int adCount = ObscuredPrefs.GetInt("AD_Count");
                    if (adCount < 3) {
                        adCount += 1;
                        ObscuredPrefs.SetInt("AD_Count", adCount);
                        if (adCount >= 3)
                            AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_3time", dic);
                    }
                    GoogleAnalyticsV3.instance.LogEvent("Purchase", "_ADS", "_ResultSkull", 1);

                    MopubCommunicator.Instance.showVideo(Callback_AD_ResultButton);
                }
                else {
                    // With no video ready, the player is told it is loading and one is requested;
                    // the button has to be pressed again.
                    UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("AD_LOADING"));
                    MopubCommunicator.Instance.loadVideo();
                }
            }
        }
        else {
            QuestManager.instance.Save();
            SceneManager.LoadScene("Main");
        }
    }

    public void Callback_AD_ResultButton() {
        // The buttons are locked so that another press cannot start a second scene load.
        button_ResultAD.interactable = false;
        button_ResultOK.interactable = false;
        button_pause.interactable = false;

        ObscuredPrefs.SetInt("AD_Result_SkullCount", adWithSkullCount);

        QuestManager.instance.Save();
        SceneManager.LoadScene("Main");
    }

    IEnumerator AD_Result_Coroutine() {
        yield return new WaitForSeconds(2f);
    }

    public void DeleteChestIcons() {
        // Destroy with a delay leaves the children in place this frame, so walking by index over
        // childCount reaches each one.
        for (int a = 0; a < ts_GridResultChest.childCount; a++)
            Destroy(ts_GridResultChest.GetChild(a).gameObject, 1f);
    }

    [System.Serializable]
    public class ChestIcon {
        public int minNum;
        public int maxNum;
        public Sprite sprite;
    }
}
