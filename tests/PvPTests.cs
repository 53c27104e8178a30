using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// PvP against the AI opponent.
public class PvPTests
{
    // A player past floor 40 who has played `tries` matches today.
    static Action Save(int skull, int tries, int score = 50, int winning = 0, string weapon = null)
    {
        return () =>
        {
            Game.Veteran(45);
            ObscuredPrefs.SetInt("Skull", skull);
            ObscuredPrefs.SetInt("PvPScore", score);
            ObscuredPrefs.SetInt("PvPWinning", winning);
            ObscuredPrefs.SetInt("PvP_TRY_COUNT", tries);
            ObscuredPrefs.SetString("PvP_LASTTIME", DateTime.Now.ToString("MM/dd/yyyy 00:00:00"));
            if (weapon != null) ObscuredPrefs.SetString("WeaponSaveData", weapon);
        };
    }

    static string Text(string name)
    {
        Text c = Game.Find(name).GetComponent<Text>();
        return c != null ? c.text : Game.Find(name).GetComponent<TMP_Text>().text;
    }

    static void OpenPvP()
    {
        Game.Tap("button_Main_PvP");
        Engine.Run(1f);
    }

    // Start, then the fake matchmaking (2-5 s)
    static void StartMatch()
    {
        OpenPvP();
        Game.Tap("button_Start");
        Assert.True(Game.RunUntil(() => GameManager.instance.isPvPMode, 6f));
    }

    // the finger stays on the guard button once the buttons wake up
    static void HoldGuard()
    {
        Assert.True(Game.RunUntil(() => UIManager.instance.button_Deffense.interactable, 5f));
        UIManager.instance.sc_Button_Deffense.OnPointerDown(new PointerEventData(EventSystem.current));
    }

    [Fact]
    public void AGuardedMatchOutlastsTheAIAndPaysTheWinWithTheStreakBonus()
    {
        Game.Load(Save(skull: 5000, tries: 2, winning: 2));
        OpenPvP();
        Assert.Equal("50", Text("text_Score"));
        Assert.Equal("200", Text("text_Price"));

        Game.Tap("button_Start");
        Assert.True(Game.RunUntil(() => GameManager.instance.isPvPMode, 6f));
        Assert.Equal(4800, ObscuredPrefs.GetInt("Skull", 0));
        Assert.Equal(3, ObscuredPrefs.GetInt("PvP_TRY_COUNT", 0));
        Tower tower = GameManager.instance.currentTower;
        PlayerController player = GameManager.instance.playerController;
        AIController ai = GameManager.instance.aiController;
        Assert.True(ai.gameObject.activeSelf);
        Assert.Same(tower.arrFloor[0], player.currentFloor);
        Assert.Same(tower.arrFloor[1], ai.currentFloor);

        HoldGuard();
        Assert.True(Game.RunUntil(() => UIManager.instance.pvp_Result.gameObject.activeSelf, 120f));
        Assert.Equal(0f, ai.currentHP);
        Assert.True(player.currentHP > 0f);
        int score = ObscuredPrefs.GetInt("PvPScore", 0);
        Assert.InRange(score, 50 + 10 + 5, 50 + 15 + 5);     // 3rd win in a row: +5
        Assert.Equal(3, ObscuredPrefs.GetInt("PvPWinning", 0));
        Assert.True(Game.RunUntil(() => Game.Find("button_OK") != null, 5f));
        Assert.Equal("Win", Text("text_Title"));
        Assert.Equal("3 wins in a row!", Text("text_WinningStreaks"));
        Assert.Equal(15, GameManager.instance.goldSkullCount);

        Game.Tap("button_OK");          // back to the menu
        Engine.Run(2f);
        OpenPvP();
        Assert.Equal(score.ToString(), Text("text_Score"));
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { Game.Tap("button_Leaderboard"); } finally { Console.SetOut(console); }
        Assert.Contains("local-player " + score, log.ToString());
    }

    [Fact]
    public void StartIsRefusedWhenTheSkullsDoNotCoverTheFee()
    {
        Game.Load(Save(skull: 50, tries: 1));
        OpenPvP();
        Assert.Equal("100", Text("text_Price"));
        Assert.False(Game.Find("button_Start").GetComponent<Button>().interactable);

        Game.Tap("button_Start");
        Engine.Run(6f);
        Assert.False(GameManager.instance.isPvPMode);
        Assert.Equal(50, ObscuredPrefs.GetInt("Skull", 0));
        Assert.Equal(1, ObscuredPrefs.GetInt("PvP_TRY_COUNT", 0));
    }

    // Every 10th kill on one floor sends a named monster to the other floor.
    [Fact]
    public void TheTenthKillSendsANamedMonsterToTheAIFloor()
    {
        // a sword that kills a minion in one blow
        Game.Load(Save(skull: 5000, tries: 0, weapon: "0/0/0/0/0/0/SWORD_NAME_0/40/100/100/100/0/0/0/0/0/0/0|"));
        StartMatch();
        Floor playerFloor = GameManager.instance.pvpPlayerFloor, aiFloor = GameManager.instance.pvpAIFloor;
        Func<int> kills = () => playerFloor.arrMonster.Count(m => m.currentHP <= 0f);
        HoldGuard();

        int killsAtNamed = -1;
        Assert.True(Game.RunUntil(() =>
        {
            if (Engine.frameCount % 6 == 0) Game.Tap("button_Attack");   // quick enough to reach ten before the bot can fall (about 5 s to 8 s)
            if (aiFloor.listNamed.Count > 0 && killsAtNamed < 0) killsAtNamed = kills();
            return killsAtNamed >= 0 || kills() > 10;
        }, 60f));
        Assert.Equal(10, killsAtNamed);
    }

