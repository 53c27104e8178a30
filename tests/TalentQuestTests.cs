using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Talents, quests, the collection and its god weapon.
static class TalentQuestHelper
{
    public static string Text(string name)
    {
        GameObject go = Game.Find(name);
        return go.GetComponent<Text>() != null ? go.GetComponent<Text>().text : go.GetComponent<TMP_Text>().text;
    }

    public static bool Interactable(string name) { return Game.Find(name).GetComponent<Button>().interactable; }

    // Today's quests 0, 1, 2 (kills, skulls, named) with these counters.
    public static void Quests(string counts)
    {
        ObscuredPrefs.SetString("QuestData", DateTime.Now.ToString("yyyyMMdd") + "|0,1,2|" + counts);
    }
}

// The key gacha.
public class TalentTests
{
    static void OpenAndDraw()
    {
        Game.Tap("button_Main_Talent");
        Engine.Run(1f);
        Game.Tap("button_Get");
        Assert.Equal("obj_BlockInput", Game.Tap("button_Get").name);   // mid-spin the blocker takes the tap: no second draw
        Assert.True(Game.RunUntil(() => UIManager.instance.ui_Talent.obj_Popup.activeSelf, 10f));
    }

    [Fact]
    public void TheFirstDrawSpendsAKeyAndRaisesARareAttackTalentShownOnThePanel()
    {
        Game.Load(() => { Game.Veteran(); ObscuredPrefs.SetInt("Key", 2); });
        OpenAndDraw();

        int drawn = Enumerable.Range(0, 18).Single(i => TalentManager.instance.GetLevel((TALENT)i) > 0);
        Assert.InRange(drawn, 6, 8);
        Assert.Equal(1, TalentManager.instance.GetLevel((TALENT)drawn));
        Assert.Equal(1, GameManager.instance.key);
        Assert.Equal("1", TalentQuestHelper.Text("text_Key"));
        Assert.Equal("Lv.1", Game.Find("TalentSlot" + drawn).transform.Find("text_Level").GetComponent<Text>().text);
        Assert.Equal("Lv.1", TalentQuestHelper.Text("text_InfoLevel"));
        Assert.Equal((int)TalentManager.instance.arrValuePerLevel[drawn] + "%", TalentQuestHelper.Text("text_InfoValue"));
        Assert.Equal("Lv.1", TalentQuestHelper.Text("text_TalentLevel"));
    }

    [Fact]
    public void AMaxedTalentIsNeverDrawnAndWithoutKeysGetIsDisabled()
    {
        Game.Load(() => { Game.Veteran(); ObscuredPrefs.SetInt("Key", 1); });
        TalentManager tm = TalentManager.instance;
        for (int i = 0; i < 18; i++)
            if (i != (int)TALENT.SKILL_DAMAGE_UP) ObscuredPrefs.SetInt("Talent" + i, tm.arrMaxLevel[i]);

        OpenAndDraw();
        Assert.Equal(1, tm.GetLevel(TALENT.SKILL_DAMAGE_UP));
        Assert.Equal(0, GameManager.instance.key);
        Assert.False(TalentQuestHelper.Interactable("button_Get"));

        Game.Tap("button_Get");
        Engine.Run(5f);
        Assert.Equal(1, tm.GetLevel(TALENT.SKILL_DAMAGE_UP));
        Assert.Equal(0, GameManager.instance.key);
    }
}

// The three daily quests.
public class QuestTests
{
    [Fact]
    public void CompletedQuestsPayTheirRewardsAndThenTheAllCompleteReward()
    {
        // the skull quest is one short; the skulls an ad result left for the next boot bring it to 1000
        Game.Load(() => { Game.Veteran(); TalentQuestHelper.Quests("999,300,10"); ObscuredPrefs.SetInt("AD_Result_SkullCount", 1); });
        Game.Tap("button_Main_Quest");
        Assert.EndsWith("<color=green>(Clear)</color>", TalentQuestHelper.Text("text_Quest1"));
        Assert.False(TalentQuestHelper.Interactable("button_AllCompleteReward"));
        int skull = GameManager.instance.skullCount, gold = GameManager.instance.goldSkullCount;

        for (int i = 0; i < 3; i++) Game.Tap("button_Complete" + i);
        Assert.Equal(skull + 500 + 300, GameManager.instance.skullCount);
        Assert.Equal(gold + 5, GameManager.instance.goldSkullCount);
        Assert.NotNull(Game.Find("Check2"));
        Assert.True(TalentQuestHelper.Interactable("button_AllCompleteReward"));

        Game.Tap("button_AllCompleteReward");
        Assert.Equal(gold + 5 + 10, GameManager.instance.goldSkullCount);
        Assert.NotNull(Game.Find("Check3"));
        Assert.False(TalentQuestHelper.Interactable("button_AllCompleteReward"));
    }

