/*
 * Shows the daily quest panel from QuestManager's current quests and counters. Each OnEnable and
 * each action calls Initialize, which rebuilds every row's text, reward icon and button states. It
 * uses per-slot flags in ObscuredPrefs for claimed rewards and for one-time quest changes.
 * Changing a quest may require a rewarded video. The slot number is stored until the video
 * callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using TMPro;
using System.Collections;

public class UI_Quest : MonoBehaviour {
    public TextMeshProUGUI[] arrText;
    public Button[] arrButton_Complete;
    public Image[] arrImage_Reward_Icon;
    public Text[] arrText_Reward_Count;
    public GameObject[] arrObj_Check;
    public Button[] arrButton_Change;
    public Button button_AllCompleteReward;
    public TextMeshProUGUI text_AllQuestComplete;

    public Sprite sprite_Skull;
    public Sprite sprite_GoldSkull;
    public Sprite sprite_WeaponBox;

    /// <summary>
    /// Holds the slot between Click_Change and the ad callback, which receives no arguments.
    /// </summary>
    private int changeQuestNum;

    private void OnEnable() {
        Initialize();
    }

    public void Initialize() {
        for (int i = 0; i < QuestManager.QUEST_COUNT; i++) {
            if (QuestManager.instance.arrCurrentQuest[i].isComplete) {
                arrText[i].text = string.Format("{0} <color=green>({1})</color>", JsonManager.instance.GetLanguageText(QuestManager.instance.arrCurrentQuest[i].text), JsonManager.instance.GetLanguageText("CLEAR"));
            }
            else {
                int count = QuestManager.instance.arrCurrentCount[QuestManager.instance.arrCurrentQuest[i].questNum];
                // Progress past the goal is shown as complete: 7 against a need of 5 shows 5/5.
                count = Mathf.Clamp(count, 0, QuestManager.instance.arrCurrentQuest[i].needCount);
                arrText[i].text = string.Format("{0} <color=red>({1}/{2})</color>", JsonManager.instance.GetLanguageText(QuestManager.instance.arrCurrentQuest[i].text), count, QuestManager.instance.arrCurrentQuest[i].needCount);
            }

            // Reward types other than these three keep whatever sprite the row had before.
            switch (QuestManager.instance.arrCurrentQuest[i].rewardType) {
                case REWARD_TYPE.WEAPON:
                    arrImage_Reward_Icon[i].sprite = sprite_WeaponBox;
                    break;
                case REWARD_TYPE.NORMAL_SKULL:
                    arrImage_Reward_Icon[i].sprite = sprite_Skull;
                    break;
                case REWARD_TYPE.GOLD_SKULL:
                    arrImage_Reward_Icon[i].sprite = sprite_GoldSkull;
                    break;
            }
            arrText_Reward_Count[i].text = QuestManager.instance.arrCurrentQuest[i].rewardCount.ToString();

            // A row's reward can be claimed once, after the quest is complete. The
            // GettedQuestReward flag for that slot records the claim.
            arrButton_Complete[i].interactable = QuestManager.instance.arrCurrentQuest[i].isComplete && !ObscuredPrefs.GetBool("GettedQuestReward" + i.ToString(), false);
            arrObj_Check[i].SetActive(QuestManager.instance.arrCurrentQuest[i].isComplete && ObscuredPrefs.GetBool("GettedQuestReward" + i.ToString(), false) == true);
            // Each slot can be changed only once, and only while its quest is still unfinished.
            arrButton_Change[i].interactable = !ObscuredPrefs.GetBool("QuestReseted" + i.ToString(), false) && !QuestManager.instance.arrCurrentQuest[i].isComplete;
        }

        // Slot 3 is the bonus for finishing everything. It opens only when rows 0–2 are all
        // claimed and the bonus itself is not.
        button_AllCompleteReward.interactable = QuestManager.instance.isAllQuestComplete && ObscuredPrefs.GetBool("GettedQuestReward0", false) && ObscuredPrefs.GetBool("GettedQuestReward1", false) && ObscuredPrefs.GetBool("GettedQuestReward2", false) && !ObscuredPrefs.GetBool("GettedQuestReward3", false);
        arrObj_Check[3].SetActive(QuestManager.instance.isAllQuestComplete && ObscuredPrefs.GetBool("GettedQuestReward3", false) == true);

        if (QuestManager.instance.isAllQuestComplete) {
            text_AllQuestComplete.text = string.Format("{0} <color=green>({1})</color>", JsonManager.instance.GetLanguageText("ALL_QUEST_COMPLETE"), JsonManager.instance.GetLanguageText("CLEAR"));
        }
        else {
            // The bonus text compares against a fixed total of three quests.
            text_AllQuestComplete.text = string.Format("{0} <color=red>({1}/3)</color>", JsonManager.instance.GetLanguageText("ALL_QUEST_COMPLETE"), QuestManager.instance.completedCount);
        }
    }

    public void Click_Complete(int num) {
        QuestManager.instance.GetReward(num);
        Initialize();
    }

    public void Click_Change(int num) {
        changeQuestNum = num;
        // Players with NoAds change the quest at once, without a video.
        if (ObscuredPrefs.GetBool("NoAds", false)) {
            QuestChangeCallback();
        }
        else {
            if (MopubCommunicator.Instance.hasVideo()) {
                var eventValues = new Dictionary<string, string>();
                AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_RV", eventValues);
                AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_AD", eventValues);
                int AD_Count = ObscuredPrefs.GetInt("AD_Count", 0);
                // The ad counter stops at 3, so the three-view event fires only on the third view.
                if (AD_Count < 3) {
                    AD_Count++;
                    ObscuredPrefs.SetInt("AD_Count", AD_Count);
                    if (AD_Count >= 3) {
                        AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_3time", eventValues);
                    }
                }
                // The quest changes only when the video calls QuestChangeCallback back.
                MopubCommunicator.Instance.showVideo(QuestChangeCallback);
            }
            else {
                UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("AD_LOADING"));
                // With no video ready, the player is told it is loading, and a load is requested
                // for the next attempt.
                MopubCommunicator.Instance.loadVideo();
            }
        }
    }

    public void QuestChangeCallback() {
        QuestManager.instance.ChangeQuest(changeQuestNum);
        Initialize();
    }

    public void Close() {
        SoundManager.instance.Play("ui_popup_close");
        StartCoroutine(CloseCoroutine());
    }

    IEnumerator CloseCoroutine() {
        // The delay lets the closing sound and animation play before the panel hides. The scale is
        // reset so the panel opens at full size next time.
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
        transform.localScale = Vector3.one;
    }
}
