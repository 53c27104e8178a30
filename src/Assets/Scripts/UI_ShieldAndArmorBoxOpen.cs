/*
 * Sets a box's icon and fills its stack bar to (currentCount + addCount) / maxCount. For example,
 * 3 + 2 out of 10 gives 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ShieldAndArmorBoxOpen : MonoBehaviour {
    public Image image_Icon;
    public Image image_Stack;

    public void Set(Sprite icon, int level, int currentCount, int maxCount, int addCount) {
        image_Icon.sprite = icon;
        image_Stack.fillAmount = (float)(currentCount + addCount) / (float)maxCount;
    }
}