    [Fact]
    public void ChangeAfterTheAdGivesANewQuestFromZeroOnceAndNeverForADoneQuest()
    {
        Game.Load(() => { Game.Veteran(); TalentQuestHelper.Quests(string.Join(",", Enumerable.Range(0, 31).Select(i => i == 1 ? 300 : 1))); });
        Game.Tap("button_Main_Quest");
        Assert.False(TalentQuestHelper.Interactable("button_Change0"));        // the kill quest is done

        Game.Tap("button_Change1");
        Quest quest = QuestManager.instance.arrCurrentQuest[1];
        Assert.Equal(1, ObscuredPrefs.GetInt("AD_Count", 0));    // the video was watched
        Assert.DoesNotContain(quest.questNum, new[] { 0, 1, 2 });
        Assert.EndsWith(string.Format("<color=red>(0/{0})</color>", quest.needCount), TalentQuestHelper.Text("text_Quest1"));
        Assert.False(TalentQuestHelper.Interactable("button_Change1"));

        Game.Tap("button_Change1");
        Assert.Same(quest, QuestManager.instance.arrCurrentQuest[1]);
    }

    [Fact]
    public void ANewDayDealsThreeQuestsOnDifferentCountersAndClearsTheFlags()
    {
        Game.Load(() =>
        {
            Game.Veteran();
            ObscuredPrefs.SetString("QuestData", "20000101|0,1,2|5,5,5");
            for (int i = 0; i < 4; i++) ObscuredPrefs.SetBool("GettedQuestReward" + i, true);
            ObscuredPrefs.SetBool("QuestReseted0", true);
        });

        Quest[] quests = QuestManager.instance.arrCurrentQuest;
        Assert.Equal(3, quests.Select(q => q.questNum).Distinct().Count());
        Assert.All(QuestManager.instance.arrCurrentCount, c => Assert.Equal(0, c));
        Assert.False(ObscuredPrefs.GetBool("GettedQuestReward3", false));
        Assert.False(ObscuredPrefs.GetBool("QuestReseted0", false));
        Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), ObscuredPrefs.GetString("QuestData", ""));
    }
}

// Five epic weapons forge a god weapon.
public class CollectionTests
{
    static void ShowCollection()
    {
        Game.Tap("button_Main_Collection");
        Engine.Run(1f);
    }

    [Fact]
    public void FiveEpicWeaponsLetThePlayerForgeTheGodWeaponOfTheChosenType()
    {
        Game.Load(() => Game.Veteran());
        for (int i = 0; i < 4; i++) UIManager.instance.AddEpicWeapon(i);
        ShowCollection();
        Assert.Equal("4/5", TalentQuestHelper.Text("text_Count"));
        Assert.Null(Game.Find("button_Get"));
        Game.Tap("obj_Shop_BackButton");
        Engine.Run(1f);

        UIManager.instance.AddEpicWeapon(4);
        ShowCollection();
        Assert.Equal("5/5", TalentQuestHelper.Text("text_Count"));
        Game.Tap("button_Get");
        Game.Tap("button_GodWeapon2");

        Weapon god = InventoryManager.instance.listItem.OfType<Weapon>().Single(w => w.grade == ITEM_GRADE.GOD);
        Assert.Equal(WEAPON_TYPE.CLAW, god.weapon_type);
        Assert.Equal(36, god.itemLevel);
        Assert.Equal((int)WEAPON_TYPE.CLAW + 1, ObscuredPrefs.GetInt("GettedGodWeapon", 0));
        Assert.Equal(5, Enumerable.Range(0, 5).Count(b => ObscuredPrefs.GetBool("GettedEpicWeapon" + b, false)));
    }

    [Fact]
    public void TwoCopiesOfOneEpicWeaponCountOnce()
    {
        Game.Load(() => Game.Veteran());
        for (int i = 0; i < 4; i++) UIManager.instance.AddEpicWeapon(i);
        UIManager.instance.AddEpicWeapon(0);
        ShowCollection();

        Assert.Equal("4/5", TalentQuestHelper.Text("text_Count"));
        Assert.Null(Game.Find("button_Get"));
    }

    [Fact]
    public void OnceForgedTheCollectionShowsThatGodWeaponAndOffersNoOther()
    {
        Game.Load(() => { Game.Veteran(); ObscuredPrefs.SetInt("GettedGodWeapon", (int)WEAPON_TYPE.SPEAR + 1); });
        ShowCollection();

        Assert.NotNull(Game.Find("GodWeapon1"));
        Assert.Null(Game.Find("GodWeapon0"));
        Assert.Null(Game.Find("button_Get"));
        Assert.Null(Game.Find("text_Count"));
    }
}
