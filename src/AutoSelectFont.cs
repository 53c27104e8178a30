/*
 * Picks the font for the text component on the same object from the system language: Korean gets
 * the Korean resources, any other language gets the English ones and a 10% smaller size. The first
 * instance to run Start loads the fonts from Resources into the static fields, and every later
 * instance reuses them. SetFont then looks for a legacy Text, then a TextMeshProUGUI, then a 3D
 * TextMeshPro, and sets up only the first one it finds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AutoSelectFont : MonoBehaviour {
    [Header("DEBUG")] public bool isEnglish;
    public static Font font = null;
    public static Font boldFont = null;
    public static Font dotFont = null;
    public bool isBold;
    public bool isDotFont;
    
    [Header("TextMeshPro")]
	public TMP_FontAsset tmpFont_ENG = null;
	public TMP_FontAsset tmpFont_KOR = null;

    [Space]
    [Header("English")]
    readonly string englishFontName = "Pixel Intv";
    readonly string englishBoldFontName = "Pixel Intv";
    
    [Header("Korean")]
    public string koreanFontName = "BMHANNA_11yrs_otf";

    private void Start() {
        // The fonts are static, so this null check loads them once for all instances. dotFont is
        // always the English resource, whatever the language.
        if (font == null) {
			dotFont = Resources.Load<Font>(englishFontName);

			if (Application.systemLanguage == SystemLanguage.Korean) {
				font = Resources.Load<Font>(koreanFontName);
				// Korean has no separate bold resource, so bold text reuses the regular Korean
				// font.
				boldFont = font;
			} else {
				font = Resources.Load<Font>(englishFontName);
				boldFont = Resources.Load<Font>(englishBoldFontName);
			}
        }

        SetFont();
    }

    private void SetFont() {
        Text text = GetComponent<Text>();

        if (text != null) {
            if (isDotFont) {
                // isBold takes priority over the dot font. In Korean that means a bold dot text
                // gets the Korean font.
                text.font = isBold ? boldFont : dotFont;
                
                if (Application.systemLanguage != SystemLanguage.Korean) {
                    // Text.fontSize is an int, so the cast truncates: 25 becomes 22 (from 22.5),
                    // while 30 becomes exactly 27.
                    text.fontSize = (int)(text.fontSize * 0.9f);
                }
            } else {
                text.font = isBold ? boldFont : font;

                if (Application.systemLanguage != SystemLanguage.Korean) {
                    text.fontSize = (int)(text.fontSize * 0.9f);
                }
            }
        } else {
            TextMeshProUGUI tmp = GetComponent<TextMeshProUGUI>();

            if (tmp != null) {
                // For TextMeshProUGUI, dot text always gets the English asset and is shrunk even
                // under Korean, unlike the legacy Text branch.
                if (isDotFont) {
                    tmp.font = tmpFont_ENG;
                    tmp.fontSize *= 0.9f;
                } else if (Application.systemLanguage == SystemLanguage.Korean) {
                    tmp.font = tmpFont_KOR;
                } else {
                    tmp.font = tmpFont_ENG;
                    tmp.fontSize *= 0.9f;
                }
            } else {
                // The 3D TextMeshPro case follows the same rules. If no text component is found,
                // nothing is changed.
                TextMeshPro tmpro = GetComponent<TextMeshPro>();
                
                if (tmpro != null) {
                    if (isDotFont) {
                        tmpro.font = tmpFont_ENG;
                        tmpro.fontSize = tmpro.fontSize * 0.9f;
                    } else if (Application.systemLanguage == SystemLanguage.Korean) {
                        tmpro.font = tmpFont_KOR;
                    } else {
                        tmpro.font = tmpFont_ENG;
                        tmpro.fontSize = tmpro.fontSize * 0.9f;
                    }
                }
            }
        }
    }
}
