/*
 * Shows one PvP pet slot with its name, score and devil power text, a selection frame and an equip
 * marker. SetColor greys the slot until the matching 600-point milestone has been claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_PvP_Slot : MonoBehaviour {
    public GameObject obj_SelectFrame;
    public GameObject obj_Icon;
    public GameObject obj_Equip;
    public Text text_Name;
    public Text text_Score;
    public Text text_Devilpower;

    public void Select(bool isSelect) {
        obj_SelectFrame.SetActive(isSelect);
    }

    public void SetText(string name, int score, int devilpower) {
        text_Name.text = name;
        text_Score.text = string.Format(JsonManager.instance.GetLanguageText("PVP_REWARD_SCORE"), score);
        text_Devilpower.text = string.Format(JsonManager.instance.GetLanguageText("PVP_REWARD_DEVILPOWER"), devilpower);
    }

    public void SetColor(int petNum) {
        // petNum 0 reads PvP_Reward_600 and petNum 1 reads PvP_Reward_1200, the keys that
        // UI_PvP.Click_Reward sets for reward indexes 5 and 11.
        bool isGetted = ObscuredPrefs.GetBool(string.Format("PvP_Reward_{0}", 600 * (petNum + 1)), false);

        // Light grey is used as the "unlocked" color. Locked slots use Color.gray.
        Color whiteColor = new Color(0.784f, 0.784f, 0.784f, 1f);

        obj_Icon.SetActive(isGetted);
        text_Name.color = isGetted ? whiteColor : Color.gray;
        text_Score.color = isGetted ? whiteColor : Color.gray;
        text_Devilpower.color = isGetted ? whiteColor : Color.gray;
    }

    public void SetEquip(bool isEquip) {
        obj_Equip.SetActive(isEquip);
    }
}
