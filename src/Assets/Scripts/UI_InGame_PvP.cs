/*
 * Shows PvP status for the player and the AI: HP as a row of pips and a fill gauge for each side,
 * set from outside through these methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_InGame_PvP : MonoBehaviour {
    [Header("HP")]
    public GameObject[] arrObj_Player_HP;
    public GameObject[] arrObj_AI_HP;

    [Header("Guage")]
    public Image image_AI_Guage;
    public Image image_Player_Guage;

    [Header("Animator")]
    public Animator ani_Spawn_PlayerFloor;
    public Animator ani_Spawn_AIFloor;
    public Animator ani_Icon_Named;

    public void SetPlayerHP(int hp) {
        // Pips with an index below hp are shown, so hp 2 with four pips shows the first two.
        for (int a = 0; a < arrObj_Player_HP.Length; a++) {
            arrObj_Player_HP[a].SetActive(a < hp);
        }
    }

    public void SetAIHP(int hp) {
        for (int a = 0; a < arrObj_AI_HP.Length; a++) {
            arrObj_AI_HP[a].SetActive(a < hp);
        }
    }

    public void SetGuage(bool isAI, float current, float max) {
        // A current value of zero is drawn as a full gauge.
        if (current == 0f)
            current = max;

        if (isAI) {
            image_AI_Guage.fillAmount = current / max;
        } else {
            image_Player_Guage.fillAmount = current / max;
        }
    }
}