    // A named monster that dies on the bot's floor fills the bot's gauge, not the player's
    [Fact]
    public void ANamedKilledOnTheAIFloorCountsForTheAI()
    {
        Game.Load(Save(skull: 5000, tries: 0, weapon: "0/0/0/0/0/0/SWORD_NAME_0/40/100/100/100/0/0/0/0/0/0/0|"));
        StartMatch();
        Floor aiFloor = GameManager.instance.pvpAIFloor;
        HoldGuard();
        Assert.True(Game.RunUntil(() =>
        {
            if (Engine.frameCount % 6 == 0) Game.Tap("button_Attack");
            return aiFloor.listNamed.Count > 0;
        }, 60f));

        UI_InGame_PvP gauges = UIManager.instance.ingame_PvP;
        float player = gauges.image_Player_Guage.fillAmount, ai = gauges.image_AI_Guage.fillAmount;
        CharacterController named = aiFloor.listNamed[0];
        named.HitDamage(HIT.NORMAL, named.currentHP);  // the bot's killing blow
        Assert.Equal(player, gauges.image_Player_Guage.fillAmount);
        Assert.NotEqual(ai, gauges.image_AI_Guage.fillAmount);
    }

    // The bot's summoned swords (three bubbles: two more swords) all hit with the bot's damage
    [Fact]
    public void TheBotsSummonedSwordsAllHitWithTheBotsDamage()
    {
        Game.Load(Save(skull: 5000, tries: 0, weapon: SkillHelper.Weapon(ITEM_GRADE.HELL, WEAPON_TYPE.SWORD, (int)SWORD_SKILL.SUMMON_SWORD, 1, 1)));
        StartMatch();
        HoldGuard();
        AIController ai = GameManager.instance.aiController;
        CharacterController[] line = GameManager.instance.pvpAIFloor.arrMonster;
        Assert.True(Game.RunUntil(() => line[0].transform.position.x - ai.transform.position.x < 1.5f, 10f));

        List<float> hits = new List<float>();
        float[] hp = line.Select(m => m.currentHP).ToArray();
        InventoryManager.instance.CastWeaponSkill(ai.weapon, 3);
        for (int f = 0; f < 150; f++)
        {
            Engine.Step();
            hits.AddRange(line.Select((m, i) => hp[i] - m.currentHP).Where(d => d > 0f));
            hp = line.Select(m => m.currentHP).ToArray();
        }
        float[] factor = DataManager.instance.WEAPON_SKILL_ACTIVE2_SWORD_DAMAGE;
        Assert.NotEqual(ai.finalDamage, GameManager.instance.playerController.skillDamage);  // the bot plays weaker (level 0 or 1)
        Assert.Contains(hits, d => Math.Abs(d - ai.finalDamage * factor[2] * 2f) < 1e-3f);
        Assert.DoesNotContain(hits, d => Math.Abs(d - GameManager.instance.playerController.skillDamage * factor[1]) < 1e-3f);
    }

    // Leaving through the pause menu counts as a loss and ends the streak.
    [Fact]
    public void ExitingTheMatchEarlyCountsAsALoss()
    {
        Game.Load(Save(skull: 5000, tries: 0, winning: 2));
        StartMatch();
        Engine.Run(2f);

        Game.Tap("button_pause");
        Assert.Equal(0f, Time.timeScale);
        Game.Tap("button_ExitTower");
        Engine.Run(2f);

        Assert.InRange(ObscuredPrefs.GetInt("PvPScore", 0), 50 - 12, 50 - 10);
        Assert.Equal(0, ObscuredPrefs.GetInt("PvPWinning", -1));
        Assert.False(GameManager.instance.isPvPMode);
        Assert.True(UIManager.instance.panel_Menu.activeSelf);
    }

    // Each 100 points pays its reward once; the 600-point trophy can then be worn from the inventory's PvP tab.
    [Fact]
    public void TheRewardTrackPaysEachReachedStepOnceAndTheTrophyCanBeWorn()
    {
        Game.Load(Save(skull: 0, tries: 0, score: 610));
        OpenPvP();
        Assert.Equal(1, UIManager.instance.ui_PvP.ani_Icon.GetInteger("Tier"));
        Assert.False(Game.Find("RewardIcon6").GetComponent<Button>().interactable);    // 700: not reached

        Game.Tap("RewardIcon0");
        Game.Tap("RewardIcon0");
        Assert.Equal(10000, GameManager.instance.skullCount);
        Assert.False(Game.Find("RewardIcon0").GetComponent<Button>().interactable);

        Game.Tap("RewardIcon5");
        Assert.Equal("Bronze Trophy", Text("text_Reward_Popup_Name"));
        Assert.True(ObscuredPrefs.GetBool("PvP_Reward_600"));
        Game.Tap("obj_Reward_Popup");
        Game.Tap("button_PvP_Back");
        Engine.Run(1.5f);

        Game.Tap("button_Main_Inventory");
        Engine.Run(1f);
        Game.Tap("button_Tab4");
        Game.Tap("PvPSlot0");           // already selected: wears it
        Assert.Equal(0, ObscuredPrefs.GetInt("PvP_Equip_Num", -1));
        Assert.True(UIManager.instance.arrObj_Trophy[0].activeSelf);
    }
}
