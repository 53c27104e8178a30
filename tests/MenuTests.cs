using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Boot and main menu, key back-grant, tutorials, navigation and back key, language, rate prompt,
// options.
public class MenuTests
{
    static UIManager ui { get { return UIManager.instance; } }

    // a save from before the milestone keys
    static void OldVeteran(int lastFloor)
    {
        Game.Veteran(lastFloor);
        ObscuredPrefs.SetInt("RewardKeyByFloor", 0);
    }

    static string Text(string name) { return Game.Find(name).GetComponent<Text>().text; }
    static bool Active(string name) { return Game.Find(name) != null; }

    static void Tap(string name)
    {
        Game.Tap(name);
    }

    static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
    }

    // boot and main menu
    [Fact]
    public void BootShowsTheSavedCountersAndAddsThePendingAdSkullsOnce()
    {
        Game.Load(() =>
        {
            Game.Veteran(39);
            ObscuredPrefs.SetInt("Skull", 1234);
            ObscuredPrefs.SetInt("GoldSkull", 56);
            ObscuredPrefs.SetInt("Soul", 78);
            ObscuredPrefs.SetString("Chest", "5|100|");
            ObscuredPrefs.SetInt("AD_Result_SkullCount", 100);
        });

        Assert.Equal("1334", Text("text_SkullCount"));
        Assert.Equal("56", Text("text_GoldSkullCount"));
        Assert.Equal("78", Text("text_SoulCount"));
        Assert.Equal("2", Text("text_BadgeCount"));
        Assert.Equal(0, ObscuredPrefs.GetInt("AD_Result_SkullCount", -1));
        Assert.False(ui.button_Main_PvP.interactable);
        Assert.True(ui.button_Main_PvP.transform.GetChild(1).gameObject.activeSelf);

        Game.Restart();
        Assert.Equal(1334, ObscuredPrefs.GetInt("Skull", 0));
        Assert.Equal("1334", Text("text_SkullCount"));
    }

    [Fact]
    public void PvPOpensAt40FloorsAndTheChestButtonNeedsAChest()
    {
        Game.Load(() => Game.Veteran(40));

        Assert.True(ui.button_Main_PvP.interactable);
        Assert.False(ui.button_Main_PvP.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(ui.button_Main_Chest.interactable);
        Assert.False(ui.obj_Main_Chest_Badge.activeSelf);
    }

    // key back-grant
    [Fact]
    public void KeysForReachedMilestonesAreGrantedOnceWithTheTalentNotice()
    {
        Game.Load(() => OldVeteran(60));

        Assert.Equal(3, GameManager.instance.key);
        Assert.Equal(3, ObscuredPrefs.GetInt("RewardKeyByFloor", 0));
        Assert.True(Active("obj_Popup_Update_Notice_Talent"));

        Game.Restart();
        Assert.Equal(3, GameManager.instance.key);
        Assert.False(Active("obj_Popup_Update_Notice_Talent"));
    }

    [Fact]
    public void KeyBackGrantCountsTowerClearsAndTheNextTowersMilestones()
    {
        Game.Load(() => OldVeteran(111 + 40));   // 5 milestones + the tower clear + 2 milestones of tower 2

        Assert.Equal(8, GameManager.instance.key);
    }

    [Fact]
    public void KeysForMilestonesReachedSinceTheLastGrantAreGranted()
    {
        Game.Load(() => { Game.Veteran(60); ObscuredPrefs.SetInt("RewardKeyByFloor", 2); });   // keys for 20 and 40 had

        Assert.Equal(1, GameManager.instance.key);
        Assert.Equal(3, ObscuredPrefs.GetInt("RewardKeyByFloor", 0));
        Assert.True(Active("obj_Popup_Update_Notice_Talent"));
    }

    // the daily PvP reset on a phone whose dates read day first
    [Fact]
    public void ADayFirstPhoneReadsThePvPDayAsWrittenAndResetsTheTries()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("en-GB");
        try
        {
            Game.Load(() =>
            {
                Game.Veteran(40);
                ObscuredPrefs.SetString("PvP_LASTTIME", "11/30/2020 00:00:00");
                ObscuredPrefs.SetInt("PvP_TRY_COUNT", 3);
            });

            Assert.Equal(0, ObscuredPrefs.GetInt("PvP_TRY_COUNT", -1));
            Assert.Equal(System.DateTime.Now.ToString("MM/dd/yyyy 00:00:00", CultureInfo.InvariantCulture), ObscuredPrefs.GetString("PvP_LASTTIME", ""));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    // tutorials
    [Fact]
    public void AFreshSaveRunsTutorialOneIntoTheRun()
    {
        Game.Load();
        var steps = new[] { ui.button_Main_World, ui.ui_Worldmap.arrButton_Tower[0], ui.ui_Worldmap.arrButton_Floor[0],
                            ui.button_Dash, ui.button_Deffense, ui.button_Dash, ui.button_Attack };
        for (int i = 0; i < steps.Length; i++)
        {
            Button b = steps[i];
            Assert.True(Game.RunUntil(() => b.interactable && b.transform.parent == ui.ts_Tutorial && ui.ts_Tutorial.gameObject.activeSelf, 10f));
            Assert.Equal(JsonManager.instance.GetLanguageText("TUTORIAL1_" + i), ui.text_Tutorial.text);
            Assert.False(ObscuredPrefs.GetBool("Tutorial1"));
            if (i == 3) Assert.Equal("Blind", Game.Tap("button_Deffense").name);   // the blind covers what the finger does not point at
            Game.Tap(b.name);
        }

        Assert.True(ObscuredPrefs.GetBool("Tutorial1"));
        Assert.False(ui.isTutorial);
    }

    [Fact]
    public void TheNextBootRunsTutorialTwoFromTheGiftToTheArmourTab()
    {
        Game.Load(() => ObscuredPrefs.SetBool("Tutorial1", true));
        UI_Chest chest = ui.ui_Chest;

        Tap("button_Gift");
        Tap("button_Main_Chest");
        Assert.True(Game.RunUntil(() => ui.text_Tutorial.text == "Tap to open the chest." && ui.ts_Tutorial.gameObject.activeSelf, 2f));
        Assert.Equal("Blind", Game.Tap("button_Open").name);    // "tap anywhere": the blind over Open takes the tap, the box opens once
        Engine.Run(1.5f);
        for (int i = 0; i < 3; i++)                             // the tutorial counts three Open taps: the weapon box goes,
        {                                                       // the armour box shows its armour, then goes
            Assert.True(Game.RunUntil(() => chest.button_Open.interactable, 5f));
            Tap("button_Open");
        }
        Assert.Equal("", ObscuredPrefs.GetString("Chest"));
        int items = InventoryManager.instance.listItem.Count;
        Assert.Equal(2, items);
        foreach (string step in new[] { "button_Back", "button_Main_Inventory", "WeaponSlot1", "WeaponSlot1", "WeaponSlot0",
                                        "button_Disassemble", "button_Destroy_Popup", "button_Reinforcement", "button_Enchant_Popup", "button_Tab2" })
        {
            Assert.True(Game.RunUntil(() => ui.ts_Tutorial.gameObject.activeSelf && Active(step) && Game.Find(step).transform.parent == ui.ts_Tutorial, 5f), step);
            Tap(step);
        }
        Assert.True(Game.RunUntil(() => ui.text_Tutorial.text == JsonManager.instance.GetLanguageText("TUTORIAL2_12"), 2f));
        Tap("Blind");
        Engine.Step();

        Assert.False(ui.isTutorial);
        Assert.False(ui.ts_Tutorial.gameObject.activeSelf);
        Assert.Equal(items - 1, InventoryManager.instance.listItem.Count);   // the old weapon dismantled
        Assert.Equal(1, InventoryManager.instance.equipedWeapon.enchant);
    }

    [Fact]
    public void TutorialTwoGivesItsBoxesOnceAndIgnoresTheBackKey()
    {
        Game.Load(() => { ObscuredPrefs.SetBool("Tutorial1", true); ObscuredPrefs.SetString("Chest", "5|"); });

        Assert.True(ObscuredPrefs.GetBool("Tutorial2"));
        Assert.Equal("10000000|-2|5|", ObscuredPrefs.GetString("Chest"));
        Escape();
        Assert.False(ui.panel_Popup.activeSelf);

        Game.Restart();                                         // quit halfway: no second gift
        Assert.False(ui.isTutorial);
        Assert.False(ui.obj_Gift.activeSelf);
        Assert.Equal("10000000|-2|5|", ObscuredPrefs.GetString("Chest"));
    }

    // navigation and back key
    [Fact]
    public void EachMenuPanelOpensAndClosesThroughItsButtons()
    {
        Game.Load(() => { Game.Veteran(40); ObscuredPrefs.SetString("Chest", "5|"); });
        var panels = new[]
        {
            new[] { "button_Main_World", "panel_Worldmap", "button_WorldMap_Back" },
            new[] { "button_Main_Inventory", "panel_Inventory", "button_Inventory_Back" },
            new[] { "button_Main_Chest", "panel_Chest", "button_Back" },
            new[] { "button_Main_Shop", "obj_UI_Shop", "obj_Shop_BackButton" },
            new[] { "button_Main_PvP", "panel_PvP", "button_PvP_Back" },
            new[] { "button_Main_Talent", "panel_Talent", "button_Talent_Back" },
            new[] { "button_Main_Quest", "panel_Quest", "button_Quest_Close" },
            new[] { "button_Main_Collection", "obj_Collection", "obj_Shop_BackButton" },
            new[] { "button_Main_Option", "panel_Option", "button_Resume" },
        };
        foreach (string[] p in panels)
        {
            Game.Tap(p[0]);
            Assert.True(Game.RunUntil(() => Active(p[1]) && Active(p[2]), 3f), p[1]);
            Game.Tap(p[2]);
            Assert.True(Game.RunUntil(() => !Active(p[1]) && ui.panel_Menu.activeSelf, 3f), p[1]);
        }
    }

    [Fact]
    public void EscapeClosesTheTopmostPanelThenAsksToQuit()
    {
        Game.Load(() => Game.Veteran(0));
        Game.Tap("button_Main_Quest");
        Game.Tap("button_Main_Option");
        Game.Tap("button_Credits");

        Escape();
        Assert.False(ui.ui_Option.obj_Credits.activeSelf);
        Assert.True(ui.panel_Option.activeSelf);
        Escape();
        Assert.False(ui.panel_Option.activeSelf);
        Assert.True(ui.panel_Quest.activeSelf);
        Escape();
        Engine.Run(0.5f);
        Assert.False(ui.panel_Quest.activeSelf);

        Escape();
        Assert.True(ui.panel_Popup.activeSelf);
        Assert.Equal("Quit the game?", ui.text_Popup.text);
        Escape();
        Assert.False(ui.panel_Popup.activeSelf);
        Assert.False(Engine.quitRequested);
        Escape();
        Game.Tap("button_PopupYes");
        Assert.True(Engine.quitRequested);
    }

    // language
    [Fact]
    public void MenuAndPopupTextsComeFromTheLanguageTableWithItsFont()
    {
        Game.Load(() => Game.Veteran(0));
        Escape();
        Engine.Step();                                          // the popup's labels start

        Assert.Equal("Yes", ui.button_PopupYes.GetComponentInChildren<Text>().text);
        Text world = ui.button_Main_World.GetComponentInChildren<Text>();
        Assert.Equal("World", world.text);
        Assert.Equal("Pixel Intv", world.font.name);
        Assert.Equal(12, world.fontSize);                       // 14, 10 % smaller for a non-Korean system
        var shown = Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.text)
            .Concat(Object.FindObjectsOfType<TMP_Text>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.text));
        Assert.DoesNotContain(shown, t => Regex.IsMatch(t, "^[A-Z][A-Z0-9]*_[A-Z0-9_]+$"));
    }

    [Fact]
    public void AKoreanSystemTakesTheKoreanFontAndTheEnglishTable()
    {
        Application.systemLanguage = SystemLanguage.Korean;
        AutoSelectFont.font = null;                             // the fonts are picked once a run of the program
        try
        {
            Game.Load(() => Game.Veteran(0));
            Text world = ui.button_Main_World.GetComponentInChildren<Text>();
            Assert.Equal("BMHANNA_11yrs_otf", world.font.name);
            Assert.Equal(14, world.fontSize);
            Assert.Equal("World", world.text);
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
            AutoSelectFont.font = null;
        }
    }

    // rate prompt
    [Fact]
    public void TheRatePromptShowsOnceWhenTheRecordReaches40()
    {
        Game.Load(() => Game.Veteran(39));
        Assert.False(ui.obj_Rate.activeSelf);

        ObscuredPrefs.SetInt("LastFloorCount", 40);
        Game.Restart();
        Assert.True(ui.obj_Rate.activeSelf);
        Assert.Equal("Enjoying Tower Breaker? Please rate us!", ui.obj_Rate.GetComponentInChildren<Text>().text);
        Game.Tap("button_RateClose");

        Game.Restart();
        Assert.False(ui.obj_Rate.activeSelf);
    }

    // options
    [Fact]
    public void EscapeInARunPausesUnderTheOptionsAndClosingResumes()
    {
        Game.Load(() => Game.Veteran(0));
        GameManager.instance.Continue();
        Engine.Run(2f);

        Escape();
        Assert.True(ui.panel_Option.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Escape();
        Assert.False(ui.panel_Option.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Escape();
        Assert.Equal(0f, Time.timeScale);
        Game.Tap("button_Resume");
        Assert.False(ui.panel_Option.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }
}
