using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Opening chests, the inventory, the local save.
public class InventoryTests
{
    // a sword of that grade and item level, as WeaponSaveData holds it
    static string Sword(ITEM_GRADE grade, int level)
    {
        return string.Format("0/{0}/0/0/0/0/SWORD_NAME_{1}_T0/{2}/7.2/10.8/9/0.009/0.038/0.02/0/0/0/-1|", (int)grade, grade, level);
    }

    static readonly string Starter = Sword(ITEM_GRADE.NORMAL, 1);

    // a player past the tutorials with these chests, weapons and currencies
    static System.Action Player(string chests = "", string weapons = null, int soul = 0, int skull = 0, int goldSkull = 0,
                                int redSoul = 0, int lastFloor = 0)
    {
        return () =>
        {
            Game.Veteran(lastFloor);
            ObscuredPrefs.SetString("Chest", chests);
            if (weapons != null) ObscuredPrefs.SetString("WeaponSaveData", weapons);
            ObscuredPrefs.SetInt("Soul", soul);
            ObscuredPrefs.SetInt("Skull", skull);
            ObscuredPrefs.SetInt("GoldSkull", goldSkull);
            ObscuredPrefs.SetInt("WeaponLevelUpScroll", redSoul);
        };
    }

    static InventoryManager Inv { get { return InventoryManager.instance; } }
    static UI_Chest ChestPanel { get { return UIManager.instance.ui_Chest; } }
    static Weapon Item(int n) { return (Weapon)Inv.listItem[n]; }
    static string Text(string name) { return Game.Find(name).GetComponent<Text>().text; }
    static bool Interactable(string name) { return Game.Find(name).GetComponent<Button>().interactable; }

    static void OpenPanel(string button)
    {
        Game.Tap(button);
        Engine.Run(1f);
    }

    // one press of Open, once the chest panel lets it be pressed again
    static void PressOpen()
    {
        Assert.True(Game.RunUntil(() => ChestPanel.button_Open.interactable, 5f));
        Game.Tap("button_Open");
    }

    static string ShieldSave()
    {
        return string.Join("|", Inv.listShield.Select(s => ((Shield)s).GetSaveData()));
    }

    // ---------------------------------------------------------------- opening chests
    [Fact]
    public void OpenTakesTheFirstChestAndRevealsEachRewardInTurn()
    {
        Game.Load(Player(chests: "5|-1|"));
        OpenPanel("button_Main_Chest");

        PressOpen();                                             // a normal chest: weapons, skulls, maybe gold skulls
        Assert.Equal("-1|", ObscuredPrefs.GetString("Chest", ""));
        Assert.Equal("1", UIManager.instance.text_ChestCount.text);
        int weapons = Inv.listItem.Count - 1;
        Assert.InRange(weapons, 1, 3);
        Assert.Equal(JsonManager.instance.GetLanguageText(Item(1).name), ChestPanel.text_Name.text);
        Assert.InRange(GameManager.instance.skullCount, 100, 200);
        int rewards = weapons + 1 + (GameManager.instance.goldSkullCount > 0 ? 1 : 0);
        int reveals = 1;
        for (; !ChestPanel.button_Back.interactable; reveals++) PressOpen();
        Assert.Equal(rewards + 1, reveals);                      // the press after the last reward moves the next chest up

        string shields = ShieldSave();
        PressOpen();                                             // the shield box: one shield card
        Assert.Equal("", ObscuredPrefs.GetString("Chest", "x"));
        Assert.NotEqual(shields, ShieldSave());
        Assert.Contains(Inv.listShield, s => JsonManager.instance.GetLanguageText(((Shield)s).name) == ChestPanel.text_Name.text);
        PressOpen();

        Assert.True(ChestPanel.button_Back.interactable);
        Assert.False(ChestPanel.button_Open.interactable);
        Assert.Equal("You have no chest.", ChestPanel.text_Error.text);
        Game.Tap("button_Back");
        Engine.Run(1.5f);
        Assert.False(UIManager.instance.panel_Chest.activeSelf);
        Assert.True(UIManager.instance.panel_Menu.activeSelf);
    }

