/*
 * Plays the end-of-match PvP result screen as a timed sequence. ShowResult chooses a win or loss
 * sound and starts the sequence. The sequence fills in the title, icon, score change and gold
 * skull bonus, then reveals the parts one after another. It adds the gold skulls to GameManager
 * and the quest counters, starts the score count-up, and finally shows the button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

public class UI_PvP_Result : MonoBehaviour {
    public Image image_Icon;
    public Sprite[] arrSprite_Icon;
    public TextMeshProUGUI text_Title;
    public TextMeshProUGUI text_WinningStreaks;
    public TextMeshProUGUI text_Score;
    public TextMeshProUGUI text_GetScore;
    public Text text_GoldSkull;
    public Button button;

    public void ShowResult(int score, int addScore) {
        StartCoroutine(ShowResultCoroutine(score, addScore));
        UIManager.instance.panel_Option.SetActive(false);
        // A score change of zero plays the loss sound, but the coroutine shows it with the win
        // title and icon.
        if (addScore > 0) {
            SoundManager.instance.Play("ui_result_conquest");
        }
        else {
            SoundManager.instance.Play("ui_result_death");
        }
    }

    IEnumerator ShowResultCoroutine(int score, int addScore) {
        int winning = ObscuredPrefs.GetInt("PvPWinning", 0);
        if (addScore > 0) {
            // A streak line appears only from two wins in a row. Smaller streaks and losses leave
            // it empty.
            if (winning >= 2) {
                text_WinningStreaks.text = string.Format(JsonManager.instance.GetLanguageText("WINNING_STREAKS"), winning);
            }
            else {
                text_WinningStreaks.text = string.Empty;
            }
            // Quest counter 28 goes up once for each winning match.
            QuestManager.instance.arrCurrentCount[28]++;
        }
        else {
            text_WinningStreaks.text = string.Empty;
        }

        image_Icon.sprite = arrSprite_Icon[addScore < 0 ? 0 : 1];
        // Child 1 of the icon is shown only for a strictly positive score change.
        image_Icon.transform.GetChild(1).gameObject.SetActive(addScore > 0);
        text_Title.text = JsonManager.instance.GetLanguageText(addScore < 0 ? "LOSE" : "WIN");
        text_Score.text = score.ToString();
        text_GetScore.text = addScore < 0 ? addScore.ToString() : string.Format("+{0}", addScore);
        // A loss pays a flat 5. Otherwise the bonus is the score change clamped to 10..15: +8 pays
        // 10, +13 pays 13, +22 pays 15.
        int goldSkullCount = addScore < 0 ? 5 : Mathf.Clamp(addScore, 10, 15);
        text_GoldSkull.text = string.Format("+{0}", goldSkullCount);

        image_Icon.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        text_Score.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        // The count-up waits one more second on its own, and the gold skulls are credited at once.
        StartCoroutine(AddScoreCoroutine(score, addScore));
        text_GoldSkull.transform.parent.gameObject.SetActive(true);
        GameManager.instance.goldSkullCount += goldSkullCount;
        QuestManager.instance.arrCurrentCount[(int)TYPE.GOLD_SKULL] += goldSkullCount;

        yield return new WaitForSeconds(2f);
        this.button.gameObject.SetActive(true);
    }

    /// <summary>
    /// Animates the score from score toward score + getScore, and the gain back down to 0, over
    /// about one second of frame time. The shown score never goes below 0.
    /// </summary>
    IEnumerator AddScoreCoroutine(int score, int getScore) {
        yield return new WaitForSeconds(1f);

        float t = 0f;
        while (t < 1f) {
            // With a score of 30 and a change of -50, values below 0 show as 0 along the way.
            int finalScore = Mathf.RoundToInt(Mathf.Lerp(score, score + getScore, t));
            if (finalScore <= 0) {
                finalScore = 0;
            }
            text_Score.text = finalScore.ToString();
            int get = Mathf.RoundToInt(Mathf.Lerp(getScore, 0, t));
            text_GetScore.text = getScore < 0 ? get.ToString() : string.Format("+{0}", get);
            t += Time.deltaTime;

            yield return null;
        }
        text_GetScore.text = string.Empty;
        // The final value is written exactly, because the loop can stop short of t = 1.
        if (score + getScore <= 0) {
            text_Score.text = "0";
        }
        else {
            text_Score.text = (score + getScore).ToString();
        }
    }
}
