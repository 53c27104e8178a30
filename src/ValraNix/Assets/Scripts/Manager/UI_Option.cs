using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Option : MonoBehaviour
{
    public GameObject obj_Credits;
    public GameObject obj_ShowDamageOn;
    public GameObject obj_VibeOn;

    private bool isInGame;

    public void Show(bool isInGame)
    {
        this.isInGame = isInGame;

        obj_Credits.SetActive(false);
        obj_ShowDamageOn.SetActive(ObscuredPrefs.GetBool("Show_Damage", true));
        obj_VibeOn.SetActive(ObscuredPrefs.GetBool("Vibe", true));
        gameObject.SetActive(true);
    }

    public void Close()
    {
        obj_Credits.SetActive(false);

        // opened during a run: undo UIManager.Click_Pause
        if (isInGame)
        {
            UIManager.instance.Click_Resume();
        }

        gameObject.SetActive(false);
    }

    public void Click_CloudSave()
    {
        SaveLoadManager.instance.RequestSave(ShowTime("saved_at"), ShowNotConnected);
    }

    public void Click_CloudSaveTime()
    {
        SaveLoadManager.instance.RequestGetSaveTime(ShowTime("saved_at"), ShowNotConnected);
    }

    // the server keeps the time of this load; SaveLoadManager then reloads Main with the loaded data
    public void Click_CloudLoad()
    {
        SaveLoadManager.instance.RequestLoad(data => SaveLoadManager.instance.RequestSetLoadTime(null), ShowNotConnected);
    }

    public void Click_CloudLoadTime()
    {
        SaveLoadManager.instance.RequestGetLoadTime(ShowTime("loaded_at"), ShowNotConnected);
    }

    public void Click_ShowDamage()
    {
        Flip("Show_Damage", obj_ShowDamageOn);
    }

    public void Click_Vibe()
    {
        Flip("Vibe", obj_VibeOn);
    }

    private System.Action<Dictionary<string, object>> ShowTime(string key)
    {
        return data => UIManager.instance.ShowPopupMessage(data[key].ToString());
    }

    private void ShowNotConnected()
    {
        UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("INTERNET_NOT_CONNECTED"));
    }

    // turns the setting over and shows its state on the toggle's checkmark
    private void Flip(string key, GameObject obj_On)
    {
        bool isOn = !ObscuredPrefs.GetBool(key, true);
        ObscuredPrefs.SetBool(key, isOn);
        obj_On.SetActive(isOn);
    }
}
