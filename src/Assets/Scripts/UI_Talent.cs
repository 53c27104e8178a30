/*
 * Runs the talent screen: a two-page grid of talent slots, an info panel for the selected slot,
 * and a draw that spends one key to level up a random talent. Click_Gotcha picks the talent by
 * weighted chance and starts GotchaCoroutine. That coroutine blocks input, levels the talent at
 * once, scrolls to its page, plays a slowing roulette over that page's slots, lands on the winner
 * and shows a result popup with tinted particles. getNum carries the last selected or drawn slot,
 * so the Initialize broadcast after a draw reselects it. Horizontal drags or the page buttons
 * slide rt_content between the two pages.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UI_Talent : MonoBehaviour
{
    public RectTransform rt_content;
    public Button button_Get;

    [Header("Info")]
    public GameObject obj_Info;
    public GameObject obj_NoTalent;
    public Image image_Icon;
    public Text text_InfoName;
    public Text text_InfoLevel;
    public Text text_InfoType;
    public TextMeshProUGUI text_InfoValue;
    public TextMeshProUGUI text_InfoDiscription;

    [Header("Popup")]
    public Sprite[] arrSprite_Category;
    public GameObject obj_BlockInput;
    public GameObject obj_Popup;
    public Image image_Popup_Category;
    public Image image_Popup_Icon;
    public SpriteRenderer sr_Popup_Icon;
    public TextMeshProUGUI text_CategoryName;
    public TextMeshProUGUI text_TalentName;
    public TextMeshProUGUI text_TalentLevel;
    public TextMeshProUGUI text_TalentDiscription;
    public GameObject obj_Particle;
    public Color[] arrColor_ParticleColor;

    [Header("Page")]
    public Image[] arrImage_Page;

    /// <summary>
    /// Filled by Initialize in child order; the code treats index i as talent i everywhere.
    /// </summary>
    private UI_Talent_Slot[] arrUI_Talent_Slot;
    /// <summary>
    /// -1 until a slot is chosen; afterwards it is the slot that Initialize reselects.
    /// </summary>
    private int getNum = -1;

    private bool isPressed = false;
    private Vector2 pressedPos;

    private Coroutine coroutine_PageMove = null;
    private Coroutine crt_Gotcha = null;

    private void Update()
    {
        // Swipes are ignored while the draw animation has input blocked.
        if (!obj_BlockInput.activeSelf)
        {
            if (Input.GetMouseButtonDown(0) && !isPressed)
            {
                isPressed = true;
                pressedPos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isPressed = false;
            }
            else if (Input.GetMouseButton(0) && isPressed)
            {
                var pos = (Vector2)Input.mousePosition;

                // Every 200 pixels of drag turns one page: dragging left (start x greater than
                // current x) shows the right page, and resetting pressedPos lets a long drag
                // trigger again.
                if (Vector2.Distance(pos, pressedPos) > 200f)
                {
                    if (pressedPos.x > pos.x)
                    {
                        Click_RightButton();
                    }
                    else
                    {
                        Click_LeftButton();
                    }

                    pressedPos = pos;
                }
            }
        }

        // Pressing B sets the first particle system's color-over-lifetime maximum to red.
        if (Input.GetKeyDown(KeyCode.B))
        {
            var arrPs = obj_Particle.GetComponentsInChildren<ParticleSystem>();

            var cm = arrPs[0].colorOverLifetime;
            var mm = cm.color;
            mm.colorMax = Color.red;
            cm.color = mm;
        }
    }

    public void Initialize()
    {
        arrUI_Talent_Slot = GetComponentsInChildren<UI_Talent_Slot>();

        bool isSelected = false;
        // A previous selection wins; otherwise the first slot whose talent has a level above 0 is
        // shown, and with none the no-talent panel replaces the info panel.
        if (getNum >= 0)
        {
            Click_TalentButton(getNum);
            isSelected = true;
        }
        else
        {
            for (int i = 0; i < arrUI_Talent_Slot.Length; i++)
            {
                if (TalentManager.instance.GetLevel((TALENT)i) > 0)
                {
                    isSelected = true;

                    Click_TalentButton(i);

                    break;
                }
            }
        }

        obj_Info.SetActive(isSelected);
        obj_NoTalent.SetActive(!isSelected);

        // The draw button shows the key count and is usable only with at least one key.
        button_Get.interactable = (GameManager.instance.key > 0);

        button_Get.GetComponentInChildren<TextMeshProUGUI>().text = GameManager.instance.key.ToString();
    }

    public void Click_RightButton()
    {
        if (coroutine_PageMove != null)
        {
            StopCoroutine(coroutine_PageMove);
        }

        coroutine_PageMove = StartCoroutine(PageMoveCoroutine(false));
    }

    public void Click_LeftButton()
    {
        if (coroutine_PageMove != null)
        {
            StopCoroutine(coroutine_PageMove);
        }

        coroutine_PageMove = StartCoroutine(PageMoveCoroutine(true));
    }

    private IEnumerator PageMoveCoroutine(bool isLeftButton)
    {
        float t = 0f;

        // The left page sits at x 0 and the right page at x -1242; y stays fixed.
        var targetPos = new Vector2(isLeftButton ? 0f : -1242f, -12.25f);

        arrImage_Page[0].color = isLeftButton ? Color.white : Color.gray;
        arrImage_Page[1].color = isLeftButton ? Color.gray : Color.white;

        while (t < 1f)
        {
            // Each frame covers 8×deltaTime of the remaining distance, for one second, so the
            // slide eases out and stops near, not exactly on, the target; at 60 fps each frame
            // closes about 13% of the gap.
            rt_content.anchoredPosition = Vector2.Lerp(rt_content.anchoredPosition, targetPos, Time.deltaTime * 8f);

            t += Time.deltaTime;

            yield return null;
        }
    }

    public void Click_TalentButton(int slotNum)
    {
        getNum = slotNum;

        image_Icon.gameObject.SetActive(true);
        image_Icon.sprite = TalentManager.instance.GetIcon((TALENT)slotNum);
        text_InfoName.text = TalentManager.instance.GetName(slotNum);

        var level = TalentManager.instance.GetLevel((TALENT)slotNum);

        if (TalentManager.instance.IsMaxLevel((TALENT)slotNum))
        {
            text_InfoLevel.text = string.Format("Lv.MAX");
        }
        else
        {
            text_InfoLevel.text = string.Format("Lv.{0}", level);            
        }

        // GetValue is a fraction shown as a rounded-up percent, e.g. 0.123 becomes 13%.
        text_InfoValue.text = string.Format("{0}%", Mathf.CeilToInt(TalentManager.instance.GetValue((TALENT)slotNum) * 100f));
        
        // Slots 0–8 belong to the attack page and 9–17 to the utility page; the same split picks
        // the page and popup category in the draw.
        text_InfoType.text = JsonManager.instance.GetLanguageText(slotNum < 9 ? "TALENT_TYPE_ATTACK" : "TALENT_TYPE_UTILITY");

        text_InfoDiscription.text = TalentManager.instance.GetDiscription(slotNum);

        for (int i = 0; i < arrUI_Talent_Slot.Length; i++)
        {
            if (i == slotNum)
            {
                arrUI_Talent_Slot[i].Select();
            }
            else
            {
                arrUI_Talent_Slot[i].Deselect();
            }
        }
    }

    public void Click_Gotcha()
    {
        isPressed = false;

        var random = Random.value;

        var randomNum = -1;

        var totalBall = TalentManager.instance.totalBall;

        var ratio = 0f;

        // With no talent leveled yet, the draw is one of slots 6, 7 or 8, since Random.Range
        // excludes its upper int bound.
        if (TalentManager.instance.GetTotalLevel() == 0)
        {
            randomNum = Random.Range(6, 9);
        }
        else
        {
            // Order in which talents are tested. Each talent's ball weight over totalBall adds to
            // a running ratio, and the first talent whose ratio passes the roll wins. E.g. with
            // totalBall 100 and weights 10 and 20 for the first two non-max talents, a roll of
            // 0.25 passes 0.10 and then lands at 0.30 on the second.
            int[] arrTalent = new int[18] { 0, 1, 2, 9, 10, 11, 3, 4, 5, 12, 13, 14, 6, 7, 8, 15, 16, 17 };

            for (var i = 0; i < TalentManager.instance.defaultTalents.Length; i++)
            {
                // Max-level talents add no weight, so the running ratio can end below the roll;
                // then randomNum stays -1.
                if (!TalentManager.instance.IsMaxLevel((TALENT)arrTalent[i]))
                {
                    ratio += (float)TalentManager.instance.defaultTalents[arrTalent[i]].ball / (float)totalBall;

                    if (random < ratio)
                    {
                        randomNum = arrTalent[i];

                        break;
                    }
                }
            }
        }

        // When no talent was picked, no draw starts and no key is spent.
        if (randomNum >= 0)
        {
            if (crt_Gotcha != null)
            {
                StopCoroutine(crt_Gotcha);
            }

            crt_Gotcha = StartCoroutine(GotchaCoroutine(randomNum));
        }
    }

    private IEnumerator GotchaCoroutine(int num)
    {
        obj_BlockInput.SetActive(true);

        for (int j = 0; j < arrUI_Talent_Slot.Length; j++)
        {
            arrUI_Talent_Slot[j].Deselect();
        }

        float delay = 0.05f;
        int count = 0;
        UI_Talent_Slot beforeSelect = null;
        int random = -1;
        int beforeRandom = -1;
        bool isOnlyOne = false;
        bool isOnlyTwo = false;

        bool isLeft = num < 9;

        if (isLeft)
        {
            // Counts this page's talents below max before the draw's level-up: one or fewer skips
            // the roulette, and two restricts the decoy step.
            var belowMaxCount = 9;

            for (int i = 0; i < 9; i++)
            {
                if (TalentManager.instance.IsMaxLevel((TALENT)i))
                {
                    belowMaxCount--;
                }
            }

            if (belowMaxCount <= 1)
            {
                isOnlyOne = true;
            }

            isOnlyTwo = (belowMaxCount == 2);
        }
        else
        {
            var belowMaxCount = 9;

            for (int i = 9; i < 18; i++)
            {
                if (TalentManager.instance.IsMaxLevel((TALENT)i))
                {
                    belowMaxCount--;
                }
            }

            if (belowMaxCount <= 1)
            {
                isOnlyOne = true;
            }

            isOnlyTwo = (belowMaxCount == 2);
        }

        // Key and level change before any animation, so the result stands even if the coroutine is
        // stopped later.
        GameManager.instance.key--;

        TalentManager.instance.TalentLevelUp(num);

        if (!isLeft)
        {
            // -500 lies between the two page positions (0 and -1242) and tells which page is
            // showing; a page change gets half a second to slide.
            if (rt_content.anchoredPosition.x > -500f)
            {
                Click_RightButton();

                yield return new WaitForSeconds(0.5f);
            }
        }
        else if (isLeft)
        {
            if (rt_content.anchoredPosition.x < -500f)
            {
                Click_LeftButton();

                yield return new WaitForSeconds(0.5f);
            }
        }

        if (!isOnlyOne)
        {
            while (count < 30)
            {
                if (beforeSelect != null)
                {
                    beforeSelect.Deselect();
                }

                do
                {
                    do
                    {
                        // Picks a slot on the drawn talent's page, never the one just lit, and
                        // only the winner or a talent below max; this needs at least two
                        // candidates, which isOnlyOne guarantees by skipping the roulette
                        // otherwise.
                        random = isLeft ? Random.Range(0, 9) : Random.Range(9, 18);
                    }
                    while (random == beforeRandom || random < 0);
                }
                while (num != random && TalentManager.instance.IsMaxLevel((TALENT)random));

                beforeRandom = random;

                arrUI_Talent_Slot[random].Select();

                SoundManager.instance.Play("named_artillery_timer");

                beforeSelect = arrUI_Talent_Slot[random];

                // 30 ticks: the first 20 come every 0.05 s, then each delay grows by between 0.025
                // and 0.115 s, e.g. 0.075 s at tick 20 and 0.11 s at tick 21, so the roulette
                // slows before stopping.
                if (count >= 20)
                {
                    delay += Mathf.Lerp(0.025f, 0.125f, (count - 20) / 10f);
                }

                count++;

                yield return new WaitForSeconds(delay);
            }

            // About a third of the time a decoy slot other than the winner is lit for a second. It
            // is skipped when only two talents qualify and the last one lit is not the winner,
            // because then no other candidate exists.
            if (Random.value < 0.333f && !(isOnlyTwo && beforeRandom != num))
            {
                if (beforeSelect != null)
                {
                    beforeSelect.Deselect();
                }

                do
                {
                    do
                    {
                        random = isLeft ? Random.Range(0, 9) : Random.Range(9, 18);
                    }
                    while (random == beforeRandom || random < 0 || random == num);
                }
                while (num != random && TalentManager.instance.IsMaxLevel((TALENT)random));

                arrUI_Talent_Slot[random].Select();

                SoundManager.instance.Play("named_artillery_timer");

                beforeSelect = arrUI_Talent_Slot[random];

                yield return new WaitForSeconds(1f);
            }
        }

        if (beforeSelect != null)
        {
            beforeSelect.Deselect();
        }

        // The drawn slot is always lit last, also when the roulette was skipped.
        arrUI_Talent_Slot[num].Select();

        SoundManager.instance.Play("named_artillery_timer");

        getNum = num;

        yield return new WaitForSeconds(1f);

        // Calls Initialize on this component and on every child that has one, refreshing slot
        // levels and, through getNum, reselecting the drawn talent.
        transform.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);

        obj_BlockInput.SetActive(false);

        image_Popup_Category.sprite = arrSprite_Category[num < 9 ? 0 : 1];
        text_CategoryName.text = JsonManager.instance.GetLanguageText(num < 9 ? "TALENT_TYPE_ATTACK" : "TALENT_TYPE_UTILITY");
        sr_Popup_Icon.sprite = TalentManager.instance.defaultTalents[num].icon;
        text_TalentName.text = TalentManager.instance.GetName(num);
        // Read after TalentLevelUp, so the popup shows the new level.
        text_TalentLevel.text = TalentManager.instance.IsMaxLevel((TALENT)num) ? "Lv.MAX" : string.Format("Lv.{0}", TalentManager.instance.GetLevel((TALENT)num));
        text_TalentDiscription.text = TalentManager.instance.GetDiscription(num);
        obj_Popup.SetActive(true);

        var arrPs = obj_Particle.GetComponentsInChildren<ParticleSystem>();

        var cm = arrPs[0].colorOverLifetime;
        var mm = cm.color;
        // These six slots tint the particles with the second color and play a different sound; all
        // others use the first color.
        if (num == 6 || num == 7 || num == 8 || num == 15 || num == 16 || num == 17)
        {
            Color c = arrColor_ParticleColor[1];

            mm.colorMax = c;
            arrPs[1].startColor = c;
            // The third particle system gets the same color at half alpha.
            c.a = 0.5f;
            arrPs[2].startColor = c;

            SoundManager.instance.Play("ui_reward_legendary_hell_item");
        }
        else
        {
            Color c = arrColor_ParticleColor[0];

            mm.colorMax = c;
            arrPs[1].startColor = c;
            c.a = 0.5f;
            arrPs[2].startColor = c;

            SoundManager.instance.Play("ui_inventory_dice_bighit");
        }
        cm.color = mm;
    }
}
