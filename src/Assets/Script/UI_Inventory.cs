/*
 * Drives the inventory screen: it copies the weapon list, the shield and armor sets, pets and PvP
 * trophies from InventoryManager into slots and a shared info panel. It also runs the weapon
 * actions: equip, enchant, dismantle, stat reroll and level-up. Equipped indices are kept in
 * ObscuredPrefs and reloaded by Initialize on every enable, after a dismantle and after a slot
 * purchase, and the selection (selectedItem and the selected indices) starts out equal to them.
 * Slot clicks move the selection, SetInfo redraws the panel, and the three cost caches are
 * recomputed so the Callback_ methods spend the value last shown. While an action panel is open
 * the blind overlay hides the character, and DisableBlind closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class UI_Inventory : MonoBehaviour
{
    [Header("Tab")]
    public GameObject[] arrObj_Tab;
    /// <summary>
    /// Parallel to the tab pages. SetTabBG gives the active one sprite_TabOn and every other one
    /// sprite_TabOff.
    /// </summary>
    public Image[] arrImage_Tab;
    public Sprite sprite_TabOn;
    public Sprite sprite_TabOff;
    [Header("-- Bottom Button")]
    public Button button_Reinforcement;
    public Button button_Disassemble;
    public Button button_Destroy_Popup;
    public Button button_Enchant_Popup;
    /// <summary>
    /// Click_Tab shows this group only for tab 0. The shield-and-armor group below is shown for
    /// every tab above 0, pet and PvP included, and Callback_AddBox reads a Button component from
    /// it.
    /// </summary>
    public GameObject obj_WeaponButtons;
    public GameObject obj_ShieldAndArmorButtons;

    /// <summary>
    /// Multiplier per grade index for the reroll price in SetRerollNeedSkull. It has six entries,
    /// so the grade cast to int must stay below 6.
    /// </summary>
    private readonly float[] arrGradeFactor = { 1f, 1.2f, 1.5f, 2f, 3f, 4f };
    /// <summary>
    /// Rich-text colour per grade index, inserted into color tags around grade names in the level
    /// line and in the dismantle confirmation popup.
    /// </summary>
    private readonly string[] arrGradeColorHex = { "#0088FFFF", "#A600FFFF", "#FF8400FF", "#E91000FF", "#16BD00FF", "#FFF8D4FF" };
    [Space]
    public Color[] arrColor_Grade;

    /// <summary>
    /// Current tab, set by Click_Tab from the tab index. Click_EquipButton, Click_Enchant,
    /// Click_Destroy, Callback_AddBox and the info setters read it to decide which item family an
    /// action or panel applies to.
    /// </summary>
    public INVENTORY_STATE state;

    /// <summary>
    /// Raised by Click_Enchant, Click_Destroy, Click_Reroll and Click_LevelUp together with hiding
    /// obj_Character. DisableBlind lowers it again.
    /// </summary>
    public GameObject obj_Blind;
    public GameObject obj_Info;
    [Header("Info")]
    public Text text_InfoName;
    public Image image_InfoIcon;
    public Text text_InfoEnchant;
    public Text text_InfoType; // 무기/방패 타입
    // TMP
    public TextMeshProUGUI text_InfoPower; // 위력도
    public TextMeshProUGUI text_InfoDamage; // 대미지
    public Text text_InfoItemLevel; // 레벨, 등급
    public TextMeshProUGUI text_InfoSkill; // 패시브스킬
    public TextMeshProUGUI text_InfoCritical; // 크리티컬
    public RectTransform ts_equiped; // 착용중 여부
    public Image image_InfoIconBG;
    public Text text_InfoShieldAndArmorSkill;
    /// <summary>
    /// SetInfo hides every entry and then shows one per passive of the shown shield or armor. Its
    /// length must therefore cover the longest passive list, and the percent tables allow three.
    /// </summary>
    public Text[] arrText_InfoShieldAndArmorPassiveSkill;

    [Header("Weapon")]
    public UI_Inventory_Weapon_Slot[] arrWeaponSlot;
    /// <summary>
    /// Indexed by grade, both for the slot backgrounds and for the info panel background.
    /// </summary>
    public Sprite[] arrSprite_WeaponSlotIconBG;
    /// <summary>
    /// Lock overlays. The first InventoryUnlockCount entries are hidden, and only the entry at that
    /// count can be bought.
    /// </summary>
    public Button[] arrButton_WeaponUnlock;

    [Header("Shield")]
    public Button[] arrButtonShieldSlot;
    /// <summary>
    /// Indexed by grade. ShieldFrameFill fills each frame by the share of that grade's shields
    /// whose level is above zero, and index 3 is set separately from the last shield.
    /// </summary>
    public Image[] arrImage_ShieldTierFrame;
    /// <summary>
    /// Each icon is shown once the frame with the same index reaches a full fill.
    /// </summary>
    public GameObject[] arrObj_ShieldTierFillIcon;

    [Header("Armor")]
    public Button[] arrButtonArmorSlot;
    public Image[] arrImage_ArmorTierFrame;
    public GameObject[] arrObj_ArmorTierFillIcon;
    /// <summary>
    /// Percent values substituted into the armor passive texts, read at row armor.num − 1 and
    /// column passive index. With eleven rows and three columns, SetInfo needs armor.num between 1
    /// and 11 and at most three passives.
    /// </summary>
    private readonly int[,] arrArmorPassivePercent = new int[,] { { 10, 0, 0    }, { 10, 0, 0    }, { 10, 0, 0  }, { 15, 0, 0   }, { 25, 0, 0   },
                                                                 { 25, 0, 0   }, { 25, 0, 0   }, { 50, 10, 0 }, { 50, 10, 0 }, { 50, 10, 0 }, { 100, 10, 0 } };
    /// <summary>
    /// Shield counterpart of the armor table, with the same indexing and the same bounds on
    /// shield.num and the passive count.
    /// </summary>
    private readonly int[,] arrShieldPassivePercent = new int[,] { { 50, 0, 0 }, { 10, 0, 0   }, { 3, 0, 0   }, { 10, 0, 0   }, { 100, 0, 0   },
                                                                   { 20, 0, 0 }, { 6, 0, 0   }, { 200, 10, 0}, { 30, 10, 0 }, { 10, 10, 0  }, { 40, 300, 15 } };

    public GameObject obj_WeaponInfo;
    public GameObject obj_ShieldAndArmorInfo;
    [Header("Pet")]
    public UI_Pet[] arrPet;
    /// <summary>
    /// Pet shown in the pet panel. Initialize resets it to 0 and Click_PetSlot updates it.
    /// </summary>
    private int currentSelectPetNum;
    public GameObject obj_PetInfo;
    public Image image_Pet_Info_Icon_Left;
    public Image image_Pet_Info_Icon_Left_Frame;
    public TextMeshProUGUI text_Pet_Info_Name;
    public TextMeshProUGUI text_Pet_Info_Subtitle;
    public TextMeshProUGUI text_Pet_Info_Discription;
    public Image image_Pet_Info_Icon_Right;
    public Sprite[] arrSprite_Pet_Icon;
    public Sprite[] arrSprite_Pet_Icon_Frame; // Infobox 좌측에 표시되는 아이콘, 색상만 다르고 모양은 같은 프레임 3개
    public Sprite[] arrSprite_Pet_Icon_Right; // Infobox 우측 중앙에 표시되는 로리 창 안에 넣은 전체 이미지 3개

    public Text text_DevilPower; // + 악마력

    [Header("PvP")]
    public UI_PvP_Slot[] arrPvP;
    /// <summary>
    /// Trophy shown in the PvP panel. It starts on the equipped trophy, or on slot 0 when none is
    /// equipped.
    /// </summary>
    private int currentSelectPvPNum;
    [Space]
    public TextMeshProUGUI text_PvPInfo_Name;
    public TextMeshProUGUI text_PvPInfo_DP;
    public Image image_PvP_Info_Icon;
    public Image image_PvP_Info_Icon_Frame;
    public Sprite[] arrSprite_PvP_Icon;
    public Sprite[] arrSprite_PvP_Icon_Frame;

    /// <summary>
    /// Loaded from PvP_Equip_Num in Initialize, where -1 means no trophy is equipped. Click_PvPSlot
    /// writes the pref directly, so this copy catches up on the next Initialize.
    /// </summary>
    public int currentEquipPvPNum;
    /// <summary>
    /// Devil-power bonus fraction per trophy. GetBonusDevilPower adds each entry whose trophy flag
    /// is set, and the slot labels show each one as a whole percent, for example 0.06 → 6.
    /// </summary>
    public readonly float[] bonusDevil = { .02f, .03f, .04f, .06f, .08f, .1f };

    public GameObject obj_PvPInfo;

    [Header("Character Parts")]
    public GameObject obj_Character;
    /// <summary>
    /// Preview sprites filled by SetInventoryCharacterParts from the equipped weapon, shield and
    /// armor.
    /// </summary>
    public SpriteRenderer srWeapon;
    public SpriteRenderer srShield;
    public SpriteRenderer srHead;
    public SpriteRenderer srBody;
    public SpriteRenderer srLegL;
    public SpriteRenderer srLegR;

    [Header("In Inventory")]
    public GameObject obj_blind;
    /// <summary>
    /// Each Click_ action opens one of these panels, and DisableBlind closes all of them.
    /// </summary>
    public GameObject obj_Enchant;
    public GameObject obj_Destroy;
    public GameObject obj_Reroll;
    public GameObject obj_LevelUp;

    /// <summary>
    /// Header shown over an open action panel. text_Title receives the localized action name.
    /// </summary>
    public GameObject obj_Title;

    public Text text_Title;

    // Weapon
    private Item selectedItem;
    /// <summary>
    /// Indices into listItem, listShield and listArmor for the highlighted slot of each family.
    /// </summary>
    private int selectedWeaponNum;
    private int selectedShieldNum;
    private int selectedArmorNum;
    [SerializeField]
    private int equipedWeaponNum;
    private int equipedShieldNum;
    private int equipedArmorNum;
    /// <summary>
    /// Looks the weapon up by index on every read. It therefore follows list removals only when
    /// equipedWeaponNum has been adjusted first.
    /// </summary>
    private Weapon equipedWeapon
    {
        get
        {
            return InventoryManager.instance.listItem[equipedWeaponNum] as Weapon;
        }
    }

    // Weapon Enchant
    private int enchantNeedSoul;

    // Weapon Destroy
    private int destroyGetSoul;
    [Header("Destroy Checkbox")]
    public Image image_DestroyCheckbox;
    public Sprite[] arrSprite_DestroyCheckbox; // 0:off 1:on

    // Weapon Reroll
    private int rerollNeedSkull;

    public UI_ShieldAndArmorBoxOpen boxOpen;

    [Header("Reroll Guage")]
    public Image image_DamageGuage;
    public Image image_CriticalGuage;
    public Button button_Reroll_Skull;
    public Button button_Reroll_GoldSkull;
    public GameObject obj_Reroll_Damage_Effect;
    public GameObject obj_Reroll_Critical_Effect;
    public TextMeshProUGUI text_Reroll_Damage_Max;
    public TextMeshProUGUI text_Reroll_Critical_Max;

    [Header("BigHit")]
    public Image image_BigHitBackground;
    public GameObject obj_BigHit;
    public Button button_BigHit;
    public Image image_BigHit;
    public Sprite sprite_BigHit_Destroy;
    public Sprite sprite_BigHit_Enchant;
    public TextMeshProUGUI text_BigHitTitle;
    public TextMeshProUGUI text_BigHitCount;
    public TextMeshProUGUI text_BigHitDescription;
    public Transform ts_Forward; // 무기 강화 빅히트 연출 나올때 무기 아이콘과 + NN을 제일 위에 출력히기 위해 부모를 바꿈

    /// <summary>
    /// Raised by RefreshShieldAndArmorTab so that listeners can rebuild the shield and armor
    /// buttons after a change.
    /// </summary>
    public UnityEngine.Events.UnityEvent event_InitializeShieldButtons;
    public UnityEngine.Events.UnityEvent event_NonSelectShieldButtons;

    public UnityEngine.Events.UnityEvent event_InitializeArmorButtons;
    public UnityEngine.Events.UnityEvent event_NonSelectArmorButtons;

    [Space]
    public Text text_DestroyGetSoul;
    public Text text_DestroyGetSoulWithAD;

    private bool isInitialized;
    /// <summary>
    /// Set in Awake. OnEnable requires it before reparenting the slot parts.
    /// </summary>
    private bool isAwake;

    #region Unity function

    /// <summary>
    /// Unity runs Awake before the first OnEnable of the same object, so the flag is already set
    /// when OnEnable first checks it.
    /// </summary>
    private void Awake()
    {
        isAwake = true;
    }

    /// <summary>
    /// Each time the inventory opens, it reparents the slot parts (outside the tutorial) and
    /// rebuilds the whole screen from saved state. Any in-memory selection is discarded on reopen.
    /// </summary>
    private void OnEnable()
    {
        if (isAwake && !UIManager.instance.isTutorial)
        {
            SetWeaponSlotParent();
        }
        Initialize();
    }
    #endregion

    #region Function

    /// <summary>
    /// Rebuilds the screen from the saved prefs and InventoryManager. It restores the equipped
    /// indices, resets the selections to them, redraws every slot family, the unlock buttons, pets
    /// and trophies, and recomputes the three cached costs.
    /// </summary>
    public void Initialize()
    {
        // Each selection starts on the equipped item. selectedWeaponNum must be set before
        // Click_Tab(0), which reads listItem[selectedWeaponNum].
        equipedWeaponNum = ObscuredPrefs.GetInt("EquipedWeaponNum", 0);
        selectedWeaponNum = equipedWeaponNum;
        equipedShieldNum = ObscuredPrefs.GetInt("EquipedShieldNum", 0);
        selectedShieldNum = equipedShieldNum;
        equipedArmorNum = ObscuredPrefs.GetInt("EquipedArmorNum", 0);
        selectedArmorNum = equipedArmorNum;
        currentSelectPetNum = 0;

        // Switches to tab 0 and shows the selected weapon. It also sets state, which the SetInfo
        // calls below use to pick the visible info sub-panel.
        Click_Tab(0);

        obj_Blind.SetActive(false);

        obj_Enchant.SetActive(false);
        obj_Destroy.SetActive(false);
        obj_Reroll.SetActive(false);

        obj_Title.SetActive(false);

        // Set before EquipedSlot runs, because each EquipedSlot call redraws the info panel with
        // its own family's item. The SetInfo(selectedItem) below restores the weapon view after
        // the armor call drew last.
        selectedItem = equipedWeapon;

        SelectSlot(ITEM_TYPE.WEAPON, selectedWeaponNum);
        EquipedSlot(ITEM_TYPE.WEAPON, equipedWeaponNum);

        SelectSlot(ITEM_TYPE.SHIELD, selectedShieldNum);
        EquipedSlot(ITEM_TYPE.SHIELD, equipedShieldNum);

        SelectSlot(ITEM_TYPE.ARMOR, selectedArmorNum);
        EquipedSlot(ITEM_TYPE.ARMOR, equipedArmorNum);

        SetInfo(selectedItem);

        // The unlock price grows by 1000 per purchase within 1000..5000: count 0 costs 1000, count
        // 2 costs 3000, and count 4 or more costs 5000. Callback_Buy_Inventory uses the same
        // formula at confirmation.
        int unlockCount = ObscuredPrefs.GetInt("InventoryUnlockCount", 0);
        int cost = Mathf.Clamp(1000 * (unlockCount + 1), 1000, 5000);
        for (int i = 0; i < arrButton_WeaponUnlock.Length; i++)
        {
            // Buttons below the unlock count are hidden as bought. Of the rest, only the one at
            // index unlockCount is clickable, and only while gold skulls cover the price; child 0
            // is shown only on that button.
            arrButton_WeaponUnlock[i].gameObject.SetActive(i >= unlockCount);
            arrButton_WeaponUnlock[i].interactable = i == unlockCount && GameManager.instance.goldSkullCount >= cost;
            arrButton_WeaponUnlock[i].transform.GetChild(0).gameObject.SetActive(i == unlockCount);
        }

        // Slots beyond the weapon count are blanked and disabled. Filled slots get the grade
        // background, the icon at native size, and a +N label only when enchanted.
        for (int i = 0; i < arrWeaponSlot.Length; i++)
        {
            if (i < InventoryManager.instance.listItem.Count)
            {
                Weapon weapon = InventoryManager.instance.listItem[i] as Weapon;

                arrWeaponSlot[i].image_IconBG.enabled = true;
                arrWeaponSlot[i].image_IconBG.sprite = arrSprite_WeaponSlotIconBG[(int)weapon.grade];
                arrWeaponSlot[i].image_Icon.sprite = weapon.icon;
                arrWeaponSlot[i].image_Icon.SetNativeSize();
                arrWeaponSlot[i].button.interactable = true;
                arrWeaponSlot[i].image_Icon.enabled = true;
                if (weapon.enchant > 0)
                {
                    arrWeaponSlot[i].text_Enchant.text = string.Format("+{0}", weapon.enchant);
                }
                else
                {
                    arrWeaponSlot[i].text_Enchant.text = string.Empty;
                }
            }
            else
            {
                arrWeaponSlot[i].button.interactable = false;
                arrWeaponSlot[i].image_Icon.enabled = false;
                arrWeaponSlot[i].image_IconBG.enabled = false;
                arrWeaponSlot[i].text_Enchant.text = string.Empty;
            }
        }

        ShieldFrameFill();
        ArmorFrameFill();

        #region Pet
        // Pet slots are keyed by index: PET_NAME_i, PET_SUBTITLE_i and colour i.
        for (int i = 0; i < arrPet.Length; i++)
        {
            arrPet[i].Select(i == 0);

            arrPet[i].SetText(JsonManager.instance.GetLanguageText(string.Format("PET_NAME_{0}", i)),
                              JsonManager.instance.GetLanguageText(string.Format("PET_SUBTITLE_{0}", i)));

            arrPet[i].SetColor(i);
        }
        #endregion

        #region PvP
        currentEquipPvPNum = ObscuredPrefs.GetInt("PvP_Equip_Num", -1);
        // -1 (no trophy equipped) falls back to selecting the first slot.
        if (currentEquipPvPNum < 0)
        {
            currentSelectPvPNum = 0;
        }
        else
        {
            currentSelectPvPNum = currentEquipPvPNum; // 마지막으로 장착했던 트로피가 있으면 현재 선택한 트로피도 마지막으로 장착한 트로피로
        }

        for (int i = 0; i < arrPvP.Length; i++)
        {
            arrPvP[i].Select(i == currentSelectPvPNum);

            // Each trophy shows its localized name, the value 600 × (i + 1) that also names its
            // reward flag, and its bonus as a rounded percent. Slot 3, for example, shows 2400 and
            // 6.
            arrPvP[i].SetText(JsonManager.instance.GetLanguageText(string.Format("PVP_REWARD_NAME_{0}", i)), 600 * (i + 1), Mathf.RoundToInt(bonusDevil[i] * 100));

            arrPvP[i].SetColor(i);

            arrPvP[i].SetEquip(i == currentEquipPvPNum);
        }
        #endregion

        // Disabled because the selection at this point is the equipped weapon. Click_WeaponSlot
        // enables it when a different weapon is picked.
        button_Disassemble.interactable = false;

        obj_Blind.SetActive(false);
        obj_Character.SetActive(true);

        // These caches read selectedItem, which at this point is the equipped weapon set above.
        SetEnchantNeedSoul();
        SetDestroyGetSoul();
        SetRerollNeedSkull();

        SetDevilPower();
    }

    /// <summary>
    /// Moves each slot's icon and equip marker, and always its enchant label, under ts_Forward.
    /// Assigning transform.parent keeps world positions, so the parts stay in place on screen while
    /// drawing in ts_Forward's order. The parent check skips slots that were already moved.
    /// </summary>
    public void SetWeaponSlotParent()
    {
        for (int i = 0; i < arrWeaponSlot.Length; i++)
        {
            if (arrWeaponSlot[i].image_Icon.transform.parent != ts_Forward && UIManager.instance.isTutorial == false)
            {
                // 골드, 소울 획득시 이펙트를 보여주기 위해 무기아이콘을 ts_Forward의 하위로 위치시킴, 이펙트를 무기 이미지 이후에 출력하면 이펙트가 가려짐.
                arrWeaponSlot[i].image_Icon.transform.parent = ts_Forward;

                arrWeaponSlot[i].obj_Equip.transform.parent = ts_Forward;
            }
        }

        for (int i = 0; i < arrWeaponSlot.Length; i++)
        {
            arrWeaponSlot[i].text_Enchant.transform.parent = ts_Forward;
        }
    }

    /// <summary>
    /// Shows the base devil power as a percent and appends the PvP bonus as base × bonus. With
    /// devilPower 2 and the 600 and 1200 trophy flags set (0.02 + 0.03), round(2 × 0.05 × 100) = 10
    /// is shown as " + 10%". Nothing is appended when the rounded bonus is 0.
    /// </summary>
    public void SetDevilPower()
    {
        text_DevilPower.text = string.Format(JsonManager.instance.GetLanguageText("DEVIL_POWER_LINESLICE"), InventoryManager.instance.devilPower * 100.0f);

        int bonusPercent = Mathf.RoundToInt(InventoryManager.instance.devilPower * GetBonusDevilPower() * 100);
        if (bonusPercent > 0)
        {
            text_DevilPower.text += string.Format(" + {0}%", bonusPercent);
        }
    }

    /// <summary>
    /// Sums bonusDevil[i] for every PvP_Reward_{600*(i+1)} flag that is set, regardless of which
    /// trophy is equipped. With all six flags set the result is 0.33.
    /// </summary>
    public float GetBonusDevilPower()
    {
        float bonus = 0;

        for (int i = 0; i < bonusDevil.Length; i++)
        {
            if (ObscuredPrefs.GetBool(string.Format("PvP_Reward_{0}", (i + 1) * 600)))
                bonus += bonusDevil[i];
        }

        return bonus;
    }

    /// <summary>
    /// Turns the shield collection into tier progress. Every shield slot except the last is enabled
    /// when its level is above 0 and adds 1/N to its grade's frame, where N is that grade's total
    /// from GetGradeTotalCount. A grade with 4 shields of which 3 are levelled therefore shows
    /// 0.75.
    /// </summary>
    public void ShieldFrameFill()
    {
        for (int i = 0; i < arrImage_ShieldTierFrame.Length - 1; i++)
        {
            arrImage_ShieldTierFrame[i].fillAmount = 0;
        }

        for (int i = 0; i < arrButtonShieldSlot.Length - 1; i++)
        {
            arrButtonShieldSlot[i].interactable = (InventoryManager.instance.listShield[i] as Shield).level > 0;

            arrImage_ShieldTierFrame[(int)InventoryManager.instance.listShield[i].grade].fillAmount +=
                (InventoryManager.instance.listShield[i] as Shield).level > 0 ? 1f / InventoryManager.instance.GetGradeTotalCount(ITEM_TYPE.SHIELD, InventoryManager.instance.listShield[i].grade) : 0;
        }

        // Frame 3 is full once the last shield is levelled. Before that it shows the saved pieces
        // out of 3, so 2 pieces fill two thirds.
        if ((InventoryManager.instance.listShield[InventoryManager.instance.listShield.Count - 1] as Shield).level > 0)
        {
            arrImage_ShieldTierFrame[3].fillAmount = 1;
        }
        else
        {
            int pieceCount = ObscuredPrefs.GetInt(string.Format("ShieldPieceCount{0}", 11), 0);

            arrImage_ShieldTierFrame[3].fillAmount = pieceCount / 3f;
        }

        // Tier icons are shown for frames at or above a full fill.
        for (int i = 0; i < arrObj_ShieldTierFillIcon.Length; i++)
        {
            arrObj_ShieldTierFillIcon[i].SetActive(arrImage_ShieldTierFrame[i].fillAmount >= 1f);
        }
    }

    /// <summary>
    /// Armor version of the tier progress. Every armor slot is enabled by its level and adds its
    /// share to its grade's frame, and then frame 3 is overwritten from the last armor's level or
    /// its saved piece count.
    /// </summary>
    public void ArmorFrameFill()
    {
        for (int i = 0; i < arrImage_ArmorTierFrame.Length; i++)
        {
            arrImage_ArmorTierFrame[i].fillAmount = 0;
        }

        for (int i = 0; i < arrButtonArmorSlot.Length; i++)
        {
            arrButtonArmorSlot[i].interactable = (InventoryManager.instance.listArmor[i] as Armor).level > 0;

            arrImage_ArmorTierFrame[(int)InventoryManager.instance.listArmor[i].grade].fillAmount +=
                (InventoryManager.instance.listArmor[i] as Armor).level > 0 ? 1f / InventoryManager.instance.GetGradeTotalCount(ITEM_TYPE.SHIELD, InventoryManager.instance.listArmor[i].grade) : 0;
        }

        if ((InventoryManager.instance.listArmor[InventoryManager.instance.listArmor.Count - 1] as Armor).level > 0)
        {
            arrImage_ArmorTierFrame[3].fillAmount = 1;
        }
        else
        {
            int pieceCount = ObscuredPrefs.GetInt(string.Format("ArmorPieceCount{0}", 11), 0);

            arrImage_ArmorTierFrame[3].fillAmount = pieceCount / 3f;
        }

        for (int i = 0; i < arrObj_ArmorTierFillIcon.Length; i++)
        {
            arrObj_ArmorTierFillIcon[i].SetActive(arrImage_ArmorTierFrame[i].fillAmount >= 1f);
        }
    }

    /// <summary>
    /// A second click on the selected slot equips that weapon when it is not already equipped. A
    /// click on another slot only moves the selection, redraws the info and refreshes the three
    /// cost caches for the new weapon.
    /// </summary>
    public void Click_WeaponSlot(int num)
    {
        if (selectedWeaponNum == num)
        {
            if (equipedWeapon != selectedItem)
            {
                SoundManager.instance.Play("ui_inventory_equip");
                Click_EquipButton();
            }
        }
        else
        {
            // non selected slot click

            SoundManager.instance.Play("ui_looting_laning");

            selectedWeaponNum = num;
            selectedItem = InventoryManager.instance.listItem[selectedWeaponNum] as Weapon;
            SelectSlot(ITEM_TYPE.WEAPON, selectedWeaponNum);
            SetInfo(selectedItem);
            // Dismantle is offered here only for a weapon other than the equipped one.
            button_Disassemble.interactable = (selectedWeaponNum != equipedWeaponNum);

            SetEnchantNeedSoul();
            SetDestroyGetSoul();
            SetRerollNeedSkull();
        }
    }

    /// <summary>
    /// Same select-then-equip pattern as the weapon slots. A repeated click equips through
    /// Click_EquipButton, which relies on state being the shield tab.
    /// </summary>
    public void Click_SheildSlot(int num)
    {
        if (selectedShieldNum == num)
        {
            if (equipedShieldNum != num)
            {
                SoundManager.instance.Play("ui_inventory_equip");
                Click_EquipButton();
            }
        }

        else
        {
            // non selected slot click

            SoundManager.instance.Play("ui_looting_laning");

            selectedShieldNum = num;
            selectedItem = InventoryManager.instance.listShield[selectedShieldNum];
            SelectSlot(ITEM_TYPE.SHIELD, selectedShieldNum);
            SetInfo(selectedItem);
            button_Disassemble.interactable = (selectedShieldNum != equipedWeaponNum);
        }
    }

    /// <summary>
    /// Armor version of the select-then-equip pattern. A repeated click on a non-equipped armor
    /// equips it through Click_EquipButton.
    /// </summary>
    public void Click_ArmorSlot(int num)
    {
        if (selectedArmorNum == num)
        {
            if (equipedArmorNum != num)
            {
                SoundManager.instance.Play("ui_inventory_equip");
                Click_EquipButton();
            }
        }

        else
        {
            // non selected slot click

            SoundManager.instance.Play("ui_looting_laning");

            selectedArmorNum = num;
            selectedItem = InventoryManager.instance.listArmor[selectedArmorNum];
            SelectSlot(ITEM_TYPE.ARMOR, selectedArmorNum);
            SetInfo(selectedItem);
        }
    }

    /// <summary>
    /// Price = round(itemLevel × gradeFactor × (0.5 + (enchant + 1) × levelFactor^(itemLevel +
    /// 1))), with the grade clamped to 0..3 for the lookup. With itemLevel 2, grade factor 1,
    /// enchant 0 and a level factor of 1.1, this is 2 × (0.5 + 1.331) = 3.662, rounded to 4. Each
    /// extra enchant adds one more levelFactor^(itemLevel+1) term, so the price grows linearly with
    /// enchant.
    /// </summary>
    public void SetEnchantNeedSoul()
    {
        Weapon weapon = selectedItem as Weapon;

        enchantNeedSoul = Mathf.RoundToInt(weapon.itemLevel * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[Mathf.Clamp((int)weapon.grade, 0, 3)] *
                          (0.5f + (weapon.enchant + 1f) * Mathf.Pow(DataManager.instance.WEAPON_ENCHANT_ITEM_LEVEL_FACTOR, weapon.itemLevel + 1)));
    }

    /// <summary>
    /// Per weapon, soul = floor(itemLevel × destroyGradeFactor[grade] + getSoul), with a minimum of
    /// 1. With the checkbox on, it sums every weapon of the selected grade except the equipped one;
    /// reassigning weapon inside the loop leaves the grade test unchanged, because every match
    /// shares that grade. The total is then scaled by 1 + the GET_SOUL_UP talent: itemLevel 6,
    /// factor 2 and getSoul 3 give 15, and a 0.2 talent makes floor(18) = 18.
    /// </summary>
    public void SetDestroyGetSoul()
    {
        Weapon weapon = selectedItem as Weapon;

        // 날려버리는버튼, 
        if (isDestroyCheckboxOn)
        {
            destroyGetSoul = 0;
            for (int i = 0; i < InventoryManager.instance.listItem.Count; i++)
            {
                // 등급이 같으면
                if (weapon.grade == InventoryManager.instance.listItem[i].grade)
                {
                    // 장착중 제외
                    if (InventoryManager.instance.equipedWeapon == InventoryManager.instance.listItem[i])
                    {
                        continue;
                    }

                    weapon = InventoryManager.instance.listItem[i] as Weapon;

                    float soul = weapon.itemLevel;
                    soul *= DataManager.instance.WEAPON_DESTROY_GRADE_FACTOR[(int)weapon.grade];
                    soul += weapon.getSoul;

                    destroyGetSoul += Mathf.Clamp(Mathf.FloorToInt(soul), 1, int.MaxValue);
                }
            }
        }
        else
        {
            float soul = weapon.itemLevel;
            soul *= DataManager.instance.WEAPON_DESTROY_GRADE_FACTOR[(int)weapon.grade];
            soul += weapon.getSoul;

            destroyGetSoul = Mathf.Clamp(Mathf.FloorToInt(soul), 1, int.MaxValue);
        }

        destroyGetSoul = Mathf.Clamp(Mathf.FloorToInt(destroyGetSoul * (TalentManager.instance.GetValue(TALENT.GET_SOUL_UP) + 1f)), 1, int.MaxValue);
    }

    /// <summary>
    /// Price = round(gradeFactor × 200 × (1 + rerollCount / 4)). Grade index 2 (factor 1.5) after 2
    /// counted rerolls costs 1.5 × 200 × 1.5 = 450. Reroll raises rerollCount only for the skull
    /// currency, so gold-skull rerolls leave this price unchanged.
    /// </summary>
    public void SetRerollNeedSkull()
    {
        Weapon weapon = selectedItem as Weapon;

        rerollNeedSkull = Mathf.RoundToInt(arrGradeFactor[(int)weapon.grade] * 200f * (1f + (weapon.rerollCount / 4f)));
    }

    /// <summary>
    /// Closes every action panel and the title, shows the character again and redraws the info for
    /// selectedItem. This replaces the green preview values the panels wrote into the info texts.
    /// </summary>
    public void DisableBlind()
    {
        obj_Character.SetActive(true);

        obj_Blind.SetActive(false);

        obj_Enchant.SetActive(false);
        obj_Destroy.SetActive(false);
        obj_Reroll.SetActive(false);
        obj_LevelUp.SetActive(false);
        obj_Title.SetActive(false);

        SetInfo(selectedItem);
    }

    /// <summary>
    /// Commits the selected index of the current tab's family as equipped. EquipedSlot then saves
    /// it, moves the equipped marker and redraws the info and the character preview. Pet and PvP
    /// tabs match no case and change nothing.
    /// </summary>
    public void Click_EquipButton()
    {
        switch (state)
        {
            case INVENTORY_STATE.WEAPON:
                {
                    equipedWeaponNum = selectedWeaponNum;
                    EquipedSlot(ITEM_TYPE.WEAPON, equipedWeaponNum);
                    // Among the three families, only the weapon refreshes the character aura.
                    UIManager.instance.SetUICharacterWeaponAura();

                    break;
                }

            case INVENTORY_STATE.ARMOR:
                {
                    equipedArmorNum = selectedArmorNum;
                    EquipedSlot(ITEM_TYPE.ARMOR, equipedArmorNum);

                    break;
                }

            case INVENTORY_STATE.SHIELD:
                {
                    equipedShieldNum = selectedShieldNum;
                    EquipedSlot(ITEM_TYPE.SHIELD, equipedShieldNum);

                    break;
                }
        }
    }

    /// <summary>
    /// Opens the enchant panel for the selected weapon and shows the cached price. The confirm
    /// button is enabled only when souls cover the price (grey otherwise), and the info texts are
    /// overwritten with green previews of the next level. The previewed damage bonus is damage ×
    /// 0.1 × (enchant + 1), so 50 damage at +2 previews +15.0.
    /// </summary>
    public void Click_Enchant()
    {
        switch (state)
        {
            case INVENTORY_STATE.WEAPON:
                {
                    obj_Character.SetActive(false);

                    obj_Blind.SetActive(true);

                    obj_Enchant.SetActive(true);

                    obj_Title.SetActive(true);
                    text_Title.text = JsonManager.instance.GetLanguageText("ENCHANT");

                    obj_Enchant.GetComponentInChildren<Text>().text = enchantNeedSoul.ToString();

                    Button enchantButton = obj_Enchant.GetComponentInChildren<Button>();
                    enchantButton.interactable = GameManager.instance.soulCount >= enchantNeedSoul;
                    enchantButton.GetComponent<Image>().color = enchantButton.interactable ? Color.white : Color.gray;

                    Weapon weapon = (Weapon)selectedItem;

                    text_InfoEnchant.text = string.Format("<color=#00FF00FF>+{0}</color>", weapon.enchant + 1);
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    builder.Append(string.Format("{0:F1}", weapon.damage));
                    builder.Append(string.Format("<color=#00FF00FF>+{0:F1}</color>", weapon.damage * 0.1f * (weapon.enchant + 1)));
                    text_InfoDamage.text = builder.ToString();

                    // Power is written without decimals from 10000 upward and with one decimal
                    // below that.
                    text_InfoPower.text = string.Format(weapon.nextPower >= 10000 ? "<color=#00FF00FF>{0:F0}</color>" : "<color=#00FF00FF>{0:F1}</color>", weapon.nextPower);

                    break;
                }

            case INVENTORY_STATE.ARMOR:
                {

                    break;
                }

            case INVENTORY_STATE.SHIELD:
                {

                    break;
                }
        }
    }

    /// <summary>
    /// Spends the cached price, enchants through InventoryManager, then recomputes the caches and
    /// refreshes the open panel. Outside the tutorial it also rolls for a big hit and counts the
    /// enchant for quests.
    /// </summary>
    public void Callback_Enchant()
    {
        if (GameManager.instance.soulCount >= enchantNeedSoul)
        {
            GameManager.instance.AddSoul(-enchantNeedSoul);
            InventoryManager.instance.EnchantWeapon(selectedWeaponNum, enchantNeedSoul);
            SetInfo(selectedItem);

            // BigHit 확률로 쓸 소울량을 추가해준다. 함수 내에서 소울량 증가 수치를 정의하고 사용할때는 SetSoul로 귀찮으니 미리 저장
            int goldEffectSoul = Mathf.RoundToInt(enchantNeedSoul * DataManager.instance.WEAPON_ENCHANT_BIGHIT_FACTOR);

            // Must run after goldEffectSoul is computed from the price just paid, because it
            // replaces enchantNeedSoul with the price of the following enchant.
            SetEnchantNeedSoul();
            SetDestroyGetSoul();
            SetRerollNeedSkull();

            Weapon weapon = (Weapon)selectedItem;

            // The info keeps previewing the next level in green because the enchant panel stays
            // open for repeated enchants. The slot label shows the level actually reached.
            text_InfoEnchant.text = string.Format("<color=#00FF00FF>+{0}</color>", weapon.enchant + 1);
            arrWeaponSlot[selectedWeaponNum].text_Enchant.text = string.Format("+{0}", weapon.enchant);

            // In the tutorial the panel closes after a single enchant, and neither the big-hit
            // roll nor the quest count happens.
            if (UIManager.instance.ts_Tutorial.gameObject.activeSelf || UIManager.instance.isTutorial) // 튜토리얼 진행중일때
            {
                DisableBlind();

                GameManager.instance.playerController.PPController.SetBlur(false);
                obj_Enchant.SetActive(false);
            }
            else
            {
                // Same button refresh as in Click_Enchant, now checked against the new price and
                // the reduced soul balance.
                obj_Enchant.GetComponentInChildren<Text>().text = enchantNeedSoul.ToString();

                Button enchantButton = obj_Enchant.GetComponentInChildren<Button>();
                enchantButton.interactable = GameManager.instance.soulCount >= enchantNeedSoul;
                enchantButton.GetComponent<Image>().color = enchantButton.interactable ? Color.white : Color.gray;

                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                // Damage and its bonus switch from one decimal to none at 100.
                if (weapon.damage < 100f)
                {
                    builder.Append(string.Format("{0:F1}", weapon.damage));
                }
                else
                {
                    builder.Append(string.Format("{0:F0}", weapon.damage));
                }

                if (weapon.damage * 0.1f * weapon.enchant < 100f)
                {
                    builder.Append(string.Format("<color=#00FF00FF>+{0:F1}</color>", weapon.damage * 0.1f * (weapon.enchant + 1)));
                }
                else
                {
                    builder.Append(string.Format("<color=#00FF00FF>+{0:F0}</color>", weapon.damage * 0.1f * (weapon.enchant + 1)));
                }
                text_InfoDamage.text = builder.ToString();

                text_InfoPower.text = string.Format(weapon.nextPower >= 10000 ? "<color=#00FF00FF>{0:F0}</color>" : "<color=#00FF00FF>{0:F1}</color>", weapon.nextPower);

                UIManager.instance.SetUICharacterWeaponAura();

                // BigHit 확률
                if (Random.value < DataManager.instance.WEAPON_ENCHANT_BIGHIT_PERCENT)
                {
                    SoundManager.instance.Play("ui_inventory_bighit");
                    StartCoroutine(ShowBigHitCoroutine(true, goldEffectSoul, enchantButton));
                    
                    // 별점
                    if (ObscuredPrefs.GetBool("PleaseRate", false) == false)
                    {
                        UIManager.instance.isPleaseRate = true;
                    }

                    QuestManager.instance.arrCurrentCount[25]++;
                }
                else
                {
                    SoundManager.instance.Play("ui_inventory_upgrade");
                }

                // 퀘스트
                QuestManager.instance.arrCurrentCount[4]++;
            }
        }
    }

    /// <summary>
    /// Opens the dismantle panel for the selected weapon with the bulk checkbox reset. The first
    /// reward shown therefore covers the selected weapon alone.
    /// </summary>
    public void Click_Destroy()
    {
        switch (state)
        {
            case INVENTORY_STATE.WEAPON:
                {
                    obj_Character.SetActive(false);

                    obj_Blind.SetActive(true);

                    obj_Destroy.SetActive(true);

                    obj_Title.SetActive(true);
                    text_Title.text = JsonManager.instance.GetLanguageText("DISMANTLE");

                    isDestroyCheckboxOn = false; // 무기 해체창을 열었을때는 체크박스 off
                    SetDestroyGetSoul();
                    SetDestroyCheckbox();

                    text_DestroyGetSoul.text = string.Format("+{0}", destroyGetSoul);
                    // The ad label shows twice the reward, matching the doubling in
                    // Callback_AD_Destroy.
                    text_DestroyGetSoulWithAD.text = string.Format("+{0}", destroyGetSoul * 2);

                    break;
                }

            case INVENTORY_STATE.ARMOR:
                {

                    break;
                }

            case INVENTORY_STATE.SHIELD:
                {

                    break;
                }
        }
    }

    /// <summary>
    /// Kept across the confirmation popup and the rewarded video, so that Callback_AD_Destroy,
    /// which runs later, knows whether to double the reward.
    /// </summary>
    bool isWithAD;

    /// <summary>
    /// Bulk dismantles always ask for confirmation, naming the grade in its colour. Single
    /// dismantles ask only for grade index 2 and above; grades 0 and 1 go straight to
    /// Callback_Destroy.
    /// </summary>
    public void ShowDestroyPopup(bool isWithAD) // AD보고 2배
    {
        this.isWithAD = isWithAD;

        if (isDestroyCheckboxOn)
        {
            UIManager.instance.ShowPopup(string.Format(JsonManager.instance.GetLanguageText("POPUP_DESTROY_ALL"), string.Format("<color={0}>{1}</color>", arrGradeColorHex[(int)selectedItem.grade], JsonManager.instance.GetLanguageText(selectedItem.grade.ToString()))),
                                         Callback_Destroy);
        }
        else
        {
            if ((int)selectedItem.grade > 1)
            {
                UIManager.instance.ShowPopup(string.Format(JsonManager.instance.GetLanguageText("POPUP_DESTROY"), string.Format("<color={0}>{1}</color>", arrGradeColorHex[(int)selectedItem.grade], JsonManager.instance.GetLanguageText(selectedItem.grade.ToString()))),
                                             Callback_Destroy);
            }
            else
            {
                Callback_Destroy();
            }
        }
    }

    /// <summary>
    /// Routes the reward. Without the ad option, or with the NoAds flag set, it pays at once
    /// through Callback_AD_Destroy. Otherwise a ready video is shown with Callback_AD_Destroy as
    /// its completion callback; if no video is loaded, a loading message appears, a load is
    /// requested and nothing is dismantled until the player tries again.
    /// </summary>
    public void Callback_Destroy() //파괴
    {
        SoundManager.instance.Play("ui_btn_click");

        if (isWithAD)
        {
            if (ObscuredPrefs.GetBool("NoAds", false) == true)
            {
                Callback_AD_Destroy();
            }
            else if (MopubCommunicator.Instance.hasVideo())
            {
                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_RV", eventValues);
                AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_AD", eventValues);
                // Counts video requests up to 3 and sends an extra analytics event when the count
                // reaches 3. Later requests leave the stored count at 3.
                int AD_Count = ObscuredPrefs.GetInt("AD_Count", 0);
                if(AD_Count < 3)
                {
                    AD_Count++;
                    ObscuredPrefs.SetInt("AD_Count", AD_Count);

                    if (AD_Count >= 3)
                        AppsFlyer.trackRichEvent("TowerBreaker_ADS_Watch_3time", eventValues);
                }
                MopubCommunicator.Instance.showVideo(new MopubCallback(Callback_AD_Destroy));
            }
            else
            {
                UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("AD_LOADING"));
                MopubCommunicator.Instance.loadVideo();
            }
        }
        else
        {
            Callback_AD_Destroy();
        }
    }

    /// <summary>
    /// Pays the cached reward (doubled with the ad), removes the weapons and reloads the screen.
    /// goldEffectSoul must be derived before Initialize, because Initialize recomputes
    /// destroyGetSoul for the new selection.
    /// </summary>
    public void Callback_AD_Destroy()
    {
        GameManager.instance.AddSoul(isWithAD ? destroyGetSoul * 2 : destroyGetSoul);
        UIManager.instance.ShowGoldSkullEffect(MONEY.SOUL, isWithAD ? destroyGetSoul * 2 : destroyGetSoul);

        int goldEffectSoul = Mathf.Clamp(Mathf.RoundToInt((isWithAD ? destroyGetSoul * 2 : destroyGetSoul) * DataManager.instance.WEAPON_DESTROY_BIGHIT_FACTOR), 1, int.MaxValue);

        // Bulk removal walks listItem while removing in place. i-- makes the loop recheck the
        // element that slid into slot i, and each removal before the equipped index lowers
        // equipedWeaponNum and its pref. Example: [X, Y, X, E] with E equipped at 3 and X of the
        // chosen grade ends as [Y, E] with equipedWeaponNum 1.
        if (isDestroyCheckboxOn)
        {
            ITEM_GRADE grade = selectedItem.grade;
            for (int i = 0; i < InventoryManager.instance.listItem.Count; i++)
            {
                if (InventoryManager.instance.listItem[i].grade == grade)
                {
                    if (InventoryManager.instance.listItem[i] == equipedWeapon)
                    {
                        continue;
                    }

                    if (i < equipedWeaponNum)
                    {
                        ObscuredPrefs.SetInt("EquipedWeaponNum", --equipedWeaponNum);
                    }
                    // The selection falls back to the equipped weapon, which this loop skips.
                    selectedWeaponNum = equipedWeaponNum;

                    InventoryManager.instance.RemoveWeapon(i--);

                    // 퀘스트
                    QuestManager.instance.arrCurrentCount[5]++;
                }
            }
        }
        else
        {
            // The pref is corrected after the removal: removing a weapon before the equipped one
            // shifts the equipped index down one place. Removing index 1 with the equipped weapon
            // at 4 leaves it at 3.
            InventoryManager.instance.RemoveWeapon(selectedWeaponNum);

            // 퀘스트
            QuestManager.instance.arrCurrentCount[5]++;

            if (selectedWeaponNum < equipedWeaponNum)
            {
                ObscuredPrefs.SetInt("EquipedWeaponNum", --equipedWeaponNum);
            }
            selectedWeaponNum = equipedWeaponNum;
        }

        GameManager.instance.playerController.PPController.SetBlur(false);

        // Rebuilds everything from the corrected prefs, which also closes the dismantle panel and
        // the blind.
        Initialize();

        // 튜토리얼 진행중이면 빅히트 연출 생략
        if (UIManager.instance.isTutorial)
        {
            return;
        }

        // 파괴 빅히트
        if (Random.value < DataManager.instance.WEAPON_DESTROY_BIGHIT_PERCENT)
        {
            // Big-hit branch: when the animation ends it pays goldEffectSoul, which is at least 1,
            // on top of the reward already granted.
            SoundManager.instance.Play("ui_inventory_bighit");
            StartCoroutine(ShowBigHitCoroutine(false, goldEffectSoul));
            QuestManager.instance.arrCurrentCount[26]++;
        }
        else
        {
            SoundManager.instance.Play("ui_inventory_break");
        }
    }

    /// <summary>
    /// Shows the big-hit banner, flashes the background white and fades it, then grants the bonus
    /// souls; the banner button stays locked until the fade ends. After a 0.3 s hold, the alpha
    /// moves toward 0 by Lerp(a, 0, dt × 2) each frame for 2 s. This is an exponential fade: at 60
    /// fps each frame keeps about 97% of the alpha, leaving roughly 2% after 2 s.
    /// </summary>
    private IEnumerator ShowBigHitCoroutine(bool isEnchant, int count, Button btn = null)
    {
        button_BigHit.interactable = false;
        image_BigHit.sprite = isEnchant ? sprite_BigHit_Enchant : sprite_BigHit_Destroy;

        text_BigHitTitle.text = JsonManager.instance.GetLanguageText(isEnchant ? "BIGHIT_ENCHANT" : "BIGHIT_DESTROY");
        text_BigHitCount.text = string.Format("+{0}", count);
        text_BigHitDescription.text = JsonManager.instance.GetLanguageText(isEnchant ? "BIGHIT_ENCHANT_DESCRIPTION" : "BIGHIT_DESTROY_DESCRIPTION");

        obj_BigHit.SetActive(true);

        image_BigHitBackground.gameObject.SetActive(true);
        Color color = Color.white;
        float t = 0;
        float a = 1;

        image_BigHitBackground.color = color;

        yield return new WaitForSeconds(0.3f);

        while (t < 2.0f)
        {
            image_BigHitBackground.color = color;
            t += Time.deltaTime;
            a = Mathf.Lerp(a, 0, Time.deltaTime * 2);
            color.a = a;

            yield return null;
        }

        button_BigHit.interactable = true;

        // The bonus is added only once the fade has finished.
        GameManager.instance.AddSoul(count);

        // 무기 강화에 빅히트가 발생했을 때 버튼을 다시 갱신해준다.
        if (isEnchant && btn != null)
        {
            SetEnchantNeedSoul();

            btn.interactable = GameManager.instance.soulCount >= enchantNeedSoul;
            btn.GetComponent<Image>().color = btn.interactable ? Color.white : Color.gray;
        }

        UIManager.instance.ShowGoldSkullEffect(MONEY.SOUL, count);

        yield return null;
    }

    /// <summary>
    /// Opens the reroll panel. The skull button needs the cached price and the gold-skull button a
    /// flat 10. The gauges show where damage and critical sit within their ranges: damage 12 in a
    /// 10..20 range fills 0.2, and the highlight effect appears from 0.77 upward.
    /// </summary>
    public void Click_Reroll()
    {
        obj_Character.SetActive(false);

        obj_Blind.SetActive(true);
        obj_Reroll.SetActive(true);

        obj_Title.SetActive(true);
        text_Title.text = JsonManager.instance.GetLanguageText("STATUS_DICE");

        button_Reroll_Skull.interactable = GameManager.instance.skullCount >= rerollNeedSkull;
        button_Reroll_Skull.GetComponent<Image>().color = button_Reroll_Skull.interactable ? Color.white : Color.gray;
        button_Reroll_GoldSkull.interactable = GameManager.instance.goldSkullCount >= 10;
        button_Reroll_GoldSkull.GetComponent<Image>().color = button_Reroll_GoldSkull.interactable ? Color.white : Color.gray;

        obj_Reroll.GetComponentInChildren<Text>().text = rerollNeedSkull.ToString();

        Weapon weapon = selectedItem as Weapon;
        text_Reroll_Damage_Max.text = string.Format("MAX {0:F1}", weapon.maxDamage);
        image_DamageGuage.fillAmount = (weapon.damage - weapon.minDamage) / (weapon.maxDamage - weapon.minDamage);

        text_Reroll_Critical_Max.text = string.Format("MAX {0:F1}%", weapon.maxCritical * 100);
        image_CriticalGuage.fillAmount = (weapon.critical - weapon.minCritical) / (weapon.maxCritical - weapon.minCritical);

        obj_Reroll_Damage_Effect.SetActive(image_DamageGuage.fillAmount >= 0.77f);
        obj_Reroll_Critical_Effect.SetActive(image_CriticalGuage.fillAmount >= 0.77f);
    }

    /// <summary>
    /// Charges the chosen currency and rerolls. Balances are not rechecked here, so this must be
    /// reached only through the buttons enabled by Click_Reroll or RerollGuageCoroutine. Type 2
    /// charges and rerolls nothing, but still refreshes the price and plays the gauge animation.
    /// </summary>
    public void Callback_Reroll(int type) // 0:Skull 1:GoldSkull
    {
        SoundManager.instance.Play("ui_inventory_dice");

        switch (type)
        {
            case 0:
                {
                    GoogleAnalyticsV3.instance.LogEvent("Game", "_Dice", "_Skull", 1);
                    // Balances are reduced directly on GameManager, using the price cached before
                    // this reroll.
                    GameManager.instance.skullCount -= rerollNeedSkull;
                    Reroll(type);
                    break;
                }

            case 1:
                {
                    GoogleAnalyticsV3.instance.LogEvent("Game", "_Dice", "_GoldSkull", 1);
                    GameManager.instance.goldSkullCount -= 10;
                    Reroll(type);
                    break;
                }

            case 2:
                {
                    // adv
                    break;
                }
        }
        // Recomputed after Reroll because a skull reroll raised rerollCount.
        SetRerollNeedSkull();
        obj_Reroll.GetComponentInChildren<Text>().text = rerollNeedSkull.ToString();

        StartCoroutine(RerollGuageCoroutine());
    }

    /// <summary>
    /// Opens the level-up panel. The level cap comes from the saved floor count in integer steps:
    /// maxNum = (floor / 111) × 6 + (floor mod 111) / 20, clamped to maxTowerCount × 6 − 1. Floor
    /// 250 gives 2 × 6 + 28 / 20 = 13.
    /// </summary>
    public void Click_LevelUp()
    {
        obj_Character.SetActive(false);
        obj_Blind.SetActive(true);
        obj_LevelUp.SetActive(true);
        obj_Title.SetActive(true);
        text_Title.text = JsonManager.instance.GetLanguageText("STATUS_LEVELUP");

        int lastFloorCount = ObscuredPrefs.GetInt("LastFloorCount", 0);
        int lastTowerCount = ObscuredPrefs.GetInt("LastTowerCount", 0);
        int maxNum = ((lastFloorCount / 111) * 6) + ((lastFloorCount % 111) / 20);
        maxNum = Mathf.Clamp(maxNum, 0, (GameManager.instance.maxTowerCount * 6) - 1);

        Button btn = obj_LevelUp.GetComponentInChildren<Button>();

        Weapon weapon = (Weapon)selectedItem;

        // Levels at or below the cap can still be raised, so a weapon can reach maxNum + 1.
        btn.interactable = weapon.itemLevel <= maxNum;
        btn.GetComponent<Image>().color = btn.interactable ? Color.white : Color.gray;

        // Below level 30, the level line previews the next level in green.
        if (weapon.itemLevel < 30)
        {
            text_InfoItemLevel.text = string.Format("<color=#00FF00FF>Lv.{0}</color> <color={1}>{2}</color>", weapon.itemLevel + 1, arrGradeColorHex[(int)weapon.grade], JsonManager.instance.GetLanguageText(weapon.grade.ToString()));
        }

        // A red +0 shows that the enchant returns to 0, as Callback_LevelUp resets it.
        if (weapon.enchant > 0)
            text_InfoEnchant.text = string.Format("<color=red>+0</color>");

        // Assumes the first TextMeshProUGUI under the panel is the scroll counter.
        obj_LevelUp.GetComponentsInChildren<TextMeshProUGUI>()[0].text = string.Format(JsonManager.instance.GetLanguageText("REDSOUL_COUNT"), GameManager.instance.weaponLevelUpScrollCount);
    }

    /// <summary>
    /// Requires a scroll and the same level cap as Click_LevelUp; otherwise a popup offers the shop
    /// through BoxOpen. On success it raises the level, refunds souls for enchanted weapons, clears
    /// the enchant, rolls fresh damage and critical from ranges recomputed for the new level, and
    /// saves.
    /// </summary>
    public void Callback_LevelUp()
    {
        int lastFloorCount = ObscuredPrefs.GetInt("LastFloorCount", 0);
        int lastTowerCount = ObscuredPrefs.GetInt("LastTowerCount", 0);
        int maxNum = ((lastFloorCount / 111) * 6) + ((lastFloorCount % 111) / 20);
        maxNum = Mathf.Clamp(maxNum, 0, (GameManager.instance.maxTowerCount * 6) - 1);

        Weapon weapon = selectedItem as Weapon;
        if (GameManager.instance.weaponLevelUpScrollCount > 0 && weapon.itemLevel <= maxNum)
        {
            SoundManager.instance.Play("ui_inventory_upgrade");
            GameManager.instance.weaponLevelUpScrollCount--;

            // A weapon without an icon index gets one from its level before the increment. GOD
            // uses its weapon type, EPIC uses (itemLevel − 1) / 6, and other grades use
            // ((itemLevel − 1) / 6) × 4 + grade, so level 8 at grade 1 gives 1 × 4 + 1 = 5.
            if (weapon.iconNum < 0)
            {
                if (weapon.grade == ITEM_GRADE.GOD)
                {
                    weapon.iconNum = (int)weapon.weapon_type;
                }
                else if (weapon.grade == ITEM_GRADE.EPIC)
                {
                    weapon.iconNum = ((weapon.itemLevel - 1) / 6);
                }
                else
                {
                    weapon.iconNum = ((weapon.itemLevel - 1) / 6) * 4 + (int)weapon.grade;
                }
            }

            weapon.itemLevel++;

            // The refund is twice the dismantle value at the new level and is paid only when the
            // weapon was enchanted. It is added to soulCount directly rather than through AddSoul.
            // itemLevel 7, factor 2 and getSoul 3 give floor(17) × 2 = 34.
            float soul = weapon.itemLevel;
            soul *= DataManager.instance.WEAPON_DESTROY_GRADE_FACTOR[(int)weapon.grade];
            soul += weapon.getSoul;
            int goldSoulEffect = Mathf.Clamp(Mathf.FloorToInt(soul), 1, int.MaxValue) * 2;
            if (weapon.enchant > 0)
            {
                GameManager.instance.soulCount += goldSoulEffect;
                UIManager.instance.ShowGoldSkullEffect(MONEY.SOUL, goldSoulEffect);
            }

            // The enchant and totalSoul start again from 0 at the new level.
            weapon.enchant = 0;
            weapon.totalSoul = 0;
            switch (weapon.weapon_type)
            {
                case WEAPON_TYPE.SWORD:
                    weapon.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SWORD;
                    weapon.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SWORD;
                    break;
                case WEAPON_TYPE.CLAW:
                    weapon.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_CLAW;
                    weapon.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_CLAW;
                    break;
                case WEAPON_TYPE.SPEAR:
                    weapon.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SPEAR;
                    weapon.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SPEAR;
                    break;
            }
            float[] minCritical = { 0, 0.010f, 0.030f, 0.050f };
            float[] maxCritical = { 0.02f, 0.04f, 0.070f, 0.100f };
            // Damage ranges scale with level and grow by WEAPON_TOWER_FACTOR for each full 6
            // levels, because itemLevel / 6 is integer division: levels 6 to 11 share exponent 1.
            // Results are rounded to one decimal, and the grade factor at index 3 is applied
            // whatever the weapon's grade.
            weapon.minDamage = (float)System.Math.Round(weapon.minDamage * weapon.itemLevel * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[3] * Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, weapon.itemLevel / 6), 1);
            weapon.maxDamage = (float)System.Math.Round(weapon.maxDamage * weapon.itemLevel * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[3] * Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, weapon.itemLevel / 6), 1);
            // Damage and critical are drawn uniformly within the new ranges, with damage rounded
            // to one decimal, so a level-up also replaces any earlier reroll result.
            weapon.damage = (float)System.Math.Round(Random.Range(weapon.minDamage, weapon.maxDamage), 1);
            // Critical ranges also use index 3 of the local tables: level 10 gives 0.065 to 0.13.
            weapon.minCritical = minCritical[3] + weapon.itemLevel * 0.0015f;
            weapon.maxCritical = maxCritical[3] + weapon.itemLevel * 0.0030f;
            weapon.critical = Random.Range(weapon.minCritical, weapon.maxCritical);

            arrWeaponSlot[selectedWeaponNum].text_Enchant.text = string.Empty;
            SetInfo(selectedItem);

            // Refreshes the panel for the next level, including the cap check and the scroll
            // count.
            Click_LevelUp();

            SetDestroyGetSoul();
            SetEnchantNeedSoul();

            InventoryManager.instance.Save();
        }
        else
        {
            // Reached with no scrolls or with the weapon above the level cap. Confirming the popup
            // runs BoxOpen.
            UIManager.instance.ShowPopup(JsonManager.instance.GetLanguageText("GO_TO_SHOP_POPUP_MESSAGE"), BoxOpen);
        }
    }

    /// <summary>
    /// Locks both reroll buttons and eases the gauges toward their new normalized values for 0.3 s,
    /// then snaps them exactly. Any gauge at 0.77 or more then plays the big-hit sound and shows
    /// its effect, and the buttons are re-enabled against the updated balances and price.
    /// </summary>
    private IEnumerator RerollGuageCoroutine()
    {
        float startDamage = image_DamageGuage.fillAmount, startCritical = image_CriticalGuage.fillAmount;
        Weapon weapon = selectedItem as Weapon;
        float targetDamage = (weapon.damage - weapon.minDamage) / (weapon.maxDamage - weapon.minDamage),
              targetCritical = (weapon.critical - weapon.minCritical) / (weapon.maxCritical - weapon.minCritical);

        float t = 0;

        button_Reroll_Skull.interactable = false;
        button_Reroll_Skull.GetComponent<Image>().color = Color.gray;
        button_Reroll_GoldSkull.interactable = false;
        button_Reroll_GoldSkull.GetComponent<Image>().color = Color.gray;

        while (t < 0.3f)
        {
            // A Lerp of dt × 10 per frame covers most of the distance within 0.3 s; the snap below
            // removes the remainder.
            image_DamageGuage.fillAmount = Mathf.Lerp(image_DamageGuage.fillAmount, targetDamage, Time.deltaTime * 10);
            image_CriticalGuage.fillAmount = Mathf.Lerp(image_CriticalGuage.fillAmount, targetCritical, Time.deltaTime * 10);
            t += Time.deltaTime;
            yield return null;
        }

        image_DamageGuage.fillAmount = targetDamage;
        image_CriticalGuage.fillAmount = targetCritical;

        if (targetDamage >= 0.77f || targetCritical >= 0.77f)
        {
            SoundManager.instance.Play("ui_inventory_dice_bighit");
        }

        obj_Reroll_Damage_Effect.SetActive(image_DamageGuage.fillAmount >= 0.77f);
        obj_Reroll_Critical_Effect.SetActive(image_CriticalGuage.fillAmount >= 0.77f);

        button_Reroll_Skull.interactable = GameManager.instance.skullCount >= rerollNeedSkull;
        button_Reroll_Skull.GetComponent<Image>().color = button_Reroll_Skull.interactable ? Color.white : Color.gray;
        button_Reroll_GoldSkull.interactable = GameManager.instance.goldSkullCount >= 10;
        button_Reroll_GoldSkull.GetComponent<Image>().color = button_Reroll_GoldSkull.interactable ? Color.white : Color.gray;
    }

    /// <summary>
    /// Draws new damage and critical uniformly within the weapon's current ranges and saves the
    /// inventory immediately.
    /// </summary>
    private void Reroll(int type) // 0:Skull 1:GoldSkull
    {
        Weapon weapon = selectedItem as Weapon;

        weapon.damage = Random.Range(weapon.minDamage, weapon.maxDamage);
        weapon.critical = Random.Range(weapon.minCritical, weapon.maxCritical);

        if (type == 0)
        {
            weapon.rerollCount++;
        }

        SetInfo(selectedItem);
        InventoryManager.instance.Save();
    }

    /// <summary>
    /// Fills the shared info panel for a weapon, shield or armor, then shows the info sub-panel
    /// that matches state. The grade indexes both the background sprite and the name colour.
    /// </summary>
    public void SetInfo(Item item)
    {
        image_InfoIconBG.sprite = arrSprite_WeaponSlotIconBG[(int)item.grade];

        text_InfoName.color = arrColor_Grade[(int)item.grade];

        switch (item.type)
        {
            case ITEM_TYPE.WEAPON:
                {
                    Weapon weapon = item as Weapon;
                    image_InfoIcon.sprite = weapon.icon;
                    // Weapon icons are tilted 45°. The shield and armor branches reset the
                    // rotation because they reuse the same Image.
                    image_InfoIcon.transform.localRotation = Quaternion.Euler(0, 0, 45);
                    image_InfoIcon.SetNativeSize();
                    text_InfoName.text = JsonManager.instance.GetLanguageText(weapon.name);

                    if (weapon.weapon_type == WEAPON_TYPE.SWORD)
                    {
                        text_InfoType.text = JsonManager.instance.GetLanguageText("NORMAL_ATTACK");
                    }
                    else if (weapon.weapon_type == WEAPON_TYPE.SPEAR)
                    {
                        text_InfoType.text = JsonManager.instance.GetLanguageText("LONG_ATTACK");
                    }
                    else
                    {
                        text_InfoType.text = JsonManager.instance.GetLanguageText("DOUBLE_ATTACK");
                    }

                    text_InfoPower.text = string.Format(weapon.power >= 10000 ? "{0:F0}" : "{0:F1}", weapon.power);

                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    // Damage shows the base plus the enchant bonus of 10% per level, so 40 damage
                    // at +3 reads 40.0+12.0.
                    builder.Append(string.Format("{0:F1}", weapon.damage));
                    if (weapon.enchant > 0)
                        builder.Append(string.Format("+{0:F1}", weapon.damage * 0.1f * weapon.enchant));
                    text_InfoDamage.text = builder.ToString();

                    text_InfoItemLevel.text = string.Format("Lv.{0} <color={1}>{2}</color>", weapon.itemLevel, arrGradeColorHex[(int)weapon.grade], JsonManager.instance.GetLanguageText(weapon.grade.ToString()));

                    text_InfoSkill.text = JsonManager.instance.GetLanguageText("SKILL_NONE"); // 결과가 없을때의 none

                    // Skill line: GOD uses one fixed name, and EPIC picks an entry per block of 6
                    // levels via (itemLevel − 1) / 6. Other grades name the weapon type's skill,
                    // using the enum value minus 1 as the index with 0 meaning none, and show the
                    // grade index as its level.
                    if (weapon.grade == ITEM_GRADE.GOD)
                    {
                        text_InfoSkill.text = JsonManager.instance.GetLanguageText("SWORD_NAME_GOD");
                    }
                    else if (weapon.grade == ITEM_GRADE.EPIC)
                    {
                        text_InfoSkill.text = JsonManager.instance.GetLanguageText(InventoryManager.instance.arrEpicSkillData[(weapon.itemLevel - 1) / 6].name);
                    }
                    else
                    {
                        switch (weapon.weapon_type)
                        {
                            case WEAPON_TYPE.SWORD:
                                {
                                    if (weapon.swordSkill != 0)
                                    {
                                        text_InfoSkill.text = JsonManager.instance.GetLanguageText(InventoryManager.instance.arrSwordSkillData[(int)weapon.swordSkill - 1].name) + string.Format(" Lv.{0}", (int)weapon.grade);
                                    }

                                    break;
                                }

                            case WEAPON_TYPE.SPEAR:
                                {
                                    if (weapon.spearSkill != 0)
                                    {
                                        text_InfoSkill.text = JsonManager.instance.GetLanguageText(InventoryManager.instance.arrSpearSkillData[(int)weapon.spearSkill - 1].name) + string.Format(" Lv.{0}", (int)weapon.grade);
                                    }

                                    break;
                                }

                            case WEAPON_TYPE.CLAW:
                                {
                                    if (weapon.clawSkill != 0)
                                    {
                                        text_InfoSkill.text = JsonManager.instance.GetLanguageText(InventoryManager.instance.arrClawSkillData[(int)weapon.clawSkill - 1].name) + string.Format(" Lv.{0}", (int)weapon.grade);
                                    }

                                    break;
                                }
                        }
                    }

                    text_InfoCritical.text = string.Format("{0:F1}%", weapon.critical * 100, weapon.minCritical * 100, weapon.maxCritical * 100);

                    text_InfoEnchant.text = weapon.enchant > 0 ? string.Format("+{0}", weapon.enchant) : string.Empty;
                    break;
                }

            case ITEM_TYPE.SHIELD:
                {
                    Shield shield = item as Shield;
                    image_InfoIcon.sprite = shield.icon;
                    image_InfoIcon.transform.localRotation = Quaternion.identity;

                    text_InfoName.text = JsonManager.instance.GetLanguageText(shield.name);
                    image_InfoIcon.SetNativeSize();
                    text_InfoItemLevel.text = string.Format("Lv.{0} <color={1}>{2}</color>", shield.level, arrGradeColorHex[(int)shield.grade], JsonManager.instance.GetLanguageText(shield.grade.ToString()));

                    text_InfoType.text = string.Format(JsonManager.instance.GetLanguageText("DEVIL_POWER"), shield.devilPower * 100);
                    for (int i = 0; i < arrText_InfoShieldAndArmorPassiveSkill.Length; i++)
                    {
                        arrText_InfoShieldAndArmorPassiveSkill[i].gameObject.SetActive(false);
                    }

                    // Passive lines come from the skill data for this shield number. Each line
                    // gets its percent from row num − 1, column i of the local table.
                    if (InventoryManager.instance.arrShieldPassiveSkillData[shield.num].listPassive.Count == 0)
                    {
                        text_InfoShieldAndArmorSkill.text = JsonManager.instance.GetLanguageText("SKILL_NONE");
                    }
                    else
                    {
                        for (int i = 0; i < InventoryManager.instance.arrShieldPassiveSkillData[shield.num].listPassive.Count; i++)
                        {
                            arrText_InfoShieldAndArmorPassiveSkill[i].gameObject.SetActive(true);
                            arrText_InfoShieldAndArmorPassiveSkill[i].text = string.Format(JsonManager.instance.GetLanguageText(InventoryManager.instance.arrShieldPassiveSkillData[shield.num].listPassive[i].ToString()), arrShieldPassivePercent[shield.num - 1, i]);
                        }

                        // The skill level shown is the grade index. NORMAL shows no skill even
                        // when passives exist.
                        if (shield.grade != ITEM_GRADE.NORMAL)
                        {
                            text_InfoShieldAndArmorSkill.text = JsonManager.instance.GetLanguageText("SHIELD_SKILL") + string.Format(" Lv.{0}", (int)shield.grade);
                        }
                        else
                        {
                            text_InfoShieldAndArmorSkill.text = JsonManager.instance.GetLanguageText("SKILL_NONE");
                        }
                    }
                    break;
                }

            case ITEM_TYPE.ARMOR:
                {
                    Armor armor = item as Armor;
                    image_InfoIcon.sprite = armor.icon;
                    image_InfoIcon.transform.localRotation = Quaternion.identity;

                    text_InfoName.text = JsonManager.instance.GetLanguageText(armor.name);
                    image_InfoIcon.SetNativeSize();
                    text_InfoItemLevel.text = string.Format("Lv.{0} <color={1}>{2}</color>", armor.level, arrGradeColorHex[(int)armor.grade], JsonManager.instance.GetLanguageText(armor.grade.ToString()));

                    // Armor rounds devil power to a whole percent, while the shield branch passes
                    // the unrounded value to the format.
                    text_InfoType.text = string.Format(JsonManager.instance.GetLanguageText("DEVIL_POWER"), Mathf.RoundToInt(armor.devilPower * 100));
                    for (int i = 0; i < arrText_InfoShieldAndArmorPassiveSkill.Length; i++)
                    {
                        arrText_InfoShieldAndArmorPassiveSkill[i].gameObject.SetActive(false);
                    }

                    if (InventoryManager.instance.arrArmorPassiveSkillData[armor.num].listPassive.Count == 0)
                    {
                        text_InfoShieldAndArmorSkill.text = JsonManager.instance.GetLanguageText("SKILL_NONE");
                    }
                    else
                    {
                        for (int i = 0; i < InventoryManager.instance.arrArmorPassiveSkillData[armor.num].listPassive.Count; i++)
                        {
                            arrText_InfoShieldAndArmorPassiveSkill[i].gameObject.SetActive(true);
                            arrText_InfoShieldAndArmorPassiveSkill[i].text = string.Format(JsonManager.instance.GetLanguageText(InventoryManager.instance.arrArmorPassiveSkillData[armor.num].listPassive[i].ToString()), arrArmorPassivePercent[armor.num - 1, i]);
                        }

                        if (armor.grade != ITEM_GRADE.NORMAL)
                        {
                            text_InfoShieldAndArmorSkill.text = JsonManager.instance.GetLanguageText("ARMOR_SKILL") + string.Format(" Lv.{0}", (int)armor.grade);
                        }
                        else
                        {
                            text_InfoShieldAndArmorSkill.text = JsonManager.instance.GetLanguageText("SKILL_NONE");
                        }
                    }

                    break;
                }

        }

        // Here the weapon-info parent is hidden only on the pet tab; SetPetInfo and SetPvPInfo
        // hide it on both the pet and PvP tabs.
        obj_WeaponInfo.transform.parent.gameObject.SetActive(state != INVENTORY_STATE.PET);
        obj_WeaponInfo.SetActive(state == INVENTORY_STATE.WEAPON);
        obj_ShieldAndArmorInfo.SetActive(state == INVENTORY_STATE.SHIELD || state == INVENTORY_STATE.ARMOR);
        obj_PetInfo.SetActive(state == INVENTORY_STATE.PET);
        obj_PvPInfo.SetActive(state == INVENTORY_STATE.PVP);
    }

    /// <summary>
    /// Fills the pet panel by index. The left icon appears only when the Pet{n} flag is set, while
    /// the frame, the right image and the texts are shown for any pet.
    /// </summary>
    public void SetPetInfo(int petNum)
    {
        if (ObscuredPrefs.GetBool(string.Format("Pet{0}", petNum)))
        {
            image_Pet_Info_Icon_Left.enabled = true;
            image_Pet_Info_Icon_Left.sprite = arrSprite_Pet_Icon[petNum];
        }
        else
        {
            image_Pet_Info_Icon_Left.enabled = false;
        }

        image_Pet_Info_Icon_Left_Frame.sprite = arrSprite_Pet_Icon_Frame[petNum];
        image_Pet_Info_Icon_Right.sprite = arrSprite_Pet_Icon_Right[petNum];

        text_Pet_Info_Name.text = JsonManager.instance.GetLanguageText(string.Format("PET_NAME_{0}", petNum));
        text_Pet_Info_Subtitle.text = JsonManager.instance.GetLanguageText(string.Format("PET_SUBTITLE_{0}", petNum));
        text_Pet_Info_Discription.text = JsonManager.instance.GetLanguageText(string.Format("PET_DISCRIPTION_{0}", petNum));

        obj_WeaponInfo.transform.parent.gameObject.SetActive(state != INVENTORY_STATE.PET && state != INVENTORY_STATE.PVP);
        obj_WeaponInfo.SetActive(state == INVENTORY_STATE.WEAPON);
        obj_ShieldAndArmorInfo.SetActive(state == INVENTORY_STATE.SHIELD || state == INVENTORY_STATE.ARMOR);
        obj_PetInfo.SetActive(state == INVENTORY_STATE.PET);
        obj_PvPInfo.SetActive(state == INVENTORY_STATE.PVP);
    }

    /// <summary>
    /// Fills the trophy panel by index, showing the bonus as bonusDevil × 100 (0.08 → 8).
    /// </summary>
    public void SetPvPInfo(int pvpNum)
    {
        image_PvP_Info_Icon.sprite = arrSprite_PvP_Icon[pvpNum];
        image_PvP_Info_Icon_Frame.sprite = arrSprite_PvP_Icon_Frame[pvpNum];

        text_PvPInfo_Name.text = JsonManager.instance.GetLanguageText(string.Format("PVP_REWARD_NAME_{0}", pvpNum));
        // JsonManager.instance.GetLanguageText("PVP_REWARD_DEVILPOWER")은 %를 표시하기 위해 중간에 또 같은 문자열을 사용해 번역이 필요하고 번역이 중복된 문자열 방식을 사용하므로 따로 제작
        text_PvPInfo_DP.text = string.Format(JsonManager.instance.GetLanguageText("PVP_REWARD_DEVILPOWER"), bonusDevil[pvpNum] * 100);

        obj_WeaponInfo.transform.parent.gameObject.SetActive(state != INVENTORY_STATE.PET && state != INVENTORY_STATE.PVP);
        obj_WeaponInfo.SetActive(state == INVENTORY_STATE.WEAPON);
        obj_ShieldAndArmorInfo.SetActive(state == INVENTORY_STATE.SHIELD || state == INVENTORY_STATE.ARMOR);
        obj_PetInfo.SetActive(state == INVENTORY_STATE.PET);
        obj_PvPInfo.SetActive(state == INVENTORY_STATE.PVP);
    }

    /// <summary>
    /// Highlights the one slot of the family whose index equals num. A num outside the array clears
    /// every highlight.
    /// </summary>
    public void SelectSlot(ITEM_TYPE type, int num)
    {
        switch (type)
        {
            case ITEM_TYPE.WEAPON:
                {
                    for (int i = 0; i < arrWeaponSlot.Length; i++)
                    {
                        arrWeaponSlot[i].obj_Select.SetActive(i == num);
                    }
                    break;
                }

            case ITEM_TYPE.ARMOR:
                {
                    for (int i = 0; i < arrButtonArmorSlot.Length; i++)
                    {
                        arrButtonArmorSlot[i].transform.GetChild(0).gameObject.SetActive(i == num);
                    }
                    break;
                }

            case ITEM_TYPE.SHIELD:
                {
                    for (int i = 0; i < arrButtonShieldSlot.Length; i++)
                    {
                        arrButtonShieldSlot[i].transform.GetChild(0).gameObject.SetActive(i == num);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Saves the family's equipped index, moves the equipped marker, redraws the info with the
    /// equipped item and refreshes the character. For weapons it also sets
    /// InventoryManager.equipedWeapon, which the bulk dismantle uses to skip that weapon, and
    /// disables dismantle. The shield and armor info come from InventoryManager's equipped items
    /// rather than from num.
    /// </summary>
    public void EquipedSlot(ITEM_TYPE type, int num)
    {
        switch (type)
        {
            case ITEM_TYPE.WEAPON:
                {
                    ObscuredPrefs.SetInt("EquipedWeaponNum", num);
                    InventoryManager.instance.equipedWeapon = equipedWeapon;
                    for (int i = 0; i < arrWeaponSlot.Length; i++)
                    {
                        arrWeaponSlot[i].obj_Equip.SetActive(i == num);
                    }
                    SetInfo(equipedWeapon);
                    button_Disassemble.interactable = false;

                    break;
                }


            case ITEM_TYPE.ARMOR:
                {
                    ObscuredPrefs.SetInt("EquipedArmorNum", num);
                    for (int i = 0; i < arrButtonArmorSlot.Length; i++)
                    {
                        arrButtonArmorSlot[i].transform.GetChild(1).gameObject.SetActive(i == num);
                    }
                    SetInfo(InventoryManager.instance.equipedArmor);

                    break;
                }

            case ITEM_TYPE.SHIELD:
                {
                    ObscuredPrefs.SetInt("EquipedShieldNum", num);
                    for (int i = 0; i < arrButtonShieldSlot.Length; i++)
                    {
                        arrButtonShieldSlot[i].transform.GetChild(1).gameObject.SetActive(i == num);
                    }
                    SetInfo(InventoryManager.instance.equipedShield);

                    break;
                }
        }
        SetInventoryCharacterParts();
    }

    /// <summary>
    /// The weapon sprite comes from equipedWeapon, and the shield and armor sprites from the prefs
    /// EquipedSlot has just saved. Both legs share one sprite per armor tier.
    /// </summary>
    public void SetInventoryCharacterParts()
    {
        srWeapon.sprite = equipedWeapon.sprite;
        srShield.sprite = InventoryManager.instance.arrSprite_Shield[ObscuredPrefs.GetInt("EquipedShieldNum", 0)];
        int armorTier = ObscuredPrefs.GetInt("EquipedArmorNum", 0);
        srHead.sprite = InventoryManager.instance.arrSprite_Head[armorTier];
        srBody.sprite = InventoryManager.instance.arrSprite_Body[armorTier];
        srLegL.sprite = InventoryManager.instance.arrSprite_Leg[armorTier];
        srLegR.sprite = InventoryManager.instance.arrSprite_Leg[armorTier];
    }

    /// <summary>
    /// Switches tab by index, highlights it, activates its page and broadcasts Initialize to that
    /// page's components. Index 0 shows the weapon buttons and re-selects
    /// listItem[selectedWeaponNum], replacing a shield or armor held in selectedItem. The pet and
    /// PvP tabs show their own panels.
    /// </summary>
    public void Click_Tab(int state)
    {
        this.state = (INVENTORY_STATE)state;
        SetTabBG(state);
        for (int i = 0; i < arrObj_Tab.Length; i++)
        {
            arrObj_Tab[i].SetActive(i == state);

            if(i == state)
            {
                arrObj_Tab[i].BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
            }
        }
        obj_WeaponButtons.SetActive(state == 0);
        obj_ShieldAndArmorButtons.SetActive(state > 0);

        // The enchant label is shown only on tab 0.
        text_InfoEnchant.enabled = state == 0;

        if(state == 0)
        {
            // Assignment and call in one step: selectedItem is reset to the selected weapon before
            // SetInfo draws it.
            SetInfo(selectedItem = InventoryManager.instance.listItem[selectedWeaponNum]);
        }
        else if(this.state == INVENTORY_STATE.PET)
        {
            SetPetInfo(currentSelectPetNum);
        }
        else if(this.state == INVENTORY_STATE.PVP)
        {
            SetPvPInfo(currentSelectPvPNum);
        }
    }

    public void SetTabBG(int enableNum)
    {
        for (int i = 0; i < arrImage_Tab.Length; i++)
        {
            arrImage_Tab[i].sprite = i == enableNum ? sprite_TabOn : sprite_TabOff;
        }
    }

    public void SetInfoButtons()
    {

    }

    /// <summary>
    /// Charges 300 gold skulls and queues a chest for the current tab, -1 on the shield tab and -2
    /// on the armor tab. The balance must already have been checked by the caller, and the button
    /// stays enabled only while at least another 300 remain.
    /// </summary>
    public void Callback_AddBox()
    {
        GameManager.instance.goldSkullCount -= 300;
        obj_ShieldAndArmorButtons.GetComponent<Button>().interactable = GameManager.instance.goldSkullCount >= 300;

        if (state == INVENTORY_STATE.SHIELD)
        {
            InventoryManager.instance.AddChest(-1, true);
        }
        else if (state == INVENTORY_STATE.ARMOR)
        {
            InventoryManager.instance.AddChest(-2, true);
        }
    }

    /// <summary>
    /// Checks the 300 gold-skull balance before charging. AddShieldBox mirrors this with chest id
    /// -1.
    /// </summary>
    public void AddArmorBox()
    {
        if (GameManager.instance.goldSkullCount >= 300)
        {
            GameManager.instance.goldSkullCount -= 300;
            InventoryManager.instance.AddChest(-2, true);
        }
    }

    public void AddShieldBox()
    {
        if (GameManager.instance.goldSkullCount >= 300)
        {
            GameManager.instance.goldSkullCount -= 300;
            InventoryManager.instance.AddChest(-1, true);
        }
    }

    /// <summary>
    /// 0 : 500 skull - 무기상자 1개
    /// 1 : 5000 skull - 무기상자 11개
    /// 2 : 100 G skull - 상위 무기상자 1개
    /// </summary>
    /// <param name="caseNum"></param>
    public void AddWeaponBox(int caseNum, bool isBuy = true)
    {
        // Chest ids use the same level cap as level-up (maxNum) plus 1000000 for the skull chests
        // or 10000000 for the gold-skull chest. With isBuy false, cases 0 and 2 grant a chest for
        // free; case 1 charges 5000 skulls for 11 chests in either mode.
        int lastFloorCount = ObscuredPrefs.GetInt("LastFloorCount", 0);
        int lastTowerCount = ObscuredPrefs.GetInt("LastTowerCount", 0);
        int maxNum = ((lastFloorCount / 111) * 6) + ((lastFloorCount % 111) / 20);
        maxNum = Mathf.Clamp(maxNum, 0, (GameManager.instance.maxTowerCount * 6) - 1);

        switch (caseNum)
        {
            case 0:
                {
                    if (isBuy)
                    {
                        if (GameManager.instance.skullCount >= 500)
                        {
                            GameManager.instance.skullCount -= 500;
                            InventoryManager.instance.AddChest(maxNum + 1000000, true);
                        }
                    }
                    else
                    {
                        InventoryManager.instance.AddChest(maxNum + 1000000, true);
                    }

                    break;
                }

            case 1:
                {
                    if (GameManager.instance.skullCount >= 5000)
                    {
                        GameManager.instance.skullCount -= 5000;
                        for (int i = 0; i < 11; i++)
                        {
                            InventoryManager.instance.AddChest(maxNum + 1000000, true);
                        }
                    }

                    break;
                }

            case 2:
                {
                    if (isBuy)
                    {
                        if (GameManager.instance.goldSkullCount >= 100)
                        {
                            GameManager.instance.goldSkullCount -= 100;
                            InventoryManager.instance.AddChest(maxNum + 10000000, true);
                        }
                    }
                    else
                    {
                        InventoryManager.instance.AddChest(maxNum + 10000000, true);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Closes the level-up panel and the blur, slides the inventory out and opens the shop half a
    /// second later.
    /// </summary>
    public void BoxOpen()
    {
        obj_Character.SetActive(true);

        GameManager.instance.playerController.PPController.SetBlur(false);

        obj_LevelUp.SetActive(false);

        UIManager.instance.SetMainAnimator_Inventory(false);
        UIManager.instance.Invoke("Click_Shop_In_Inventory", 0.5f);
    }

    /// <summary>
    /// Rebuilds the shield and armor pages, their tier frames and buttons, and the devil power line
    /// without touching the weapon state.
    /// </summary>
    public void RefreshShieldAndArmorTab()
    {
        arrObj_Tab[(int)INVENTORY_STATE.SHIELD].BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
        arrObj_Tab[(int)INVENTORY_STATE.ARMOR].BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
        ShieldFrameFill();
        ArmorFrameFill();
        
        event_InitializeShieldButtons.Invoke();
        event_InitializeArmorButtons.Invoke();

        SetDevilPower();
    }

    /// <summary>
    /// Bulk-dismantle toggle. Click_Destroy resets it whenever the panel opens, and the dismantle
    /// callbacks read it to choose between single and bulk removal.
    /// </summary>
    bool isDestroyCheckboxOn = false;

    /// <summary>
    /// Recomputes the reward for the new mode and writes both labels through the first two Text
    /// components under obj_Destroy. Those must be the normal label and the ad label, in that
    /// order.
    /// </summary>
    public void Click_DestroyCheckBox()
    {
        SoundManager.instance.Play("ui_btn_click");
        isDestroyCheckboxOn = !isDestroyCheckboxOn;

        SetDestroyGetSoul();
        SetDestroyCheckbox();

        Text[] texts =obj_Destroy.GetComponentsInChildren<Text>();
        texts[0].text = string.Format("+{0}", destroyGetSoul);
        texts[1].text = string.Format("+{0}", destroyGetSoul * 2);
    }

    public void SetDestroyCheckbox()
    {
        image_DestroyCheckbox.sprite = arrSprite_DestroyCheckbox[isDestroyCheckboxOn ? 1 : 0];
    }

    /// <summary>
    /// Selects a pet by index, highlights its slot and redraws the pet panel.
    /// </summary>
    public void Click_PetSlot(int slotNum)
    {
        currentSelectPetNum = slotNum;

        for (int i = 0; i < arrPet.Length; i++)
        {
            arrPet[i].Select(i == slotNum);
        }

        SetPetInfo(slotNum);
    }

    /// <summary>
    /// A second click on the selected trophy, while its icon is showing, toggles it: the equipped
    /// one is unequipped (pref -1), and any other one is equipped. The slot markers and UIManager's
    /// trophy objects follow. A click on another slot only moves the selection and the info.
    /// </summary>
    public void Click_PvPSlot(int slotNum)
    {
        // 선택한 슬롯도 반복해서 클릭했고 트로피 이미지가 있으면 트로피 착용/해제
        if (currentSelectPvPNum == slotNum && arrPvP[slotNum].obj_Icon.activeSelf)
        {
            int equipNum = slotNum;

            // The saved pref, not currentEquipPvPNum, decides whether this slot counts as
            // equipped.
            if (ObscuredPrefs.GetInt("PvP_Equip_Num", -1) == slotNum)
            {
                ObscuredPrefs.SetInt("PvP_Equip_Num", -1);
                equipNum = -1;
            }
            else
            {
                ObscuredPrefs.SetInt("PvP_Equip_Num", slotNum);
            }

            for (int i = 0; i < arrPvP.Length; i++)
            {
                arrPvP[i].SetEquip(i == equipNum);
                // Requires UIManager.arrObj_Trophy to have at least as many entries as arrPvP.
                UIManager.instance.arrObj_Trophy[i].SetActive(i == equipNum);
            }
        }
        else
        {
            currentSelectPvPNum = slotNum;
            
            for (int i = 0; i < arrPvP.Length; i++)
            {
                arrPvP[i].Select(i == slotNum);
            }

            SetPvPInfo(slotNum);
        }
    }

    /// <summary>
    /// 골드 스컬로 인벤토리 해금 (확인 팝업 표시)
    /// </summary>
    public void Click_InventoryUnlock(int num)
    {
        UIManager.instance.ShowPopup(JsonManager.instance.GetLanguageText("POPUP_BUY_INVENTORY"), Callback_Buy_Inventory);
    }

    /// <summary>
    /// Re-reads the count and price at confirmation and buys only when gold skulls cover the price.
    /// It then raises InventoryUnlockCount and rebuilds the screen.
    /// </summary>
    public void Callback_Buy_Inventory()
    {
        int unlockCount = ObscuredPrefs.GetInt("InventoryUnlockCount", 0);
        int cost = Mathf.Clamp(1000 * (unlockCount + 1), 1000, 5000);
        if (GameManager.instance.goldSkullCount >= cost)
        {
            GameManager.instance.goldSkullCount -= cost;
            // The count is raised before Initialize, so the rebuild hides this button and moves
            // the price to the next step, for example from 2000 to 3000.
            ObscuredPrefs.SetInt("InventoryUnlockCount", ++unlockCount);
            GoogleAnalyticsV3.instance.LogEvent("Game", "_Inventory", string.Format("_{0}", unlockCount), 1);

            Initialize();
        }
    }

    #endregion
}
