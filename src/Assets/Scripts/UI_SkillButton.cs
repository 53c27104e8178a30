/*
 * Drives one skill button of the in-game HUD: up to three bubbles show stored charges, three gauge
 * images show progress toward the next charge, and the button can be pressed only while at least
 * one charge is stored. Initialize runs at each game start and PvP game start. It resets
 * everything and shows as many bubbles as the grade of the equipment that matches type, with a
 * lock for NORMAL grade. During play, SetBubbleAndGage pushes charge state in, SetEnable gates the
 * button without losing that state, and Charge plays the charge animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SkillButton : MonoBehaviour
{
    public enum SKILLBUTTON
    {
        DASH = 0,
        DEFFENSE = 1,
        ATTACK = 2
    }

    public SKILLBUTTON type;

    [Header("Button")]
    public Button button;

    [Header("Gage")]
    public Image[] arrImage_Gage;
    public Sprite[] arrSprite_Gage;

    [Header("Icon")]
    public Image image_Icon;
    public Sprite[] arrSprite_Icon;

    [Header("Bubble")]
    public Image[] arrImage_Bubble;
    public Sprite[] arrSprite_Bubble;

    [Header("Lock")]
    public GameObject obj_Lock;

    [Header("Charge Animator")]
    public Animator ani_Charge;

    /// <summary>
    /// Last count passed to SetBubbleAndGage; SetEnable reads it so re-enabling never unlocks a
    /// button with no charge.
    /// </summary>
    private int bubbleCount = 0;

    private void Awake()
    {
        GameManager.instance.event_GameStart += Initialize;
        GameManager.instance.event_PvPGameStart += Initialize;
    }

    public void Initialize()
    {
        bubbleCount = 0;
        button.interactable = false;

        arrImage_Gage[0].fillAmount = 0f;
        arrImage_Gage[1].fillAmount = 0f;
        arrImage_Gage[2].fillAmount = 0f;

        arrImage_Bubble[0].sprite = arrSprite_Bubble[0];
        arrImage_Bubble[1].sprite = arrSprite_Bubble[0];
        arrImage_Bubble[2].sprite = arrSprite_Bubble[0];

        switch (type)
        {
            case SKILLBUTTON.DASH:
                for (int i = 0; i < arrImage_Bubble.Length; i++)
                {
                    // One bubble per grade step: if the grade's integer value is 2, bubbles 0 and
                    // 1 are enabled and bubble 2 is hidden.
                    arrImage_Bubble[i].enabled = (i < (int)InventoryManager.instance.equipedArmor.grade);
                }
                obj_Lock.SetActive(InventoryManager.instance.equipedArmor.grade == ITEM_GRADE.NORMAL);
                break;

            case SKILLBUTTON.DEFFENSE:
                for (int i = 0; i < arrImage_Bubble.Length; i++)
                {
                    arrImage_Bubble[i].enabled = (i < (int)InventoryManager.instance.equipedShield.grade);
                }
                obj_Lock.SetActive(InventoryManager.instance.equipedShield.grade == ITEM_GRADE.NORMAL);
                break;

            case SKILLBUTTON.ATTACK:
                for (int i = 0; i < arrImage_Bubble.Length; i++)
                {
                    arrImage_Bubble[i].enabled = (i < (int)InventoryManager.instance.equipedWeapon.grade);
                }
                obj_Lock.SetActive(InventoryManager.instance.equipedWeapon.grade == ITEM_GRADE.NORMAL);
                break;
        }
    }

    public void SetBubbleAndGage(int bubbleCount, float gage)
    {
        this.bubbleCount = bubbleCount;

        for (int i = 0; i < arrImage_Bubble.Length; i++)
        {
            // Sprite 1 marks a stored charge and sprite 0 an empty slot; with bubbleCount 2,
            // bubbles 0 and 1 get sprite 1.
            arrImage_Bubble[i].sprite = arrSprite_Bubble[i < bubbleCount ? 1 : 0];
        }

        if (bubbleCount < 3)
        {
            // The gauge at index bubbleCount is the one filling; e.g. bubbleCount 1 and gage 0.4
            // set gauge 1 to 0.4, and the branch below sets gauge 0 full.
            arrImage_Gage[bubbleCount].fillAmount = gage;

            if (bubbleCount == 0)
            {
                arrImage_Gage[1].fillAmount = 0f;
                arrImage_Gage[2].fillAmount = 0f;
            }
            else if (bubbleCount == 1)
            {
                arrImage_Gage[0].fillAmount = 1f;
            }
            else if (bubbleCount == 2)
            {
                arrImage_Gage[0].fillAmount = 0f;
                arrImage_Gage[1].fillAmount = 1f;
            }
        }
        else
        {
            // At three or more charges only gauge 2 is forced full; gauges 0 and 1 keep whatever
            // they last held.
            arrImage_Gage[2].fillAmount = 1f;
        }

        button.interactable = (bubbleCount > 0);
    }

    public void SetEnable(bool enable)
    {
        if (enable)
        {
            button.interactable = (bubbleCount > 0);
        }
        else
        {
            button.interactable = false;
        }
    }

    public void Charge()
    {
        ani_Charge.SetTrigger("Charge");
    }
}
