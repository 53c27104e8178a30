/*
 * Draws one PvP milestone icon: its picture, count label, score threshold, claimed check and
 * frame. Set also enables the button only when the saved PvPScore reaches the threshold and the
 * milestone is still unclaimed. One overload works out the reward from the threshold alone. The
 * other takes the reward type and count it is given.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_PvP_Reward_Icon : MonoBehaviour {
    /// <summary>
    /// The values are used as indexes into arrSprite_Icon, so their order must match that array.
    /// </summary>
    public enum PVP_REWARD_ICON {
        SKULL, GOLDSKULL, SHIELD, ARMOR, SOUL, COSTUME
    }

    public Image image_Icon;
    public Sprite[] arrSprite_Icon;
    public Sprite[] arrSprite_Icon_Costume;
    public GameObject obj_Check;
    public TextMeshProUGUI text_Count;
    public TextMeshProUGUI text_Score;
    public Image image_Frame;
    public Sprite[] arrSprite_Frame;

    /// <summary>
    /// Derives the reward from where the threshold falls within its 600-point band. Amounts grow
    /// with each full band: 1300 gives 1300 % 600 = 100 and 1300 / 600 = 2, so it shows a skull
    /// with x14k.
    /// </summary>
    public void Set(int score, bool isGetted) {
        // Thresholds that are not a multiple of 100 match no case and keep their previous sprite
        // and count.
        switch (score % 600) {
            case 100:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.SKULL];
                text_Count.text = string.Format("x{0}k", 10 + ((score / 600) * 2));
                break;
            case 200:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.SHIELD];
                image_Icon.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
                // Integer division comes first, so 1400 gives 2 * 0.5 = 1 and shows x2, while 800
                // gives 0 and shows x1.
                text_Count.text = string.Format("x{0}", 1 + Mathf.FloorToInt((score / 600) * 0.5f));
                break;
            case 300:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.GOLDSKULL];
                text_Count.text = string.Format("x{0}", 300 + ((score / 600) * 50));
                break;
            case 400:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.ARMOR];
                image_Icon.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
                text_Count.text = string.Format("x{0}", 1 + Mathf.FloorToInt((score / 600) * 0.5f));
                break;
            case 500:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.SKULL];
                text_Count.text = string.Format("x{0}k", 20 + ((score / 600) * 4));
                break;
            case 0:
                // Every sixth milestone shows no picture or count here.
                image_Icon.sprite = null;
                text_Count.text = string.Empty;
                break;
        }
        text_Score.text = score.ToString();
        obj_Check.SetActive(isGetted);
        image_Frame.sprite = arrSprite_Frame[isGetted ? 0 : 1];
        GetComponent<Button>().interactable = ObscuredPrefs.GetInt("PvPScore", 50) >= score && !isGetted;
    }

    public void Set(int score, REWARD_TYPE type, int count, bool isGetted) {
        if (count >= 1000) {
            // Counts of 1000 or more are shown in thousands, rounded down: 2500 shows x2k.
            text_Count.text = string.Format("x{0}k", count / 1000);
        }
        else {
            text_Count.text = string.Format("x{0}", count);
        }
        switch (type) {
            case REWARD_TYPE.NORMAL_SKULL:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.SKULL];
                break;
            case REWARD_TYPE.GOLD_SKULL:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.GOLDSKULL];
                break;
            case REWARD_TYPE.ARMOR:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.ARMOR];
                image_Icon.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
                break;
            case REWARD_TYPE.SHIELD:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.SHIELD];
                image_Icon.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
                break;
            case REWARD_TYPE.SOUL:
                image_Icon.sprite = arrSprite_Icon[(int)PVP_REWARD_ICON.SOUL];
                break;
            case REWARD_TYPE.COSTUME:
                // Costume thresholds of 600, 1200 and so on pick sprites 0, 1 and so on. The index
                // is clamped to the array, so a threshold below 600 also uses sprite 0.
                image_Icon.sprite = arrSprite_Icon_Costume[Mathf.Clamp((score / 600) - 1, 0, arrSprite_Icon_Costume.Length - 1)];
                image_Icon.rectTransform.localScale = new Vector3(1.8f, 1.8f, 1f);
                // Costumes show no count.
                text_Count.text = string.Empty;
                break;
        }

        text_Score.text = score.ToString();
        obj_Check.SetActive(isGetted);
        image_Frame.sprite = arrSprite_Frame[isGetted ? 0 : 1];
        // The stored PvPScore is used here, not the score passed in, which is the threshold.
        GetComponent<Button>().interactable = ObscuredPrefs.GetInt("PvPScore", 50) >= score && !isGetted;
    }
}
