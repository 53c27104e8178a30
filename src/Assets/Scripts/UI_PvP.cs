/*
 * Shows the player's PvP score screen and pays out score-milestone rewards. OnEnable reads the
 * saved score from ObscuredPrefs, builds the milestone icons, then lays out the score, tier
 * animation, progress gauge and start button. Click_Reward grants a milestone's reward to the game
 * managers, marks it as claimed in prefs, and redraws the icons. The start button's cost comes
 * from the saved try count, and the button is enabled only when the player has enough skulls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

public class UI_PvP : MonoBehaviour {
    public TextMeshProUGUI text_Score;
    public Animator ani_Icon;
    public RectTransform ts_Guage;
    public RectTransform ts_Arrow;
    public Image image_Guage;
    public UI_PvP_Reward_Icon[] arrIcons;
    public Button button_Start;
    public TextMeshProUGUI text_Price;
    public int price;

    [Header("Reward")]
    public PvPReward[] arrRewards;

    [Header("Reward Popup")]
    public GameObject obj_Reward_Popup;
    public Sprite[] arrSprite_Costume;
    public Image image_Reward_Popup_Icon;
    public TextMeshProUGUI text_Reward_Popup_Name;

    [Header("Fee")]
    public int fee_GrowUp;
    public int fee_Max;

    /// <summary>
    /// Read from prefs on each OnEnable, so score changes saved while this panel is hidden appear
    /// the next time it opens.
    /// </summary>
    private int score;
    public int maxScore = 2400;

    private void OnEnable() {
        // A player with no saved score starts at 50.
        score = ObscuredPrefs.GetInt("PvPScore", 50);

        SetIcons();
        Initialize();
    }

    public void Initialize() {
        text_Score.text = score.ToString();
        // Tiers are 600 points wide, so a score of 1250 sets Tier 2.
        ani_Icon.SetInteger("Tier", score / 600);

        // Starting a coroutine on an inactive object fails. Unity stops the loop when the object
        // is disabled, and OnEnable starts it again.
        if (gameObject.activeSelf) {
            StartCoroutine(IconActionCoroutine());
        }

        image_Guage.fillAmount = (float)score / (float)maxScore;

        Vector2 position = ts_Guage.anchoredPosition;
        // The gauge slides left as the score grows: 1200 of 2400 gives a fill of 0.5 and x =
        // -5397.5. A score above maxScore gives a fill above 1, and Lerp clamps x at -10795.
        position.x = Mathf.Lerp(0f, -10795f, image_Guage.fillAmount);
        ts_Guage.anchoredPosition = position;

        position.y = ts_Arrow.anchoredPosition.y;
        // The arrow gets the same offset with the sign flipped, which keeps it at the fill point
        // while the gauge moves the other way.
        position.x *= -1f;
        ts_Arrow.anchoredPosition = position;

        SetStartButton();
    }

    public void SetStartButton() {
        // The cost grows linearly with the try count and is capped at fee_Max. With fee_GrowUp 10,
        // 3 tries and fee_Max 20, 30 is clamped to 20.
        price = fee_GrowUp * ObscuredPrefs.GetInt("PvP_TRY_COUNT", 0);
        price = Mathf.Clamp(price, 0, fee_Max);
        button_Start.interactable = GameManager.instance.skullCount >= price;
        text_Price.text = price.ToString();
    }

    IEnumerator IconActionCoroutine() {
        while (true) {
            yield return new WaitForSeconds(Random.Range(2f, 5f));
            ani_Icon.SetTrigger("Action");
        }
    }

    public void SetIcons() {
        for (int i = 0; i < arrIcons.Length; i++) {
            // Icon i stands for the milestone (i + 1) * 100, so icon 0 is 100 and icon 5 is 600.
            // arrRewards must be at least as long as arrIcons.
            arrIcons[i].Set((i + 1) * 100, arrRewards[i].type, arrRewards[i].count, ObscuredPrefs.GetBool(string.Format("PvP_Reward_{0}", (i + 1) * 100)));
        }
    }

    public void Click_Reward(int num) {
        // The claim flag is written before the reward is granted, using the same key format that
        // SetIcons reads.
        ObscuredPrefs.SetBool(string.Format("PvP_Reward_{0}", (num + 1) * 100), true);

        PvPReward reward = arrRewards[num];
        int count = reward.count;
        string message = string.Empty;
        switch (reward.type) {
            case REWARD_TYPE.NORMAL_SKULL:
                GameManager.instance.skullCount += count;
                UIManager.instance.ShowGoldSkullEffect(MONEY.SKULL, count);
                // Skulls pay the start fee, so the button's enabled state is checked again after
                // the balance rises.
                SetStartButton();
                QuestManager.instance.arrCurrentCount[(int)TYPE.SKULL] += count;
                break;
            case REWARD_TYPE.GOLD_SKULL:
                GameManager.instance.goldSkullCount += count;
                UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, count);
                QuestManager.instance.arrCurrentCount[(int)TYPE.GOLD_SKULL] += count;
                break;
            case REWARD_TYPE.ARMOR:
                for (int i = 0; i < count; i++) {
                    InventoryManager.instance.AddChest(-2, true);
                }
                message = JsonManager.instance.GetLanguageText("FLOOR_REWARD_ARMOR_MESSAGE");
                if (count > 1) {
                    // Puts the real count in place of the "1" in the one-item message text.
                    message = message.Replace("1", count.ToString());
                }
                UIManager.instance.ShowPopupMessage(message);
                QuestManager.instance.arrCurrentCount[(int)TYPE.ARMOR] += count;
                break;
            case REWARD_TYPE.SHIELD:
                for (int i = 0; i < count; i++) {
                    InventoryManager.instance.AddChest(-1, true);
                }
                message = JsonManager.instance.GetLanguageText("FLOOR_REWARD_SHIELD_MESSAGE");
                if (count > 1) {
                    message = message.Replace("1", count.ToString());
                }
                UIManager.instance.ShowPopupMessage(message);
                QuestManager.instance.arrCurrentCount[(int)TYPE.SHIELD] += count;
                break;
            case REWARD_TYPE.SOUL:
                GameManager.instance.soulCount += count;
                UIManager.instance.ShowGoldSkullEffect(MONEY.SOUL, count);
                break;
            case REWARD_TYPE.COSTUME:
                obj_Reward_Popup.SetActive(true);
                // Each group of six milestones shares one costume: num 5 picks sprite and name 0,
                // and num 11 picks sprite and name 1.
                image_Reward_Popup_Icon.sprite = arrSprite_Costume[num / 6];
                text_Reward_Popup_Name.text = JsonManager.instance.GetLanguageText(string.Format("PVP_REWARD_NAME_{0}", num / 6));
                SoundManager.instance.Play("ui_reward_legendary_hell_item");
                break;
        }

        // Redraws the icons so the claimed one shows its check mark and stops taking clicks.
        SetIcons();
    }

    public void Click_ShowLeaderboard() {
        if(!Social.localUser.authenticated) {
            // If sign-in fails, the callback does nothing and no leaderboard opens.
            Social.localUser.Authenticate((bool success) => {
                if (success) {
                    Social.ShowLeaderboardUI();
                    return;
                }
            });
            return;
        }

		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }
}
