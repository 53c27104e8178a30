// The Main scene, menu panels: inventory, chests, collection, shop, PvP, talents, quests, boss package.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
    // ---------------------------------------------------------------- inventory
    static void BuildInventory()
    {
        UI_Inventory inv = Ui<UI_Inventory>("panel_Inventory", canvas, false);
        ui.panel_Inventory = inv.gameObject;
        ui.uI_Inventory = inv;
        Transform t = inv.transform;
        Btn("button_Inventory_Back", t, ui.Click_Inventory_Back);
        Btn("button_Inventory_Shop", t, ui.Click_Shop_In_Inventory);

        // tabs: weapon, shield, armour, pet, PvP trophy
        inv.arrImage_Tab = Enumerable.Range(0, 5).Select(i => Btn("button_Tab" + i, t, () => inv.Click_Tab(i)).GetComponent<Image>()).ToArray();
        inv.arrObj_Tab = Objs(5, "Tab", t);
        inv.arrColor_Grade = Colors(6);
        // weapons: 20 slots + 5 rows of 5 to unlock
        inv.arrWeaponSlot = Enumerable.Range(0, 45).Select(i =>
        {
            Button button = Btn("WeaponSlot" + i, inv.arrObj_Tab[0].transform, () => inv.Click_WeaponSlot(i));
            UI_Inventory_Weapon_Slot slot = button.gameObject.AddComponent<UI_Inventory_Weapon_Slot>();
            slot.button = button;
            slot.image_IconBG = Ui<Image>("image_IconBG", button.transform);
            slot.image_Icon = Ui<Image>("image_Icon", button.transform);
            slot.obj_Select = Ui<Image>("obj_Select", button.transform, false).gameObject;
            slot.obj_Equip = Ui<Image>("obj_Equip", button.transform, false).gameObject;
            slot.text_Enchant = Tmp("text_Enchant", button.transform);
            return slot;
        }).ToArray();
        inv.arrButton_WeaponUnlock = Enumerable.Range(0, 5).Select(i =>
        {
            Button b = Btn("button_WeaponUnlock" + i, inv.arrObj_Tab[0].transform, () => inv.Click_InventoryUnlock(i));
            Ui<Image>("Price", b.transform);                                     // child 0: shown on the next row to buy
            return b;
        }).ToArray();
        inv.arrSprite_WeaponSlotIconBG = Sprites("SlotBG", 6);
        // shields and armours: 12 cards (child 0 the select frame, child 1 the equip mark), 4 tier frames
        System.Action<Button> marks = b => { Ui<Image>("obj_Select", b.transform, false); Ui<Image>("obj_Equip", b.transform, false); };
        inv.arrButtonShieldSlot = Btns(12, "ShieldSlot", inv.arrObj_Tab[1].transform, (b, i) => { marks(b); b.onClick.AddListener(() => inv.Click_SheildSlot(i)); });
        inv.arrImage_ShieldTierFrame = Arr<Image>(4, "ShieldTierFrame", inv.arrObj_Tab[1].transform);
        inv.arrObj_ShieldTierFillIcon = Objs(4, "ShieldTierFillIcon", inv.arrObj_Tab[1].transform, false);
        inv.arrButtonArmorSlot = Btns(12, "ArmorSlot", inv.arrObj_Tab[2].transform, (b, i) => { marks(b); b.onClick.AddListener(() => inv.Click_ArmorSlot(i)); });
        inv.arrImage_ArmorTierFrame = Arr<Image>(4, "ArmorTierFrame", inv.arrObj_Tab[2].transform);
        inv.arrObj_ArmorTierFillIcon = Objs(4, "ArmorTierFillIcon", inv.arrObj_Tab[2].transform, false);
        // pets and trophies
        inv.arrPet = Enumerable.Range(0, 6).Select(i =>
        {
            Button b = Btn("PetSlot" + i, inv.arrObj_Tab[3].transform, () => inv.Click_PetSlot(i));
            UI_Pet pet = b.gameObject.AddComponent<UI_Pet>();
            pet.obj_SelectFrame = Ui<Image>("obj_SelectFrame", b.transform, false).gameObject;
            pet.obj_Icon = Ui<Image>("obj_Icon", b.transform, false).gameObject;
            pet.text_Name = Txt("text_Name", b.transform);
            pet.text_Subtitle = Txt("text_Subtitle", b.transform);
            return pet;
        }).ToArray();
        inv.arrSprite_Pet_Icon = Sprites("PetIcon", 6); inv.arrSprite_Pet_Icon_Frame = Sprites("PetIconFrame", 6);
        inv.arrSprite_Pet_Icon_Right = Sprites("PetIconRight", 6);
        inv.arrPvP = Enumerable.Range(0, 6).Select(i =>
        {
            Button b = Btn("PvPSlot" + i, inv.arrObj_Tab[4].transform, () => inv.Click_PvPSlot(i));
            UI_PvP_Slot slot = b.gameObject.AddComponent<UI_PvP_Slot>();
            slot.obj_SelectFrame = Ui<Image>("obj_SelectFrame", b.transform, false).gameObject;
            slot.obj_Icon = Ui<Image>("obj_Icon", b.transform, false).gameObject;
            slot.obj_Equip = Ui<Image>("obj_Equip", b.transform, false).gameObject;
            slot.text_Name = Txt("text_Name", b.transform);
            slot.text_Score = Txt("text_Score", b.transform);
            slot.text_Devilpower = Txt("text_Devilpower", b.transform);
            return slot;
        }).ToArray();
        inv.arrSprite_PvP_Icon = Sprites("PvPIcon", 6); inv.arrSprite_PvP_Icon_Frame = Sprites("PvPIconFrame", 6);

        // the buttons under the list
        inv.obj_WeaponButtons = Ui<RectTransform>("obj_WeaponButtons", t).gameObject;
        Transform wb = inv.obj_WeaponButtons.transform;
        Btn("button_Equip", wb, inv.Click_EquipButton);
        inv.button_Reinforcement = Btn("button_Reinforcement", wb, inv.Click_Enchant);
        inv.button_Disassemble = Btn("button_Disassemble", wb, inv.Click_Destroy);
        Btn("button_Reroll", wb, inv.Click_Reroll);
        Btn("button_LevelUp", wb, inv.Click_LevelUp);
        inv.obj_ShieldAndArmorButtons = Btn("obj_ShieldAndArmorButtons", t, inv.Callback_AddBox).gameObject;   // buy a box, 300 gold skulls

        // the sub-popups over the list: blind, title, enchant, dismantle, reroll, level-up, big hit
        inv.obj_Blind = Btn("obj_Blind", t, () => { inv.DisableBlind(); gm.playerController.PPController.SetBlur(false); }, null, false).gameObject;
        Cover(inv.obj_Blind.GetComponent<Image>());
        inv.obj_Title = Ui<RectTransform>("obj_Title", t, false).gameObject;
        inv.text_Title = Txt("text_Title", inv.obj_Title.transform);
        inv.obj_Enchant = Ui<RectTransform>("obj_Enchant", t, false).gameObject;       // first Text: the cost; first Button: enchant
        Txt("text_NeedSoul", inv.obj_Enchant.transform);
        inv.button_Enchant_Popup = Btn("button_Enchant_Popup", inv.obj_Enchant.transform, inv.Callback_Enchant);
        inv.obj_Destroy = Ui<RectTransform>("obj_Destroy", t, false).gameObject;       // Texts 0, 1: souls, souls with the ad
        inv.text_DestroyGetSoul = Txt("text_DestroyGetSoul", inv.obj_Destroy.transform);
        inv.text_DestroyGetSoulWithAD = Txt("text_DestroyGetSoulWithAD", inv.obj_Destroy.transform);
        inv.button_Destroy_Popup = Btn("button_Destroy_Popup", inv.obj_Destroy.transform, () => inv.ShowDestroyPopup(false));
        Btn("button_Destroy_AD", inv.obj_Destroy.transform, () => inv.ShowDestroyPopup(true));
        inv.image_DestroyCheckbox = Btn("button_DestroyCheckbox", inv.obj_Destroy.transform, inv.Click_DestroyCheckBox).GetComponent<Image>();
        inv.arrSprite_DestroyCheckbox = Sprites("Checkbox", 2);
        inv.obj_Reroll = Ui<RectTransform>("obj_Reroll", t, false).gameObject;         // first Text: the skull cost
        Txt("text_NeedSkull", inv.obj_Reroll.transform);
        inv.button_Reroll_Skull = Btn("button_Reroll_Skull", inv.obj_Reroll.transform, () => inv.Callback_Reroll(0));
        inv.button_Reroll_GoldSkull = Btn("button_Reroll_GoldSkull", inv.obj_Reroll.transform, () => inv.Callback_Reroll(1));
        inv.text_Reroll_Damage_Max = Tmp("text_Reroll_Damage_Max", inv.obj_Reroll.transform);     // the gauges of the popup
        inv.text_Reroll_Critical_Max = Tmp("text_Reroll_Critical_Max", inv.obj_Reroll.transform);
        inv.obj_LevelUp = Ui<RectTransform>("obj_LevelUp", t, false).gameObject;       // first TMP: red souls; first Button: level up
        Tmp("text_RedSoulCount", inv.obj_LevelUp.transform);
        Btn("button_LevelUp_Popup", inv.obj_LevelUp.transform, inv.Callback_LevelUp);
        Btn("button_GoToShop", inv.obj_LevelUp.transform, inv.BoxOpen);
        inv.obj_BigHit = Ui<RectTransform>("obj_BigHit", t, false).gameObject;
        inv.button_BigHit = Btn("button_BigHit", inv.obj_BigHit.transform, () => inv.obj_BigHit.SetActive(false));
        inv.image_BigHitBackground = Ui<Image>("image_BigHitBackground", inv.obj_BigHit.transform, false);
        inv.text_BigHitTitle = Tmp("text_BigHitTitle", inv.obj_BigHit.transform);
        inv.text_BigHitCount = Tmp("text_BigHitCount", inv.obj_BigHit.transform);
        inv.text_BigHitDescription = Tmp("text_BigHitDescription", inv.obj_BigHit.transform);

        // the info box (panel_InventoryInfo: weapon / shield-armour info in its "InfoBox"; pet and trophy info beside)
        Transform info = Ui<RectTransform>("panel_InventoryInfo", canvas, false);
        ui.panel_InventoryInfo = info.gameObject;
        Transform box = Ui<RectTransform>("InfoBox", info);
        inv.obj_WeaponInfo = Ui<RectTransform>("obj_WeaponInfo", box).gameObject;
        inv.obj_ShieldAndArmorInfo = Ui<RectTransform>("obj_ShieldAndArmorInfo", box, false).gameObject;
        inv.obj_PetInfo = Ui<RectTransform>("obj_PetInfo", info, false).gameObject;
        inv.obj_PvPInfo = Ui<RectTransform>("obj_PvPInfo", info, false).gameObject;
        inv.text_InfoName = Txt("text_InfoName", box);
        inv.text_InfoEnchant = Txt("text_InfoEnchant", box);
        inv.text_InfoType = Txt("text_InfoType", box);
        inv.text_InfoItemLevel = Txt("text_InfoItemLevel", box);
        inv.text_InfoPower = Tmp("text_InfoPower", inv.obj_WeaponInfo.transform);
        inv.text_InfoDamage = Tmp("text_InfoDamage", inv.obj_WeaponInfo.transform);
        inv.text_InfoCritical = Tmp("text_InfoCritical", inv.obj_WeaponInfo.transform);
        inv.text_InfoSkill = Tmp("text_InfoSkill", inv.obj_WeaponInfo.transform);
        inv.text_InfoShieldAndArmorSkill = Txt("text_InfoShieldAndArmorSkill", inv.obj_ShieldAndArmorInfo.transform);
        inv.arrText_InfoShieldAndArmorPassiveSkill = Enumerable.Range(0, 3).Select(i => Txt("text_PassiveSkill" + i, inv.obj_ShieldAndArmorInfo.transform)).ToArray();
        inv.text_Pet_Info_Name = Tmp("text_Pet_Info_Name", inv.obj_PetInfo.transform);
        inv.text_Pet_Info_Subtitle = Tmp("text_Pet_Info_Subtitle", inv.obj_PetInfo.transform);
        inv.text_Pet_Info_Discription = Tmp("text_Pet_Info_Discription", inv.obj_PetInfo.transform);
        inv.text_PvPInfo_Name = Tmp("text_PvPInfo_Name", inv.obj_PvPInfo.transform);
        inv.text_PvPInfo_DP = Tmp("text_PvPInfo_DP", inv.obj_PvPInfo.transform);
        inv.text_DevilPower = Txt("text_DevilPower", info);
    }

    // ---------------------------------------------------------------- chests
    static UI_Chest chestPanel;

    static void BuildChestPanel()
    {
        UI_Chest chest = chestPanel = Ui<UI_Chest>("panel_Chest", canvas, false);
        ui.panel_Chest = chest.gameObject;
        ui.ui_Chest = chest;
        chest.button_Open = Btn("button_Open", chest.transform, chest.Click_OpenButton);
        chest.button_Back = Btn("button_Back", chest.transform, ui.Click_Chest_Back);
        chest.text_Error = Txt("text_Error", chest.transform);
        chest.obj_FastOpen = Ui<RectTransform>("obj_FastOpen", chest.transform).gameObject;
        chest.obj_Get = Ui<RectTransform>("obj_Get", chest.transform, false).gameObject;
        chest.text_GetItemName = Txt("text_GetItemName", chest.obj_Get.transform);
        chest.text_GetItemDamage = Txt("text_GetItemDamage", chest.obj_Get.transform);
        chest.ani_Character = ui.ani_Character;
        chest.cam_BG = ui.cam_BG;
        // the chests stand in the menu's world: one at the opening spot, the rest in line
        chest.ts_Open = Add<Transform>("ts_Open", chest.transform);
        chest.ts_Standby = Add<Transform>("ts_Standby", chest.transform);
        chest.ts_Standby.localPosition = new Vector3(1f, 0f, 0f);
        chest.arrColor_Grade = Colors(6);
        chest.arrSprite_Grade = Sprites("Grade", 6);
        // the reward card (ShowItem shows it, CloseItem hides it) holds the reward's texts, level-up effect and gauge
        chest.ani_Reward = Add<Animator>("ani_Reward", chest.transform, false);
        Transform card = chest.ani_Reward.transform;
        chest.text_Name = Add<TextMeshPro>("text_Name", card);
        chest.text_Level = Add<TextMeshPro>("text_Level", card);
        chest.text_Devilpower = Add<TextMeshPro>("text_Devilpower", card);
        chest.obj_LevelUp = Go("obj_LevelUp", card);
        Arr<ParticleSystem>(3, "ps", chest.obj_LevelUp.transform);
        chest.obj_Gage = Go("obj_Gage", card, false);
        chest.sr_GageStack = Add<SpriteRenderer>("sr_GageStack", chest.obj_Gage.transform);
        chest.text_GageStack = Add<TextMeshPro>("text_GageStack", chest.obj_Gage.transform);
        // the chest prefabs and their weapon data are made with the other prefabs (BuildChests)
    }

    // ---------------------------------------------------------------- collection
    static void BuildCollection()
    {
        UI_Collection col = Add<UI_Collection>("UI_Collection", null);
        ui.ui_Collection = col;
        col.obj_Collection = Ui<RectTransform>("obj_Collection", canvas, false).gameObject;
        ui.panel_Collection = col.obj_Collection;
        Transform t = col.obj_Collection.transform;
        col.image_Collection = Add<SpriteRenderer>("image_Collection", t);
        col.arrSprite_Collection = Sprites("Collection", 2);
        col.arrObj_EpicWeapons = Objs(5, "EpicWeapon", t, false);
        col.obj_GodWeaponsParent = Go("obj_GodWeaponsParent", t);
        col.arrObj_GodWeapons = Enumerable.Range(0, 3).Select(i => Add<SpriteRenderer>("GodWeapon" + i, col.obj_GodWeaponsParent.transform, false).gameObject).ToArray();
        col.godData = new[] { WEAPON_TYPE.SWORD, WEAPON_TYPE.SPEAR, WEAPON_TYPE.CLAW }.Select(w => Weapon("GodData_" + w, w)).ToArray();
        col.text_Top = Tmp("text_Top", t);
        col.text_Count = Tmp("text_Count", t);
        col.button_Get = Btn("button_Get", t, () => col.obj_SelectWeapon.SetActive(true), null, false);
        col.text_GetButton = Tmp("text_GetButton", col.button_Get.transform);
        col.obj_SelectWeapon = Ui<RectTransform>("obj_SelectWeapon", t, false).gameObject;
        for (int i = 0; i < 3; i++)
        {
            int n = i;
            Btn("button_GodWeapon" + i, col.obj_SelectWeapon.transform, () => col.GetCollectionWeapon(n));
        }
        ui.obj_Shop_BackButton = Btn("obj_Shop_BackButton", canvas, ui.Click_Shop_Back, null, false).gameObject;
    }

    static WeaponData Weapon(string name, WEAPON_TYPE type)
    {
        WeaponData data = Asset<WeaponData>(name);
        data.name = name;
        data.type = type;
        return data;
    }

    // ---------------------------------------------------------------- shop
    static void BuildShop()
    {
        UI_Shop shop = Ui<UI_Shop>("obj_UI_Shop", canvas, false);
        ui.uI_Shop = shop;
        ui.obj_UI_Shop = ui.panel_Shop = shop.gameObject;
        Transform t = shop.transform;
        // shop items tell a tap from a drag (UI_Shop_Button.OnPressUp)
        System.Action<string, UnityEngine.Events.UnityAction> item = (name, buy) =>
            Btn(name, t).gameObject.AddComponent<UI_Shop_Button>().OnPressUp = On(buy);
        for (int i = 0; i < 3; i++) { int n = i; item("button_WhiteSkull" + i, () => shop.Click_Buy_White_Skull(n)); }
        for (int i = 0; i < 5; i++) { int n = i; item("button_GoldSkull" + i, () => shop.Click_Buy_Gold_Skull(n)); }
        for (int i = 0; i < 5; i++) { int n = i; item("button_Box" + i, () => shop.Click_Buy_Box(n)); }   // 3 armour, 4 shield box
        for (int i = 0; i < 2; i++) { int n = i; item("button_WeaponLevelUp" + i, () => shop.Click_Buy_WeaponLevelUp(n)); }
        item("button_Key1", () => shop.Click_Buy_Key(1));
        item("button_Key11", () => shop.Click_Buy_Key(11));
        shop.arrButton_Package = Enumerable.Range(0, 4).Select(i =>
        {
            Button b = Btn("button_Package" + i, t);
            b.gameObject.AddComponent<UI_Shop_Button>().OnPressUp = On(() => shop.Click_Buy_Package(i));
            return b;
        }).ToArray();
        shop.arrObj_Package1OnOff = Objs(2, "Package1OnOff", shop.arrButton_Package[0].transform);
        shop.arrObj_Package2OnOff = Objs(2, "Package2OnOff", shop.arrButton_Package[1].transform);
        shop.arrObj_Package3OnOff = Objs(2, "Package3OnOff", shop.arrButton_Package[2].transform);
        shop.arrObj_Package4OnOff = Objs(2, "Package4OnOff", shop.arrButton_Package[3].transform);
        shop.arrButton_Pet = Enumerable.Range(0, 5).Select(i =>
        {
            Button b = Btn("button_Pet" + i, t);
            b.gameObject.AddComponent<UI_Shop_Button>().OnPressUp = On(() => shop.Click_Buy_Pet(i));
            return b;
        }).ToArray();
        shop.arrObj_Pet1OnOff = Objs(2, "Pet1OnOff", shop.arrButton_Pet[0].transform);
        shop.arrObj_Pet2OnOff = Objs(2, "Pet2OnOff", shop.arrButton_Pet[1].transform);
        shop.arrObj_Pet3OnOff = Objs(2, "Pet3OnOff", shop.arrButton_Pet[2].transform);
        shop.arrObj_Pet4OnOff = Objs(2, "Pet4OnOff", shop.arrButton_Pet[3].transform);
        shop.arrObj_Pet5OnOff = Objs(2, "Pet5OnOff", shop.arrButton_Pet[4].transform);
        shop.obj_Popup_KeyPackage = Ui<RectTransform>("obj_Popup_KeyPackage", t, false).gameObject;
        Btn("button_Close", shop.obj_Popup_KeyPackage.transform, () => shop.obj_Popup_KeyPackage.SetActive(false));

        // the buy popup
        UI_Popup_Shop popup = Ui<UI_Popup_Shop>("popup_Shop", canvas, false);
        Cover(popup.gameObject.AddComponent<Image>());
        shop.popup_Shop = popup;
        popup.arrObj_Skull = Objs(3, "Skull", popup.transform, false);
        popup.arrObj_Pet = Objs(5, "Pet", popup.transform, false);
        popup.arrObj_Weapon = Objs(5, "Weapon", popup.transform, false);
        popup.button_Buy = Btn("button_Buy", popup.transform);
        popup.button_Cash = Btn("button_Cash", popup.transform);
        popup.button_GoldSkull = Btn("button_GoldSkull", popup.transform);
        popup.button_Close = Btn("button_Close", popup.transform);
    }

    // ---------------------------------------------------------------- PvP
    static void BuildPvP()
    {
        UI_PvP pvp = Ui<UI_PvP>("panel_PvP", canvas, false);
        ui.panel_PvP = pvp.gameObject;
        ui.ui_PvP = pvp;
        Transform t = pvp.transform;
        pvp.fee_GrowUp = 100;
        pvp.fee_Max = 1000;
        pvp.text_Score = Tmp("text_Score", t);
        pvp.ani_Icon = pvp.gameObject.AddComponent<Animator>();
        pvp.ts_Guage = Ui<RectTransform>("ts_Guage", t);
        pvp.ts_Arrow = Ui<RectTransform>("ts_Arrow", t);
        pvp.image_Guage = Ui<Image>("image_Guage", t);
        pvp.button_Start = Btn("button_Start", t, ui.Click_PvP);
        pvp.text_Price = Tmp("text_Price", pvp.button_Start.transform);
        Btn("button_PvP_Back", t, ui.Click_PvP_Back);
        Btn("button_Leaderboard", t, pvp.Click_ShowLeaderboard);
        // one reward every 100 points up to maxScore (2400): per 600 points skulls, shield box, gold skulls, armour box, skulls, costume
        pvp.arrRewards = Enumerable.Range(0, 24).Select(i =>
        {
            int score = (i + 1) * 100, tier = score / 600;
            switch (score % 600)
            {
                case 100: return new PvPReward { type = REWARD_TYPE.NORMAL_SKULL, count = (10 + 2 * tier) * 1000 };
                case 200: return new PvPReward { type = REWARD_TYPE.SHIELD, count = 1 + tier / 2 };
                case 300: return new PvPReward { type = REWARD_TYPE.GOLD_SKULL, count = 300 + 50 * tier };
                case 400: return new PvPReward { type = REWARD_TYPE.ARMOR, count = 1 + tier / 2 };
                case 500: return new PvPReward { type = REWARD_TYPE.NORMAL_SKULL, count = (20 + 4 * tier) * 1000 };
                default: return new PvPReward { type = REWARD_TYPE.COSTUME, count = 1 };
            }
        }).ToArray();
        Transform icons = Ui<RectTransform>("Rewards", t);
        pvp.arrIcons = Enumerable.Range(0, 24).Select(i =>
        {
            Button b = Btn("RewardIcon" + i, icons, () => pvp.Click_Reward(i));
            UI_PvP_Reward_Icon icon = b.gameObject.AddComponent<UI_PvP_Reward_Icon>();
            icon.image_Icon = Ui<Image>("image_Icon", b.transform);
            icon.arrSprite_Icon = Sprites("PvPRewardIcon", 6);
            icon.arrSprite_Icon_Costume = Sprites("PvPCostumeIcon", 6);
            icon.obj_Check = Ui<Image>("obj_Check", b.transform, false).gameObject;
            icon.text_Count = Tmp("text_Count", b.transform);
            icon.text_Score = Tmp("text_Score", b.transform);
            icon.image_Frame = b.GetComponent<Image>();
            icon.arrSprite_Frame = Sprites("PvPRewardFrame", 2);
            return icon;
        }).ToArray();
        pvp.arrSprite_Costume = Sprites("Costume", 6);
        pvp.obj_Reward_Popup = Btn("obj_Reward_Popup", t, null, null, false).gameObject;
        Cover(pvp.obj_Reward_Popup.GetComponent<Image>());
        pvp.obj_Reward_Popup.GetComponent<Button>().onClick.AddListener(() => pvp.obj_Reward_Popup.SetActive(false));
        pvp.image_Reward_Popup_Icon = Ui<Image>("image_Reward_Popup_Icon", pvp.obj_Reward_Popup.transform);
        pvp.text_Reward_Popup_Name = Tmp("text_Reward_Popup_Name", pvp.obj_Reward_Popup.transform);

        // in the match: both HP rows and kill gauges
        UI_InGame_PvP ingame = Ui<UI_InGame_PvP>("obj_InGameUI_PvP", canvas, false);
        ui.ingame_PvP = ingame;
        ui.obj_InGameUI_PvP = ingame.gameObject;
        ingame.arrObj_Player_HP = Objs(6, "PlayerHP", ingame.transform);
        ingame.arrObj_AI_HP = Objs(6, "AIHP", ingame.transform);
        ingame.ani_Spawn_PlayerFloor = Ui<Animator>("ani_Spawn_PlayerFloor", ingame.transform);
        ingame.ani_Spawn_AIFloor = Ui<Animator>("ani_Spawn_AIFloor", ingame.transform);
        ingame.ani_Icon_Named = Ui<Animator>("ani_Icon_Named", ingame.transform);
        // the match's pause button (the run HUD's one is hidden in PvP): options, whose Exit leaves the match as a loss
        Btn("button_pause", ingame.transform, () => { ui.panel_Option.SetActive(true); ui.ui_Option.Show(true); ui.Click_Pause(); });

        // the result
        UI_PvP_Result result = Ui<UI_PvP_Result>("pvp_Result", canvas, false);
        ui.pvp_Result = result;
        result.image_Icon = Ui<Image>("image_Icon", result.transform);
        Ui<Image>("Back", result.image_Icon.transform); Ui<Image>("Crown", result.image_Icon.transform, false);   // child 1: win
        result.arrSprite_Icon = Sprites("PvPResultIcon", 2);
        result.text_Title = Tmp("text_Title", result.transform);
        result.text_WinningStreaks = Tmp("text_WinningStreaks", result.transform);
        result.text_Score = Tmp("text_Score", result.transform);
        result.text_GetScore = Tmp("text_GetScore", result.transform);
        result.text_GoldSkull = Txt("text_GoldSkull", Ui<RectTransform>("GoldSkull", result.transform, false));
        result.button = Btn("button_OK", result.transform, ui.Click_ExitTower, null, false);
    }

    // ---------------------------------------------------------------- talents
    static void BuildTalent()
    {
        UI_Talent talent = Ui<UI_Talent>("panel_Talent", canvas, false);
        ui.panel_Talent = talent.gameObject;
        ui.ui_Talent = talent;
        Transform t = talent.transform;
        talent.rt_content = Ui<RectTransform>("rt_content", t);
        for (int i = 0; i < 18; i++)                                 // slot i = TALENT i; 2 pages of 9
        {
            int n = i;
            Button b = Btn("TalentSlot" + i, talent.rt_content, () => talent.Click_TalentButton(n));
            UI_Talent_Slot slot = b.gameObject.AddComponent<UI_Talent_Slot>();
            slot.talent = (TALENT)i;
            slot.image_Icon = Ui<Image>("image_Icon", b.transform);
            slot.text_Level = Txt("text_Level", b.transform);
            slot.image_MaxLevelFrame = Ui<Image>("image_MaxLevelFrame", b.transform, false);
            slot.image_SelectFrame = Ui<Image>("image_SelectFrame", b.transform, false);
            slot.image_Frame = b.GetComponent<Image>();
        }
        talent.arrImage_Page = Arr<Image>(2, "Page", t);
        Btn("button_Left", t, talent.Click_LeftButton);
        Btn("button_Right", t, talent.Click_RightButton);
        Btn("button_Talent_Back", t, ui.Click_Talent_Back);
        talent.button_Get = Btn("button_Get", t, talent.Click_Gotcha);
        Tmp("text_Key", talent.button_Get.transform);
        talent.obj_Info = Ui<RectTransform>("obj_Info", t, false).gameObject;
        talent.image_Icon = Ui<Image>("image_Icon", talent.obj_Info.transform);
        talent.text_InfoName = Txt("text_InfoName", talent.obj_Info.transform);
        talent.text_InfoLevel = Txt("text_InfoLevel", talent.obj_Info.transform);
        talent.text_InfoType = Txt("text_InfoType", talent.obj_Info.transform);
        talent.text_InfoValue = Tmp("text_InfoValue", talent.obj_Info.transform);
        talent.text_InfoDiscription = Tmp("text_InfoDiscription", talent.obj_Info.transform);
        talent.obj_NoTalent = Ui<RectTransform>("obj_NoTalent", t, false).gameObject;
        talent.arrSprite_Category = Sprites("TalentCategory", 2);
        talent.obj_BlockInput = Cover(Ui<Image>("obj_BlockInput", t, false)).gameObject;
        talent.obj_Popup = Btn("obj_Popup", t, null, null, false).gameObject;
        Cover(talent.obj_Popup.GetComponent<Image>());
        talent.obj_Popup.GetComponent<Button>().onClick.AddListener(() => talent.obj_Popup.SetActive(false));
        Transform popup = talent.obj_Popup.transform;
        talent.image_Popup_Category = Ui<Image>("image_Popup_Category", popup);
        talent.image_Popup_Icon = Ui<Image>("image_Popup_Icon", popup);
        talent.text_CategoryName = Tmp("text_CategoryName", popup);
        talent.text_TalentName = Tmp("text_TalentName", popup);
        talent.text_TalentLevel = Tmp("text_TalentLevel", popup);
        talent.text_TalentDiscription = Tmp("text_TalentDiscription", popup);
        talent.obj_Particle = Go("obj_Particle", t, false);
        Arr<ParticleSystem>(3, "ps", talent.obj_Particle.transform);
        talent.arrColor_ParticleColor = Colors(3);
    }

    // ---------------------------------------------------------------- quests
    static void BuildQuest()
    {
        UI_Quest quest = Ui<UI_Quest>("panel_Quest", canvas, false);
        quest.gameObject.AddComponent<Animator>();
        ui.panel_Quest = quest.gameObject;
        ui.ui_Quest = quest;
        Transform t = quest.transform;
        quest.arrText = Enumerable.Range(0, 3).Select(i => Tmp("text_Quest" + i, t)).ToArray();
        quest.arrButton_Complete = Btns(3, "button_Complete", t, (b, i) => b.onClick.AddListener(() => quest.Click_Complete(i)));
        quest.arrImage_Reward_Icon = Arr<Image>(3, "image_Reward_Icon", t);
        quest.arrText_Reward_Count = Enumerable.Range(0, 3).Select(i => Txt("text_Reward_Count" + i, t)).ToArray();
        quest.arrObj_Check = Objs(4, "Check", t, false);
        quest.arrButton_Change = Btns(3, "button_Change", t, (b, i) => b.onClick.AddListener(() => quest.Click_Change(i)));
        quest.button_AllCompleteReward = Btn("button_AllCompleteReward", t, () => quest.Click_Complete(3));
        quest.text_AllQuestComplete = Tmp("text_AllQuestComplete", t);
        Btn("button_Quest_Close", t, quest.Close);
    }

    // ---------------------------------------------------------------- boss package
    static void BuildBossPackagePopup()
    {
        Transform popup = Cover(Ui<Image>("obj_BossPackage", canvas, false)).transform;
        ui.obj_BossPackage = popup.gameObject;
        popup.gameObject.AddComponent<BossPackagePopupAnimation>().animator = popup.gameObject.AddComponent<Animator>();   // its shine
        ui.arrObj_BossPackageButton = bossPackageSigns;
        ui.arrObj_TopIcon = Objs(Towers, "TopIcon", popup, false);
        ui.arrObj_WeaponIcon = Objs(Towers, "WeaponIcon", popup, false);
        ui.arrObj_BossPackageReward = Objs(Towers, "BossPackageReward", popup, false);
        ui.text_BossPackageTitle = Tmp("text_BossPackageTitle", popup);
        ui.text_BossPackageWeaponName = Tmp("text_BossPackageWeaponName", popup);
        ui.text_BossPackageWeaponLevel = Tmp("text_BossPackageWeaponLevel", popup);
        ui.text_BossPackageWeaponMaxDmg = Tmp("text_BossPackageWeaponMaxDmg", popup);
        ui.text_BossPackageWeaponMaxCri = Tmp("text_BossPackageWeaponMaxCri", popup);
        ui.text_BossPackageWeaponSkillName = Tmp("text_BossPackageWeaponSkillName", popup);
        ui.text_BossPackagePrice = Tmp("text_BossPackagePrice", popup);
        Btn("button_Buy", popup, ui.Click_BuyBossPakcage);
        Btn("button_Close", popup, () => popup.gameObject.SetActive(false));
        ui.epicData = EpicData();
    }
}
