// The Main scene as Main.unity would hold it: managers and services, the UI canvas with every panel, the tower, the
// player and the PvP bot with their pets, and the prefabs (under the inactive "Prefabs" root, as assets are).
// The engine stand-in fills every serialized reference left null with a blank placeholder and every null array/List
// with an empty one, so this sets only array lengths, values, prefabs and wiring.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class MainScene
{
    public const string CanvasName = "Canvas";
    public const int Towers = 5;                 // towers 1-5 (bosses Boss_T2 .. Boss_T5, tower 1 with Boss_T2)
    public const int LayerMonster = 8, LayerNamed = 9, LayerPlayer = 10, LayerFloor = 11;

    public static void Register()
    {
        LayerMask.SetLayerName(LayerMonster, "Monster");
        LayerMask.SetLayerName(LayerNamed, "Named");
        LayerMask.SetLayerName(LayerPlayer, "Player");
        LayerMask.SetLayerName(LayerFloor, "Floor");
        Engine.RegisterScene("Main", Build);
    }

    // what the builder made, for the later sections to wire to each other
    static GameManager gm;
    static UIManager ui;
    static InventoryManager im;
    static PoolManager poolManager;
    static Transform prefabs;

    public static void Build()
    {
        prefabs = Go("Prefabs", null, false).transform;   // prefab assets: never active themselves
        Pointer.covers.Clear();

        BuildManagers();
        BuildServices();
        BuildCameras();
        BuildWorld();      // tower, player, AI, pets, menu character
        BuildCanvas();     // every panel, wired to its handlers
        BuildPrefabs();    // pools, monsters, named, bosses, chests, skill data
    }

    // ---------------------------------------------------------------- managers
    static void BuildManagers()
    {
        gm = Add<GameManager>("GameManager", null);       // first: UI_SkillButton subscribes to it in Awake
        gm.maxTowerCount = Towers;

        DataManager dm = Add<DataManager>("DataManager", null);
        // one entry a tower (+1 for PvP's clamp to 0..5)
        dm.ENEMY_BASE_HP = new float[] { 1, 300, 2000, 12000, 60000, 300000 };
        dm.ENEMY_GROW_HP_BY_FLOOR = new float[] { 2, 12, 30, 150, 600, 2500 };
        dm.ENEMY_GROW_HP_BY_FLOOR_FACTOR = new float[] { 0.1f, 0.1f, 0.1f, 0.15f, 0.15f, 0.15f };
        dm.BOSS_HP_FACTOR = new float[] { 225, 225, 225, 225, 225, 225 };
        // souls for a dismantle by grade: all six grades (UI_Inventory indexes it by any weapon's grade, epic and god too);
        // EPIC and GOD scaled from HELL as UI_Inventory's grade factors are (3/2, 4/2)
        dm.WEAPON_DESTROY_GRADE_FACTOR = new float[] { 0.5f, 1f, 2f, 5f, 7.5f, 10f };

        Add<JsonManager>("JsonManager", null);

        TalentManager tm = Add<TalentManager>("TalentManager", null);
        for (int i = 0; i < tm.defaultTalents.Length; i++) tm.defaultTalents[i].icon = Asset<Sprite>("icon_Talent" + i);

        SoundManager sm = Add<SoundManager>("SoundManager", null);
        sm.audioSource_Effect = Add<AudioSource>("audioSource_Effect", sm.transform);
        sm.audioSource_BGM = Add<AudioSource>("audioSource_BGM", sm.transform);
        sm.arrClip = ClipNames.Select(n => Asset<AudioClip>(n)).ToArray();

        Add<QuestManager>("QuestManager", null);

        im = Add<InventoryManager>("InventoryManager", null);
        BuildInventoryData(im);

        poolManager = Add<PoolManager>("PoolManager", null);
    }

    // The sound bank: every clip the code plays by name.
    static readonly string[] ClipNames =
    {
        "GodWeapon_Opening", "boss_T1_rattling_1", "boss_T1_rattling_2", "boss_T1_rattling_3", "boss_T2_rattling_1",
        "boss_T2_rattling_2", "boss_T2_rattling_3", "boss_T2_beamdown", "boss_T2_finishbeam", "boss_T2_finishmove",
        "boss_T2_swing", "boss_T3_breath-finish", "boss_T3_dragonswing", "boss_T3_lightning_roar", "boss_T3_steb",
        "boss_T3_swing", "boss_T3_thunder", "boss_T4_crystal_shatter", "boss_T4_rattling_long", "boss_T4_rattling_short",
        "boss_common_dead", "boss_common_explosion", "boss_common_finish", "boss_common_swing", "cha_direct_kill",
        "minion_common_dead", "named_archer_fire", "named_archer_hit", "named_artillery_fire", "named_artillery_timer",
        "named_common_dead", "named_giant_footstep", "named_priest_burf", "named_sturner_elplosion", "named_treasure_hit",
        "pet_evileye_lightning", "pet_mimic_footstep", "pet_shadow_shot", "skill_claw_bloodyclaw",
        "skill_claw_wildbeating", "skill_claw_wildbeating_l", "skill_earthcutting_l", "skill_earthcutting_s",
        "skill_spear_flashoflight", "skill_spear_flashoflight_explosion", "skill_spear_thornshell",
        "skill_spirit_summon", "skill_spirit_unsummon", "skill_sword_summonsword", "summon_demon", "tower_barrier",
        "ui_btn_click", "ui_inapp_buy", "ui_inventory_bighit", "ui_inventory_break", "ui_inventory_dice",
        "ui_inventory_dice_bighit", "ui_inventory_equip", "ui_inventory_upgrade", "ui_looting_laning",
        "ui_looting_start", "ui_popup_close", "ui_popup_open", "ui_pvp_fullguage", "ui_result_conquest",
        "ui_result_death", "ui_reward_hit", "ui_reward_legendary_hell_item", "ui_reward_result",
        "bgm_boss", "bgm_T1", "bgm_T2", "bgm_T3", "bgm_T4", "bgm_T5",
    };

    // InventoryManager's inspector data: sprites, the 12 default shields and armours, skill data.
    static void BuildInventoryData(InventoryManager im)
    {
        im.arrSprite_SwordIcon = Sprites("SwordIcon", 24); im.arrSprite_SpearIcon = Sprites("SpearIcon", 24);
        im.arrSprite_ClawIcon = Sprites("ClawIcon", 24); im.arrSprite_EpicIcon = Sprites("EpicIcon", 5);
        im.arrSprite_GodIcon = Sprites("GodIcon", 3);
        im.arrSprite_Sword = Sprites("Sword", 24); im.arrSprite_Spear = Sprites("Spear", 24);
        im.arrSprite_Claw = Sprites("Claw", 24); im.arrSprite_Epic = Sprites("Epic", 5); im.arrSprite_God = Sprites("God", 3);
        im.arrSprite_ShieldIcon = Sprites("ShieldIcon", 12); im.arrSprite_Shield = Sprites("Shield", 12);
        im.arrSprite_ArmorIcon = Sprites("ArmorIcon", 12); im.arrSprite_Head = Sprites("Head", 12);
        im.arrSprite_Body = Sprites("Body", 12); im.arrSprite_Leg = Sprites("Leg", 12);

        // 12 of each: 0-3 NORMAL (0 is the starting one), 4-7 UNIQUE, 8-10 LEGENDARY, 11 HELL (3 pieces)
        im.listShieldDefaultData = new List<Shield>();
        im.listArmorDefaultData = new List<Armor>();
        for (int i = 0; i < 12; i++)
        {
            ITEM_GRADE grade = i < 4 ? ITEM_GRADE.NORMAL : i < 8 ? ITEM_GRADE.UNIQUE : i < 11 ? ITEM_GRADE.LEGENDARY : ITEM_GRADE.HELL;
            im.listShieldDefaultData.Add(new Shield { num = i, grade = grade, name = "SHIELD_NAME_" + i, level = i == 0 ? 1 : 0,
                arrSprite_HellPiece = i == 11 ? Sprites("ShieldPiece", 3) : new Sprite[0] });
            im.listArmorDefaultData.Add(new Armor { num = i, grade = grade, name = "ARMOR_NAME_" + i, level = i == 0 ? 1 : 0,
                arrSprite_HellPiece = i == 11 ? Sprites("ArmorPiece", 3) : new Sprite[0] });
        }
    }

    // ---------------------------------------------------------------- services
    // The DontDestroyOnLoad services live on across reloads of Main, as a boot scene would hold them: made once.
    static void BuildServices()
    {
        Add<SaveLoadManager>("SaveLoadManager", null).arrSaveData = SaveDataKeys();
        Add<GAManager>("GAManager", null).analytics = Add<GoogleAnalyticsV3>("GoogleAnalyticsV3", null);

        if (Object.FindObjectsOfType<RestoreManager>().Length > 0) return;
        RestoreManager rm = Add<RestoreManager>("RestoreManager", null);
        IapManager iap = Add<IapManager>("IapManager", null);
        iap.restoreManager = rm;
        iap.publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        iap.android = Products(rm);
        Add<M_AppsFlyer>("M_AppsFlyer", null);
        Add<FaceBookManager>("FaceBookManager", null);
    }

    // The store's products; the non-consumables' events pre-wired to their grant, as the inspector holds them.
    static IapManager.IapItem[] Products(RestoreManager rm)
    {
        var items = new List<IapManager.IapItem>();
        Action<string, UnityEngine.Purchasing.ProductType, UnityAction<bool>> item = (id, type, grant) =>
        {
            var evt = new Percent.BoolEvent();
            if (grant != null) evt.AddListener(grant);
            items.Add(new IapManager.IapItem { id = id, productType = type, onPurchaseProcessComplete = evt });
        };
        var consumable = UnityEngine.Purchasing.ProductType.Consumable;
        var once = UnityEngine.Purchasing.ProductType.NonConsumable;
        foreach (int n in new[] { 250, 650, 1400, 4500, 8000 }) item("gold_skull_" + n, consumable, null);
        item("pet0", once, rm.Restore_Pet_0); item("pet1", once, rm.Restore_Pet_1); item("pet2", once, rm.Restore_Pet_2);
        item("pet3", once, rm.Restore_Pet_3); item("pet4", once, rm.Restore_Pet_4);
        item("noads_pack", once, rm.Restore_NoAds_Pack); item("soul_pack", once, rm.Restore_Soul_Pack);
        item("armor_pack", once, rm.Restore_Armor_Pack); item("key_pack", once, rm.Restore_Key_Pack);
        item("red_soul_1", consumable, null); item("red_soul_11", consumable, null);
        item("key1", consumable, null); item("key11", consumable, null);
        item("boss_package_0", once, rm.Restore_Boss_Pack_0); item("boss_package_1", once, rm.Restore_Boss_Pack_1);
        item("boss_package_2", once, rm.Restore_Boss_Pack_2); item("boss_package_3", once, rm.Restore_Boss_Pack_3);
        item("boss_package_4", once, rm.Restore_Boss_Pack_4);
        return items.ToArray();
    }

    // The cloud save's key list: the ObscuredPrefs keys of a player's progress; {0} runs over loopCount.
    static SaveLoadManager.SaveData[] SaveDataKeys()
    {
        var list = new List<SaveLoadManager.SaveData>();
        Action<SaveLoadManager.SaveData.SAVE_VALUE_TYPE, string, int> key = (type, k, loop) =>
            list.Add(new SaveLoadManager.SaveData { key = k, type = type, loopCount = loop });
        var INT = SaveLoadManager.SaveData.SAVE_VALUE_TYPE.INT;
        var BOOL = SaveLoadManager.SaveData.SAVE_VALUE_TYPE.BOOL;
        var STRING = SaveLoadManager.SaveData.SAVE_VALUE_TYPE.STRING;
        foreach (string k in new[] { "Skull", "GoldSkull", "Soul", "Key", "WeaponLevelUpScroll", "LastFloorCount",
                     "LastTowerCount", "RewardKeyByFloor", "EquipedWeaponNum", "EquipedShieldNum", "EquipedArmorNum",
                     "InventoryUnlockCount", "PvPScore", "PvPWinning", "PvP_TRY_COUNT", "PvP_Equip_Num", "AD_Count" })
            key(INT, k, 1);
        key(INT, "ShieldPieceCount{0}", 12); key(INT, "ArmorPieceCount{0}", 12); key(INT, "Talent{0}", 18);
        foreach (string k in new[] { "Chest", "WeaponSaveData", "ShieldSaveData", "ArmorSaveData", "QuestData", "PvP_LASTTIME" })
            key(STRING, k, 1);
        foreach (string k in new[] { "NoAds", "noads_pack", "soul_pack", "armor_pack", "key_pack", "Tutorial1", "Tutorial2", "Opening", "PleaseRate" })
            key(BOOL, k, 1);
        key(BOOL, "Pet{0}", 6); key(BOOL, "PvP_Reward_{0}", 24); key(BOOL, "GettedEpicWeapon{0}", 5);
        key(BOOL, "FirstKillBoss{0}", Towers); key(BOOL, "BossPackageBuyed{0}", Towers);
        return list.ToArray();
    }

    // ---------------------------------------------------------------- helpers
    static GameObject Go(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    // A new object carrying T (T = Transform/GameObject-less: the object's own Transform).
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        GameObject go = Go(name, parent, active);
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    static T[] Arr<T>(int count, string name, Transform parent, bool active = true) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => Add<T>(name + i, parent, active)).ToArray();
    }

    static GameObject[] Objs(int count, string name, Transform parent, bool active = true)
    {
        return Enumerable.Range(0, count).Select(i => Go(name + i, parent, active)).ToArray();
    }

    // a blank asset (Sprite, AudioClip, ScriptableObject...) named name
    static T Asset<T>(string name) where T : Object
    {
        T asset = (T)Activator.CreateInstance(typeof(T), true);
        asset.name = name;
        return asset;
    }

    static Sprite[] Sprites(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Asset<Sprite>(name + i)).ToArray();
    }

    static Color[] Colors(int count)
    {
        return Enumerable.Range(0, count).Select(i => Color.white).ToArray();
    }

    // a UI object: RectTransform first, then the components
    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    static Text Txt(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Ui<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent, string text = "", bool active = true)
    {
        TextMeshProUGUI t = Ui<TextMeshProUGUI>(name, parent, active);
        t.text = text;
        return t;
    }

    // a button with its Image (the target graphic), an optional label and handler
    static Button Btn(string name, Transform parent, UnityAction onClick = null, string label = null, bool active = true)
    {
        Image image = Ui<Image>(name, parent, active);
        Button button = image.gameObject.AddComponent<Button>();
        if (label != null) Txt("Label", button.transform, label);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Button[] Btns(int count, string name, Transform parent, Action<Button, int> wire = null)
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            Button b = Btn(name + i, parent);
            if (wire != null) wire(b, i);
            return b;
        }).ToArray();
    }

    // a graphic that covers the screen while it is active (a blind, blocker, popup or overlay): a tap on anything drawn
    // below it lands on it
    static T Cover<T>(T graphic) where T : Graphic
    {
        Pointer.covers.Add(graphic);
        return graphic;
    }

    // a persistent UnityEvent with its listener
    static UnityEvent On(UnityAction action)
    {
        UnityEvent e = new UnityEvent();
        e.AddListener(action);
        return e;
    }

    // sets a [SerializeField] private field
    static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