    [Fact]
    public void TheBackKeyDuringAFastOpenLeavesTheGameAtNormalSpeed()
    {
        Game.Load(Player(chests: "5|5|5|"));
        OpenPanel("button_Main_Chest");

        Input.PressMouse(0);                                     // the finger held down opens fast
        Engine.Run(1f);
        Assert.Equal(2f, Time.timeScale);
        Input.PressKey(KeyCode.Escape);
        Engine.Run(1f);
        Assert.False(UIManager.instance.panel_Chest.activeSelf);
        Input.ReleaseMouse(0);
        Engine.Step();

        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OpenIsRefusedWhileTheBagIsFull()
    {
        Game.Load(Player(chests: "5|", weapons: string.Concat(Enumerable.Repeat(Starter, 20))));
        OpenPanel("button_Main_Chest");

        Assert.False(ChestPanel.button_Open.interactable);
        Assert.Equal("Your inventory is full.", ChestPanel.text_Error.text);
        Game.Tap("button_Open");
        Engine.Run(1f);
        Assert.Equal("5|", ObscuredPrefs.GetString("Chest", ""));
        Assert.Equal(20, Inv.listItem.Count);
    }

    // ---------------------------------------------------------------- the inventory
    [Fact]
    public void EquipEnchantDismantleRerollLevelUpAndUnlockFromTheInventory()
    {
        Game.Load(Player(weapons: Starter + Sword(ITEM_GRADE.UNIQUE, 6) + Sword(ITEM_GRADE.NORMAL, 6),
                         soul: 1000, skull: 1000, goldSkull: 2000, redSoul: 1, lastFloor: 130));
        GameManager gm = GameManager.instance;
        OpenPanel("button_Main_Inventory");

        Game.Tap("WeaponSlot1");                                 // select, then equip
        Game.Tap("WeaponSlot1");
        Assert.Equal(1, ObscuredPrefs.GetInt("EquipedWeaponNum", 0));
        Assert.Same(Item(1), Inv.equipedWeapon);

        Game.Tap("button_Reinforcement");                        // Lv.6 unique: 6 x 1.2 x (0.5 + 1.02^7) souls
        Assert.Equal("12", Text("text_NeedSoul"));
        Game.Tap("button_Enchant_Popup");
        Assert.Equal(1000 - 12, gm.soulCount);
        Assert.Equal(1, Item(1).enchant);
        Assert.Equal(12, Item(1).totalSoul);
        Game.Tap("obj_Blind");

        int soul = gm.soulCount;
        Game.Tap("WeaponSlot2");                                 // a normal one: no confirmation
        Game.Tap("button_Disassemble");
        Assert.Equal("+3", Text("text_DestroyGetSoul"));         // 6 x 0.5
        Game.Tap("button_Destroy_Popup");
        Assert.Equal(soul + 3, gm.soulCount);
        Assert.Equal(2, Inv.listItem.Count);
        Assert.Same(Item(1), Inv.equipedWeapon);

        Game.Tap("button_Reroll");                               // the equipped one is selected again
        Assert.Equal("240", Text("text_NeedSkull"));             // 1.2 x 200
        Game.Tap("button_Reroll_Skull");
        Assert.Equal(1000 - 240, gm.skullCount);
        Assert.Equal(1, Item(1).rerollCount);
        Assert.InRange(Item(1).damage, Item(1).minDamage, Item(1).maxDamage);
        Engine.Run(0.5f);
        Game.Tap("button_Reroll_GoldSkull");
        Assert.Equal(2000 - 10, gm.goldSkullCount);
        Game.Tap("obj_Blind");

        Game.Tap("button_LevelUp");                              // 130 floors: tier 6 reached
        Game.Tap("button_LevelUp_Popup");
        Assert.Equal(7, Item(1).itemLevel);
        Assert.Equal(0, Item(1).enchant);
        Assert.Equal(0, gm.weaponLevelUpScrollCount);
        Game.Tap("obj_Blind");

        Game.Tap("button_WeaponUnlock0");
        Game.Tap("button_PopupYes");
        Assert.Equal(1, ObscuredPrefs.GetInt("InventoryUnlockCount", 0));
        Assert.Equal(2000 - 10 - 1000, gm.goldSkullCount);
        Assert.Null(Game.Find("button_WeaponUnlock0"));          // that row is open now
    }

    [Fact]
    public void EachSpendIsRefusedWhenTheCurrencyIsShort()
    {
        Game.Load(Player(weapons: Starter + Sword(ITEM_GRADE.UNIQUE, 6), soul: 5, skull: 100, goldSkull: 9, lastFloor: 130));
        GameManager gm = GameManager.instance;
        OpenPanel("button_Main_Inventory");
        Game.Tap("WeaponSlot1");

        Game.Tap("button_Reinforcement");                        // 12 souls needed
        Assert.False(Interactable("button_Enchant_Popup"));
        Game.Tap("obj_Blind");
        Game.Tap("button_Reroll");                               // 240 skulls / 10 gold skulls needed
        Assert.False(Interactable("button_Reroll_Skull"));
        Assert.False(Interactable("button_Reroll_GoldSkull"));
        Game.Tap("obj_Blind");

        Game.Tap("button_LevelUp");                              // no red soul: the shop is offered
        Game.Tap("button_LevelUp_Popup");
        Assert.Equal(6, Item(1).itemLevel);
        Assert.Equal("Not enough Red Souls. Go to the shop?", Text("text_Popup"));
        Game.Tap("button_PopupNo");
        Game.Tap("obj_Blind");

        Assert.False(Interactable("button_WeaponUnlock0"));      // 1000 gold skulls needed

        Assert.Equal(5, gm.soulCount);
        Assert.Equal(100, gm.skullCount);
        Assert.Equal(9, gm.goldSkullCount);
        Assert.Equal(0, Item(1).enchant);
        Assert.Equal(0, Item(1).rerollCount);
    }

    [Fact]
    public void LevelUpIsRefusedAboveTheHighestTierReached()
    {
        Game.Load(Player(weapons: Starter + Sword(ITEM_GRADE.UNIQUE, 6), redSoul: 1, lastFloor: 45));   // tier 2 reached
        OpenPanel("button_Main_Inventory");

        Game.Tap("WeaponSlot1");
        Game.Tap("button_LevelUp");
        Assert.False(Interactable("button_LevelUp_Popup"));
        Game.Tap("obj_Blind");
        Game.Tap("WeaponSlot0");                                 // Lv.1 is within reach
        Game.Tap("button_LevelUp");
        Game.Tap("button_LevelUp_Popup");

        Assert.Equal(6, Item(1).itemLevel);
        Assert.Equal(2, Item(0).itemLevel);
        Assert.Equal(0, GameManager.instance.weaponLevelUpScrollCount);
    }

    [Fact]
    public void AnEnchantBigHitGivesTheCostBack()
    {
        Game.Load(Player(weapons: Starter + Sword(ITEM_GRADE.UNIQUE, 6), soul: 100));
        DataManager.instance.WEAPON_ENCHANT_BIGHIT_PERCENT = 1f;   // the 10 % chance, made certain
        OpenPanel("button_Main_Inventory");
        Game.Tap("WeaponSlot1");

        Game.Tap("button_Reinforcement");
        Game.Tap("button_Enchant_Popup");
        Assert.Equal(100 - 12, GameManager.instance.soulCount);
        Assert.NotNull(Game.Find("obj_BigHit"));
        Engine.Run(3f);

        Assert.Equal(100, GameManager.instance.soulCount);
        Assert.Equal(1, Item(1).enchant);
    }

    [Fact]
    public void DismantleAllOfAGradeKeepsTheEquippedOneAndItsIndex()
    {
        string epic = Sword(ITEM_GRADE.EPIC, 6);
        Game.Load(() =>
        {
            Player(weapons: epic + Starter + epic + Sword(ITEM_GRADE.UNIQUE, 6) + epic)();
            ObscuredPrefs.SetInt("EquipedWeaponNum", 2);
        });
        OpenPanel("button_Main_Inventory");

        Game.Tap("WeaponSlot0");                                 // an epic one, all epics ticked
        Game.Tap("button_Disassemble");
        Game.Tap("button_DestroyCheckbox");
        Assert.Equal("+90", Text("text_DestroyGetSoul"));        // two unequipped epics, 6 x 7.5 each
        Game.Tap("button_Destroy_Popup");
        Assert.Equal("Dismantle all <color=#16BD00FF>Epic</color> weapons?", Text("text_Popup"));
        Game.Tap("button_PopupYes");

        Assert.Equal(new[] { ITEM_GRADE.NORMAL, ITEM_GRADE.EPIC, ITEM_GRADE.UNIQUE }, Inv.listItem.Select(w => w.grade));
        Assert.Equal(1, ObscuredPrefs.GetInt("EquipedWeaponNum", 0));
        Assert.Same(Item(1), Inv.equipedWeapon);
        Assert.Equal(90, GameManager.instance.soulCount);
    }

    [Fact]
    public void ShieldArmourPetAndTrophyTabs()
    {
        Game.Load(() =>
        {
            Player(goldSkull: 600)();
            ObscuredPrefs.SetString("ShieldSaveData", "1/0|0/0|0/0|2/1|0/0|0/0|0/0|0/0|0/0|1/0|0/0|0/0|");
            ObscuredPrefs.SetString("ArmorSaveData", "1/0|0/0|0/0|0/0|0/0|0/0|0/0|0/0|1/0|0/0|0/0|0/0|");
            ObscuredPrefs.SetBool("PvP_Reward_1200", true);
        });
        OpenPanel("button_Main_Inventory");
        UI_Inventory inv = UIManager.instance.uI_Inventory;

        Game.Tap("button_Tab1");                                 // shields: a card's info, a box for 300 gold skulls
        Game.Tap("ShieldSlot3");
        Assert.Equal(JsonManager.instance.GetLanguageText("SHIELD_NAME_3"), inv.text_InfoName.text);
        Assert.StartsWith("Lv.2 ", inv.text_InfoItemLevel.text);
        Game.Tap("ShieldSlot9");                                 // a legendary shield: a second tap equips it
        Game.Tap("ShieldSlot9");
        Assert.Equal(9, ObscuredPrefs.GetInt("EquipedShieldNum", 0));
        Assert.True(inv.arrButtonShieldSlot[9].transform.GetChild(1).gameObject.activeSelf);
        Assert.False(inv.arrButtonShieldSlot[0].transform.GetChild(1).gameObject.activeSelf);
        Game.Tap("obj_ShieldAndArmorButtons");
        Game.Tap("button_Tab2");                                 // armours: a card's info and passives; the box button buys an armour box
        Game.Tap("ArmorSlot8");
        Assert.Equal(JsonManager.instance.GetLanguageText("ARMOR_NAME_8"), inv.text_InfoName.text);
        Assert.StartsWith("Lv.1 ", inv.text_InfoItemLevel.text);
        Assert.Equal(new[] { "All damage +50%", "Critical +10%", "" }, inv.arrText_InfoShieldAndArmorPassiveSkill
            .Select(t => t.gameObject.activeSelf ? t.text : "").ToArray());
        Game.Tap("obj_ShieldAndArmorButtons");
        Assert.Equal("-1|-2|", ObscuredPrefs.GetString("Chest", ""));
        Assert.Equal(0, GameManager.instance.goldSkullCount);

        Game.Tap("button_Tab3");                                 // pets: info only
        Game.Tap("PetSlot2");
        Assert.Equal(JsonManager.instance.GetLanguageText("PET_NAME_2"), inv.text_Pet_Info_Name.text);

        Game.Tap("button_Tab4");                                 // trophies: a won one is put on, then off
        Game.Tap("PvPSlot1");
        Game.Tap("PvPSlot1");
        Assert.Equal(1, ObscuredPrefs.GetInt("PvP_Equip_Num", -1));
        Assert.True(UIManager.instance.arrObj_Trophy[1].activeSelf);
        Game.Tap("PvPSlot1");
        Assert.Equal(-1, ObscuredPrefs.GetInt("PvP_Equip_Num", -1));

        Game.Tap("button_Tab0");                                 // back on the weapons, the weapon buttons work again
        Game.Tap("button_Reinforcement");
        Assert.Equal(JsonManager.instance.GetLanguageText("ENCHANT"), inv.text_Title.text);

        Game.Tap("obj_Blind");                                   // the next run: two defend bubbles, +30 % chest floors
        OpenPanel("button_Inventory_Back");
        Game.Tap("button_Main_Continue");
        Assert.True(Game.RunUntil(() => GameManager.instance.playerController.currentHP > 0f, 5f));
        UI_SkillButton defend = UIManager.instance.arrSkillButton[(int)UI_SkillButton.SKILLBUTTON.DEFFENSE];
        Assert.Equal(2, defend.arrImage_Bubble.Count(b => b.enabled));
        Assert.False(defend.obj_Lock.activeSelf);
        Assert.Equal(0.3f, GameManager.instance.playerController.boxBonus);
    }

    // ---------------------------------------------------------------- the local save
    [Fact]
    public void AFreshSaveHasTheStarterSwordAndProgressSurvivesARestart()
    {
        Game.Load();
        Assert.Single(Inv.listItem);
        Assert.Equal("SWORD_NAME_NORMAL_T0", Item(0).name);
        Assert.Equal(1, Item(0).itemLevel);
        Assert.Same(Item(0), Inv.equipedWeapon);

        Game.Veteran();
        ObscuredPrefs.SetString("Chest", "-1|5|");
        ObscuredPrefs.SetInt("Soul", 100);
        Game.Restart();
        OpenPanel("button_Main_Chest");
        while (ObscuredPrefs.GetString("Chest", "") != "" || !ChestPanel.button_Back.interactable) PressOpen();
        Game.Tap("button_Back");
        Engine.Run(1.5f);
        OpenPanel("button_Main_Inventory");
        Game.Tap("WeaponSlot1");
        Game.Tap("WeaponSlot1");
        Game.Tap("button_Reinforcement");
        Game.Tap("button_Enchant_Popup");
        string weapons = ObscuredPrefs.GetString("WeaponSaveData", ""), shields = ShieldSave();
        int soul = GameManager.instance.soulCount, skull = GameManager.instance.skullCount;

        Game.Restart();

        Assert.Equal(weapons, string.Concat(Inv.listItem.Select(w => ((Weapon)w).GetSaveData() + "|")));
        Assert.Equal(shields, ShieldSave());
        Assert.Same(Item(1), Inv.equipedWeapon);
        Assert.Equal(1, Item(1).enchant);
        Assert.Equal(soul, GameManager.instance.soulCount);
        Assert.Equal(skull, GameManager.instance.skullCount);
        Assert.True(skull > 0);
    }
}
