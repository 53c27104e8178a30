/*
 * Replaces the text of the first text component found under this object with the localized string
 * for key, once at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_SetLanguage : MonoBehaviour {
    public string key;

    /// <summary>
    /// Searches legacy Text first, then TextMeshProUGUI, then TextMeshPro, and sets only the first
    /// one it finds.
    /// </summary>
    private void Start() {
        Text text = GetComponentInChildren<Text>();
        if (text != null) {
            text.text = JsonManager.instance.GetLanguageText(key);
            return;
        }

        TextMeshProUGUI textmesh = GetComponentInChildren<TextMeshProUGUI>();
        if (textmesh != null) {
            textmesh.text = JsonManager.instance.GetLanguageText(key);
            return;
        }

        TextMeshPro textmeshPro = GetComponentInChildren<TextMeshPro>();
        if (textmeshPro != null) {
            textmeshPro.text = JsonManager.instance.GetLanguageText(key);
            return;
        }
    }
}
