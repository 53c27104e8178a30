// The Main scene, UI part: UIManager and the Canvas with every panel, each button wired to its handler as the scene
// wires it (Button.onClick / UI_Button.OnPressDown / UI_Shop_Button.OnPressUp persistent listeners).
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class MainScene
{
    static Transform canvas;

    static void BuildCanvas()
    {
        ui = Add<UIManager>("UIManager", null);
        Set(ui, "eventSystem", Add<EventSystem>("EventSystem", null));
        ui.ani_Main = ui.gameObject.AddComponent<Animator>();           // trigger Intro; bools Inventory, Chest, Talent
        ui.cam_UI = Add<Camera>("cam_UI", null);
        ui.cam_UI.gameObject.tag = "UI";
        ui.cam_BG = Add<Camera>("cam_BG", null);                        // the menu background; scrolls in the shop
        ui.ts_Background_Camera = ui.cam_BG.transform;
        ui.curveBackgroundCamMove = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        ui.obj_Background_Shop = Go("Background_Shop", null, false);

        // the menu character: weapon aura, trophies
        ui.ts_Character = menuCharacter;
        ui.ani_Character = menuCharacter.GetComponent<Animator>();
        ui.arrObj_Trophy = Objs(6, "Trophy", menuCharacter, false);
        ui.ps_WeaponAura = Add<ParticleSystem>("ps_WeaponAura", menuCharacter);
        ui.ps_WeaponAura.gameObject.AddComponent<SpriteToParticlesAsset.SpriteToParticles>();
        ui.arrWeaponAuraColor = Enumerable.Range(0, 13).Select(i => new Color(1f, 1f - i / 12f, i / 12f)).ToArray();   // a colour a 10 enchants
        ui.dashSkillMaxGage = 20; ui.deffenseSkillMaxGage = 20; ui.attackSkillMaxGage = 20;

        canvas = new GameObject(CanvasName, typeof(RectTransform)).transform;
        Transform background = Ui<RectTransform>("panel_Background", canvas);
        ui.panel_Background = background.gameObject;
        BuildTopBar();
        BuildMenu();
        BuildWorldMap();
        BuildInventory();
        BuildChestPanel();
        BuildCollection();
        BuildShop();
        BuildInGame();
        BuildPvP();
        BuildTalent();
        BuildQuest();
        BuildOption();
        BuildBossPackagePopup();
        BuildPopups();

        // the green FPS counter, an overlay of its own
        ShowFPS fps = Add<ShowFPS>("FPS", null);
        fps.text = Txt("text_FPS", fps.transform);
        // the gradations at the top and bottom of a run's screen: clear until a run fades them in
        ui.image_GradationTop = Ui<Image>("image_GradationTop", ui.obj_InGameUI.transform);
        ui.image_GradationBottom = Ui<Image>("image_GradationBottom", ui.obj_InGameUI.transform);
        ui.image_GradationTop.color = ui.image_GradationBottom.color = new Color(1f, 1f, 1f, 0f);
    }

    // ---------------------------------------------------------------- currencies: always on screen
    static void BuildTopBar()
    {
        Transform top = Ui<RectTransform>("panel_Top", canvas);
        ui.image_SkullIcon = Ui<Image>("image_SkullIcon", top);
        ui.text_SkullCount = Txt("text_SkullCount", top);
        ui.text_SkullGet = Txt("text_SkullGet", top);
        ui.image_GoldSkullIcon = Ui<Image>("image_GoldSkullIcon", top);
        ui.text_GoldSkullCount = Txt("text_GoldSkullCount", top);
        ui.text_GoldSkullGet = Txt("text_GoldSkullGet", top);
        ui.image_SoulIcon = Ui<Image>("image_SoulIcon", top);
        ui.text_SoulCount = Txt("text_SoulCount", top);
        ui.text_SoulGet = Txt("text_SoulGet", top);
        ui.image_ChestIcon = Ui<Image>("image_ChestIcon", top);
        ui.text_ChestCount = Txt("text_ChestCount", top);
        ui.ani_Skull = ui.text_SkullCount.gameObject.AddComponent<Animator>();
        ui.ani_GoldSkull = ui.text_GoldSkullCount.gameObject.AddComponent<Animator>();
        ui.ani_Soul = ui.text_SoulCount.gameObject.AddComponent<Animator>();
        ui.ani_chest = ui.text_ChestCount.gameObject.AddComponent<Animator>();
    }

    // ---------------------------------------------------------------- main menu
    static void BuildMenu()
    {
        Transform menu = Ui<RectTransform>("panel_Menu", canvas, false);     // shown 1.5 s after the intro
        ui.panel_Menu = menu.gameObject;
        ui.button_Main_World = Btn("button_Main_World", menu, () =>
        {
            SoundManager.instance.Play("ui_btn_click");
            ui.SetMainMenu(false);
            ui.panel_Worldmap.SetActive(true);
        }, "World");
        ui.button_Main_Continue = Btn("button_Main_Continue", menu, gm.Continue, "Continue");
        ui.button_Main_Inventory = Btn("button_Main_Inventory", menu, () => ui.SetMainAnimator_Inventory(true), "Inventory");
        ui.button_Main_Chest = Btn("button_Main_Chest", menu, () => ui.SetMainAnimator_Chest(true), "Chest");
        ui.obj_Main_Chest_Badge = Ui<Image>("obj_Main_Chest_Badge", ui.button_Main_Chest.transform).gameObject;
        ui.text_BadgeCount = Txt("text_BadgeCount", ui.obj_Main_Chest_Badge.transform);
        ui.button_Main_Shop = Btn("button_Main_Shop", menu, ui.Click_Shop, "Shop");
        ui.button_Main_PvP = Btn("button_Main_PvP", menu, () => ui.SetMainAnimator_PvP(true), "PvP");
        Ui<Image>("Lock", ui.button_Main_PvP.transform, false);                 // child 1: the lock below 40 floors
        Btn("button_Main_Talent", menu, ui.Click_Talent, "Talent");
        Btn("button_Main_Quest", menu, () => ui.panel_Quest.SetActive(true), "Quest");
        Btn("button_Main_Collection", menu, () => ui.ui_Collection.Click_ShowCollection(), "Collection");
        Btn("button_Main_Option", menu, () => { ui.panel_Option.SetActive(true); ui.ui_Option.Show(false); }, "Option");
        foreach (string b in new[] { "World", "Continue", "Inventory", "Chest", "Shop", "PvP", "Talent", "Quest", "Collection", "Option" })
            Lang(menu.Find("button_Main_" + b), "MENU_" + b.ToUpper());

        // the debug start: floor number, 1-based (111 = the boss floor)
        gm.input_Floor = Ui<InputField>("input_Floor", menu);
        gm.input_Floor.text = "1";
        Btn("button_Debug_GameStart", menu, gm.Debug_GameStart);

        // ads buttons: auto attack, gold skulls, weapon box; cooldowns in minutes
        AdsButton(menu, AD_REWARD.AUTO_ATTACK, 10);
        AdsButton(menu, AD_REWARD.GOLD_SKULL, 30);
        AdsButton(menu, AD_REWARD.WEAPON_BOX, 60);

        ui.obj_Rate = Ui<RectTransform>("obj_Rate", menu, false).gameObject;
        Btn("button_RateClose", ui.obj_Rate.transform, () => ui.obj_Rate.SetActive(false));
        Lang(ui.obj_Rate.transform, "PLEASE_RATE");
        ui.obj_Gift = Ui<RectTransform>("obj_Gift", menu, false).gameObject;     // tutorial 2: the gift to open
        Btn("button_Gift", ui.obj_Gift.transform, () => { ui.NextTutorial(); ui.obj_Gift.SetActive(false); });
    }

    static void AdsButton(Transform parent, AD_REWARD reward, float cooltime)
    {
        Button button = Btn("button_Ads_" + reward, parent);
        UI_AdsButton ads = button.gameObject.AddComponent<UI_AdsButton>();
        ads.button = button;
        ads.reward = reward;
        ads.cooltime = cooltime;
        ads.text = Txt("text", button.transform);
        ads.obj_popup = Ui<RectTransform>("obj_popup", button.transform, false).gameObject;
        ads.arrObj_GoldSkullImage = Objs(2, "GoldSkullImage", ads.obj_popup.transform);
        ads.text_message = Tmp("text_message", ads.obj_popup.transform);
        Btn("button_Close", ads.obj_popup.transform, () => ads.obj_popup.SetActive(false));
        button.onClick.AddListener(ads.Click);
    }

    // ---------------------------------------------------------------- world map
    static void BuildWorldMap()
    {
        UI_WorldMap map = Ui<UI_WorldMap>("panel_Worldmap", canvas, false);
        ui.panel_Worldmap = map.gameObject;
        ui.ui_Worldmap = map;
        map.arrButton_Tower = Enumerable.Range(0, Towers).Select(i => Btn("button_Tower" + i, map.transform, null, "Tower " + (i + 1))).ToArray();
        Btn("button_WorldMap_Back", map.transform, () => { ui.SetMainMenu(); map.gameObject.SetActive(false); });
        map.obj_Tower = Ui<RectTransform>("obj_Tower", map.transform, false).gameObject;
        Transform grid = Ui<GridLayoutGroup>("Grid_Floor", map.obj_Tower.transform).transform;
        map.arrButton_Floor = Enumerable.Range(0, 6).Select(i => Btn("button_Floor" + i, grid, null, (i * 20 + 1) + "F")).ToArray();
    }

    // ---------------------------------------------------------------- in-run HUD, action and skill buttons
    static void BuildInGame()
    {
        // action buttons: dash, defend, attack in a grid; UI_Button.OnPressDown wired to the player
        Transform actions = Ui<RectTransform>("panel_ActionButtons", canvas, false);
        ui.panel_ActionButtons = actions.gameObject;
        Transform grid = Ui<GridLayoutGroup>("Grid_ActionButtons", actions).transform;
        ui.button_Dash = Btn("button_Dash", grid);
        ui.button_Dash.gameObject.AddComponent<UI_Button>().OnPressDown = On(gm.playerController.Click_Dash);
        ui.button_Deffense = Btn("button_Deffense", grid);
        ui.sc_Button_Deffense = ui.button_Deffense.gameObject.AddComponent<Button_Deffense>();
        ui.button_Attack = Btn("button_Attack", grid);
        UI_Button attack = ui.button_Attack.gameObject.AddComponent<UI_Button>();
        attack.isAutoEnable = true;
        attack.OnPressDown = On(gm.playerController.Click_Attack);
        ui.image_DashButton = ui.button_Dash.GetComponent<Image>();
        ui.image_DeffenseButton = ui.button_Deffense.GetComponent<Image>();
        ui.image_AttackButton = ui.button_Attack.GetComponent<Image>();
        ui.image_CooltimeDashButton = Ui<Image>("image_Cooltime", ui.button_Dash.transform);
        ui.image_CooltimeDeffenseButton = Ui<Image>("image_Cooltime", ui.button_Deffense.transform);
        ui.image_CooltimeDashButton.enabled = ui.image_CooltimeDeffenseButton.enabled = false;
        // demonization: frame shown at run start when the DEVIL talent is learnt
        ui.image_DemonizationFrame = Ui<Image>("image_DemonizationFrame", actions, false);
        ui.image_DemonizationFrame.gameObject.AddComponent<Animator>();
        ui.arrSprite_DemonizationFrame = Sprites("DemonizationFrame", 2);
        ui.image_DemonizationGuage = Ui<Image>("image_DemonizationGuage", ui.image_DemonizationFrame.transform);
        ui.button_Demonization = Btn("button_Demonization", ui.image_DemonizationFrame.transform, ui.Click_Demonization);
        ui.button_Demonization.interactable = false;
        ui.stp_Demonization = ui.button_Demonization.gameObject.AddComponent<SpriteToParticlesAsset.SpriteToParticles>();

        // skill buttons: dash (armour), defend (shield), attack (weapon); active in the scene, so each button's Awake
        // subscribes to GameStart (its bubbles by the item's grade) before UIManager.Start hides the panel
        Transform skills = Ui<RectTransform>("panel_SkillButtons", canvas);
        ui.panel_SkillButtons = skills.gameObject;
        ui.arrSkillButton = new[] { UI_SkillButton.SKILLBUTTON.DASH, UI_SkillButton.SKILLBUTTON.DEFFENSE, UI_SkillButton.SKILLBUTTON.ATTACK }
            .Select(type =>
            {
                Button button = Btn("button_Skill_" + type, skills);
                UI_SkillButton skill = button.gameObject.AddComponent<UI_SkillButton>();
                skill.type = type;
                skill.button = button;
                button.onClick.AddListener(() => gm.playerController.Click_Skill((int)type));
                skill.arrImage_Gage = Arr<Image>(3, "image_Gage", button.transform);
                skill.arrImage_Bubble = Arr<Image>(3, "image_Bubble", button.transform);
                skill.arrSprite_Bubble = Sprites("Bubble", 2);
                skill.arrSprite_Gage = Sprites("Gage", 3);
                skill.arrSprite_Icon = Sprites("SkillIcon", 3);
                skill.obj_Lock = Ui<Image>("obj_Lock", button.transform).gameObject;
                skill.ani_Charge = button.gameObject.AddComponent<Animator>();
                return skill;
            }).ToArray();

        // the HUD of a tower run
        UI_InGame ingame = Ui<UI_InGame>("obj_InGameUI", canvas, false);
        Transform hud = ingame.transform;
        ui.ingame = ingame;
        ui.obj_InGameUI = hud.gameObject;
        ui.text_InGameTitle = Txt("text_InGameTitle", hud);
        ui.text_InGameFloorCount = Txt("text_InGameFloorCount", hud);
        ui.image_InGameSkullIcon = Ui<Image>("image_InGameSkullIcon", hud);
        ui.text_InGameSkullCount = Txt("text_InGameSkullCount", hud);
        ui.ani_InGameSkull = ui.text_InGameSkullCount.gameObject.AddComponent<Animator>();
        ui.image_InGameChestIcon = Ui<Image>("image_InGameChestIcon", hud);
        ui.text_InGameChestCount = Txt("text_InGameChestCount", hud);
        ui.ani_InGameChest = ui.text_InGameChestCount.gameObject.AddComponent<Animator>();
        ingame.image_skullIcon = ui.image_InGameSkullIcon;
        ui.arrObj_Heart = Objs(6, "Heart", Ui<RectTransform>("Hearts", hud));
        ingame.obj_NamedCount = Ui<RectTransform>("obj_NamedCount", hud).gameObject;
        ui.arrObj_InGameNamed = Arr<Animator>(3, "Named", ingame.obj_NamedCount.transform, false);       // triggers Kill, Reverse
        ingame.obj_MinionCount = Ui<RectTransform>("obj_MinionCount", hud).gameObject;
        ui.arrObj_InGameMinion = Arr<Animator>(54, "Minion", ingame.obj_MinionCount.transform, false);
        ui.text_Turn = Txt("text_Turn", hud, "", false);
        Button auto = Btn("button_Auto", hud, ui.Click_Auto);
        ui.text_Auto = Txt("text_Auto", auto.transform);
        ingame.button_pause = Btn("button_pause", hud, () => { ui.panel_Option.SetActive(true); ui.ui_Option.Show(true); ui.Click_Pause(); });
        // the boss bar
        ui.obj_BossHP = Ui<RectTransform>("obj_BossHP", hud, false).gameObject;
        ui.image_BossHP = Ui<Image>("image_BossHP", ui.obj_BossHP.transform);
        ui.text_BossHP = Txt("text_BossHP", ui.obj_BossHP.transform);
        ui.image_BossTime = Ui<Image>("image_BossTime", ui.obj_BossHP.transform);
        ui.text_BossCountDown = Txt("text_BossCountDown", ui.obj_BossHP.transform);
        ui.text_BossCountDownEffect = Txt("text_BossCountDownEffect", ui.obj_BossHP.transform);
        // the result
        ingame.obj_Result = Ui<RectTransform>("obj_Result", hud, false).gameObject;
        Transform result = ingame.obj_Result.transform;
        ingame.ani_ResultBG = result.gameObject.AddComponent<Animator>();
        ingame.text_ResultTitle = Txt("text_ResultTitle", result);
        ingame.ts_GridResultChest = Ui<GridLayoutGroup>("ts_GridResultChest", result).transform;
        ingame.pref_ResultChest = Ui<Image>("ResultChest", prefabs).gameObject;
        ingame.arrIcons = new[]
        {   // chest codes -> icon: normal, high, boss, shop gold, shop diamond, shield box, armour box
            Icon(0, 9999), Icon(10000, 99999), Icon(100000, 999999), Icon(1000000, 9999999), Icon(10000000, 99999999), Icon(-1, -1), Icon(-2, -2),
        };
        ingame.sprite_Key = Asset<Sprite>("Key");
        ingame.obj_EndButtons = Ui<RectTransform>("obj_EndButtons", result).gameObject;
        ingame.button_ResultOK = Btn("button_ResultOK", ingame.obj_EndButtons.transform, () => ingame.Click_ResultButton(false));
        ingame.text_ResultSkull = Txt("text_ResultSkull", ingame.button_ResultOK.transform);
        ingame.button_ResultAD = Btn("button_ResultAD", ingame.obj_EndButtons.transform, () => ingame.Click_ResultButton(true));
        ingame.text_ResultSkullFactor = Txt("text_ResultSkullFactor", ingame.button_ResultAD.transform);
        ingame.text_ResultSkullFactorResult = Txt("text_ResultSkullFactorResult", ingame.button_ResultAD.transform);
        ingame.obj_ContinueButtons = Ui<RectTransform>("obj_ContinueButtons", result).gameObject;
        Btn("button_ResultOK_Continue", ingame.obj_ContinueButtons.transform, () => ingame.Click_ResultButton(false));
        Button adContinue = Btn("button_ResultAD_Continue", ingame.obj_ContinueButtons.transform, () => ingame.Click_ResultButton(true));
        ingame.text_ResultSkullFactor_Continue = Txt("text_ResultSkullFactor_Continue", adContinue.transform);
        ingame.text_ResultSkullFactorResult_Continue = Txt("text_ResultSkullFactorResult_Continue", adContinue.transform);
    }

    static UI_InGame.ChestIcon Icon(int min, int max)
    {
        return new UI_InGame.ChestIcon { minNum = min, maxNum = max, sprite = Asset<Sprite>("ChestIcon" + min) };
    }

    // ---------------------------------------------------------------- popups, tutorial, loading overlays
    static void BuildPopups()
    {
        Transform popup = Cover(Ui<Image>("panel_Popup", canvas, false)).transform;
        ui.panel_Popup = popup.gameObject;
        ui.text_Popup = Txt("text_Popup", popup);
        ui.obj_Popup_YesOrNo = Ui<RectTransform>("obj_Popup_YesOrNo", popup).gameObject;
        ui.button_PopupYes = Btn("button_PopupYes", ui.obj_Popup_YesOrNo.transform);   // listeners set by ShowPopup
        Btn("button_PopupNo", ui.obj_Popup_YesOrNo.transform, ui.HidePopup);
        ui.obj_Popup_Ok = Ui<RectTransform>("obj_Popup_Ok", popup).gameObject;
        Btn("button_PopupOk", ui.obj_Popup_Ok.transform, ui.HidePopup);
        Lang(ui.button_PopupYes.transform, "YES");
        Lang(ui.obj_Popup_YesOrNo.transform.Find("button_PopupNo"), "NO");
        Lang(ui.obj_Popup_Ok.transform.Find("button_PopupOk"), "OK");

        ui.obj_Popup_Update_Notice_Talent = Cover(Ui<Image>("obj_Popup_Update_Notice_Talent", canvas, false)).gameObject;
        Btn("button_Close", ui.obj_Popup_Update_Notice_Talent.transform, () => ui.obj_Popup_Update_Notice_Talent.SetActive(false));
        Lang(ui.obj_Popup_Update_Notice_Talent.transform, "UPDATE_NOTICE_TALENT");

        ui.obj_GetRedSoul = Ui<RectTransform>("obj_GetRedSoul", canvas, false).gameObject;   // children 1-4: red soul x1/x11, key x1/x11
        ui.text_GetRedSoul = Tmp("text_GetRedSoul", ui.obj_GetRedSoul.transform);
        Arr<Image>(4, "Icon", ui.obj_GetRedSoul.transform);
        ui.arrSprite_RedSoulIcon = Sprites("RedSoulIcon", 2);
        ui.sprite_Skull = Asset<Sprite>("Skull"); ui.sprite_GoldSkull = Asset<Sprite>("GoldSkull");
        ui.sprite_Soul = Asset<Sprite>("Soul"); ui.sprite_RedSoul = Asset<Sprite>("RedSoul");

        ui.obj_InApp_Loading = Cover(Ui<Image>("obj_InApp_Loading", canvas, false)).gameObject;
        ui.obj_PvP_Loading = Cover(Ui<Image>("obj_PvP_Loading", canvas, false)).gameObject;

        ui.ts_Tutorial = Ui<RectTransform>("ts_Tutorial", canvas, false);
        Cover(Ui<Image>("Blind", ui.ts_Tutorial));                                 // child 0: the highlighted button is moved above it
        ui.rtts_TutorialFinger = Ui<RectTransform>("rtts_TutorialFinger", ui.ts_Tutorial);
        ui.text_Tutorial = Tmp("text_Tutorial", ui.ts_Tutorial);
    }

    // A label as the scene holds it: UI_SetLanguage puts the language table's text for key in it and AutoSelectFont
    // picks its font. On t's "Label" (made when t has none).
    static void Lang(Transform t, string key)
    {
        Transform label = t.Find("Label") ?? Txt("Label", t).transform;
        label.gameObject.AddComponent<UI_SetLanguage>().key = key;
        label.gameObject.AddComponent<AutoSelectFont>();
    }

    // ---------------------------------------------------------------- options
    static void BuildOption()
    {
        UI_Option option = Ui<UI_Option>("panel_Option", canvas, false);
        option.gameObject.AddComponent<Animator>();
        Cover(option.gameObject.AddComponent<Image>());
        ui.panel_Option = option.gameObject;
        ui.ui_Option = option;
        option.obj_Credits = Ui<RectTransform>("obj_Credits", option.transform, false).gameObject;
        Btn("button_Credits", option.transform, () => option.obj_Credits.SetActive(true));
        Btn("button_Resume", option.transform, option.Close);
        Btn("button_ExitTower", option.transform, ui.Click_ExitTower);
        Lang(option.transform.Find("button_Credits"), "CREDITS");
        Lang(option.transform.Find("button_Resume"), "RESUME");
        Lang(option.transform.Find("button_ExitTower"), "EXIT");
        Btn("button_Restore", option.transform, () => IapManager.Instance.RestorePurchases());   // the store gives owned packs back
        Lang(option.transform.Find("button_Restore"), "RESTORE");
        // cloud backup, and the damage-number and vibration toggles with their checkmarks
        Btn("button_CloudSave", option.transform, option.Click_CloudSave);
        Btn("button_CloudSaveTime", option.transform, option.Click_CloudSaveTime);
        Btn("button_CloudLoad", option.transform, option.Click_CloudLoad);
        Btn("button_CloudLoadTime", option.transform, option.Click_CloudLoadTime);
        option.obj_ShowDamageOn = Ui<Image>("obj_ShowDamageOn", Btn("toggle_ShowDamage", option.transform, option.Click_ShowDamage).transform).gameObject;
        option.obj_VibeOn = Ui<Image>("obj_VibeOn", Btn("toggle_Vibe", option.transform, option.Click_Vibe).transform).gameObject;
        Lang(option.transform.Find("toggle_ShowDamage"), "SHOW_DAMAGE");
        Lang(option.transform.Find("toggle_Vibe"), "VIBRATION");
    }
}
