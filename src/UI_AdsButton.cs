/*
 * Drives a rewarded-ad button for one of three rewards, with a cooldown stored in ObscuredPrefs.
 * On enable, Initialize reads the last claim time and shows a countdown if needed. Click plays a
 * video and passes Callback to run when the video ends, or calls Callback directly when NoAds is
 * set. Callback grants the reward, saves the time and starts CooltimeCoroutine, which locks the
 * button and counts down each second. The gold skull reward escalates through three claims, and
 * only the third one saves a time and starts the cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

public class UI_AdsButton : MonoBehaviour {
    public Button button;
    public Text text;
    public AD_REWARD reward;
    public float cooltime;
    
    [Header("Popup")]
    public GameObject obj_popup;
    public GameObject[] arrObj_GoldSkullImage;
    public TextMeshProUGUI text_message;

    /// <summary>
    /// The time of the last claim. All cooldown spans are measured from it.
    /// </summary>
    private System.DateTime lastDateTime;
    /// <summary>
    /// Step into goldReward, from 0 to 2. It is persisted, so partial progress survives a restart.
    /// </summary>
    private int goldSkullGetCount = 0;
    readonly int[] goldReward = new int[3] { 5, 10, 20 };

    public void Start() {
        GameManager.instance.event_GameStart += GameStart;
    }

    void OnEnable() {
        Initialize();
    }

    public void Initialize() {
        string date = string.Empty;

        switch (reward) {
            case AD_REWARD.AUTO_ATTACK:
                // The auto attack button is hidden entirely once the Pet0 pref is set.
                if (ObscuredPrefs.GetBool("Pet0", false)) {
                    gameObject.SetActive(false);
                    return;
                }

                // With no saved key, the MinValue default parses back to the earliest date, so the
                // cooldown reads as long over.
                date = ObscuredPrefs.GetString("AD_Reward_AutoAttack", System.DateTime.MinValue.ToString());
                break;

            case AD_REWARD.WEAPON_BOX:
                date = ObscuredPrefs.GetString("AD_Reward_Box", System.DateTime.MinValue.ToString());
                break;
            
            case AD_REWARD.GOLD_SKULL:
                goldSkullGetCount = ObscuredPrefs.GetInt("AD_Reward_GoldSkull_Count", 0);
                date = ObscuredPrefs.GetString("AD_Reward_GoldSkull", System.DateTime.MinValue.ToString());
                break;
        }

        lastDateTime = System.DateTime.Parse(date);

        // This check uses the full cooltime, while the coroutine uses the talent-reduced one. With
        // a cooltime of 30, a talent of 0.2 and a claim 25 minutes ago, the check finds 5 minutes
        // left. The coroutine then sees its 24 minutes already passed and re-enables the button at
        // once.
        if (System.DateTime.Now.Subtract(lastDateTime.AddMinutes(cooltime)).TotalSeconds < 0) {
            StartCoroutine(CooltimeCoroutine());
        } else {
            // Only the countdown text is cleared here. The interactable state is left as it is.
            text.text = string.Empty;
        }
    }

    public void GameStart() {
        // Stops any running countdown, so the button keeps its current interactable state and text
        // until Initialize runs again.
        StopAllCoroutines();
    }

    public void Click() {
        if (!ObscuredPrefs.GetBool("NoAds", false)) {
            if (MopubCommunicator.Instance.hasVideo()) {
                Dictionary<string, string> appsFlyerEvent = new Dictionary<string, string>();

                AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_RV", appsFlyerEvent);
                AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_AD", appsFlyerEvent);
                
                // AD_Count stops at 3. The 3-time event is therefore sent only on the call that
                // brings it to 3.
                int adCount = ObscuredPrefs.GetInt("AD_Count", 0);

                if (adCount < 3) {
                    adCount++;
                    ObscuredPrefs.SetInt("AD_Count", adCount);

                    if (adCount >= 3) {
                        AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_3time", appsFlyerEvent);
                    }
                }
                
                MopubCommunicator.Instance.showVideo(Callback);
            } else {
                UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("AD_LOADING"));
                // With no video loaded, the user sees a message and a load request is made. The
                // user has to click again once the video is ready.
                MopubCommunicator.Instance.loadVideo();
            }
        } else {
            Callback();
        }
    }

    public void Callback() {
        switch (reward) {
            case AD_REWARD.AUTO_ATTACK:
                GameManager.instance.isAuto = true;
                // Auto mode lasts 10 minutes. Its end time is saved under Auto so it can outlive
                // this session.
                GameManager.instance.autoTime = System.DateTime.Now.AddMinutes(10);
                ObscuredPrefs.SetString("Auto", GameManager.instance.autoTime.ToString());

                ObscuredPrefs.SetString("AD_Reward_AutoAttack", System.DateTime.Now.ToString());
                GoogleAnalyticsV3.instance.LogEvent("Purchase", "_ADS", "_AutoAttack", 1);
                
                UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("AD_AUTO_MESSAGE"));
                break;
            
            case AD_REWARD.WEAPON_BOX:
                UIManager.instance.uI_Inventory.AddWeaponBox(0, false);
                UIManager.instance.SetMainMenu(true);
                
                ObscuredPrefs.SetString("AD_Reward_Box", System.DateTime.Now.ToString());
                GoogleAnalyticsV3.instance.LogEvent("Purchase", "_ADS", "_GetHighBox", 1);
                
                UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("AD_BOX_MESSAGE"));

                QuestManager.instance.arrCurrentCount[30]++;
                break;
            
            case AD_REWARD.GOLD_SKULL:
                // The quest counter and the player get the same amount, because the post-increment
                // on the next line happens after both reads. At step 0 both get 5 and the step
                // becomes 1.
                QuestManager.instance.arrCurrentCount[(int)TYPE.GOLD_SKULL] += goldReward[goldSkullGetCount];
                
                GameManager.instance.goldSkullCount += goldReward[goldSkullGetCount++];
                QuestManager.instance.arrCurrentCount[29]++;
                ObscuredPrefs.SetInt("AD_Reward_GoldSkull_Count", goldSkullGetCount);

                // After the first claim, image 0 shows and the popup previews the next reward as
                // x10.
                if (goldSkullGetCount == 1) {
                    arrObj_GoldSkullImage[0].SetActive(true);
                    arrObj_GoldSkullImage[1].SetActive(false);

                    text_message.text = $"x{goldReward[1]}";
                    obj_popup.SetActive(true);
                    
                    GoogleAnalyticsV3.instance.LogEvent("Purchase", "_ADS", "_GetGoldSkull5", 1);
                    UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 5);
                } else if (goldSkullGetCount == 2) {
                    arrObj_GoldSkullImage[0].SetActive(false);
                    arrObj_GoldSkullImage[1].SetActive(true);
                    
                    text_message.text = $"x{goldReward[2]}";
                    obj_popup.SetActive(true);
                    
                    GoogleAnalyticsV3.instance.LogEvent("Purchase", "_ADS", "_GetGoldSkull10", 1);
                    UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 10);
                } else if (goldSkullGetCount >= 3) {
                    goldSkullGetCount = 0;
                    ObscuredPrefs.SetInt("AD_Reward_GoldSkull_Count", 0);
                    ObscuredPrefs.SetString("AD_Reward_GoldSkull", System.DateTime.Now.ToString());
                    
                    GoogleAnalyticsV3.instance.LogEvent("Purchase", "_ADS", "_GetGoldSkull20", 1);
                    UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 20);
                    break;
                }
                return;
        }

        lastDateTime = System.DateTime.Now;
        StartCoroutine(CooltimeCoroutine());
    }

    IEnumerator CooltimeCoroutine() {
        WaitForSeconds wait = new WaitForSeconds(1f);
        button.interactable = false;

		// A talent fraction shortens the cooldown: 30 minutes with a value of 0.2 gives 24
		// minutes.
		float cool = cooltime - (cooltime * TalentManager.instance.GetValue(TALENT.AD_COOLTIME_DOWN));
        // The span is negative while waiting, so the absolute value of each component gives the
        // time remaining.
        System.TimeSpan span = System.DateTime.Now.Subtract(lastDateTime.AddMinutes(cool));

        while (span.TotalSeconds < 0) {
            // With an hour or more left the text reads like 1:05:09, otherwise like 05:09.
            // span.Hours leaves out whole days.
            if (span.Hours != 0) {
                text.text = string.Format("{0:D1}:{1:D2}:{2:D2}", Mathf.Abs(span.Hours), Mathf.Abs(span.Minutes), Mathf.Abs(span.Seconds));
            } else {
                text.text = string.Format("{0:D2}:{1:D2}", Mathf.Abs(span.Minutes), Mathf.Abs(span.Seconds));
            }

            // A single WaitForSeconds is reused, so the countdown updates about once a second.
            yield return wait;
            span = System.DateTime.Now.Subtract(lastDateTime.AddMinutes(cool));
        }

        button.interactable = true;
        text.text = string.Empty;
    }
}
