using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J05-J07: starting a run, combat, floor clear (issues 5 and 6).
public class RunTests
{
    static void Veteran(int lastFloor)
    {
        ObscuredPrefs.SetBool("Tutorial1", true);
        ObscuredPrefs.SetBool("Tutorial2", true);
        ObscuredPrefs.SetInt("LastFloorCount", lastFloor);
        ObscuredPrefs.SetInt("RewardKeyByFloor", 99);   // the milestone keys were granted before
    }

    // Attacks whenever the front enemy is in reach, as a player tapping Attack would.
    static bool AttackUntil(System.Func<bool> condition, float seconds)
    {
        Engine.Run(1.5f);   // the run starts a second after Continue
        return Game.RunUntil(() =>
        {
            if (Engine.frameCount % 10 == 0) Game.Tap("button_Attack");
            return condition();
        }, seconds);
    }

    [Fact]
    public void WorldMapFloorButtonStartsTheRunAtThatCheckpoint()
    {
        Game.Load(() => Veteran(45));

        Game.Tap("button_Main_World");
        Game.Tap("button_Tower0");
        Assert.True(Game.Find("button_Floor2").GetComponent<Button>().interactable);
        Assert.False(Game.Find("button_Floor3").GetComponent<Button>().interactable);
        Game.Tap("button_Floor2");
        Engine.Run(1f);

        Assert.Equal(0, GameManager.instance.towerCount);
        Assert.Equal(40, GameManager.instance.floorCount);
        Assert.Equal("41F / 111F", Game.Find("text_InGameFloorCount").GetComponent<Text>().text);
    }

    [Fact]
    public void AnAttackKillsTheFrontMonsterAndCountsIt()
    {
        Game.Load(() => Veteran(0));
        GameManager.instance.Continue();
        Floor floor = GameManager.instance.currentFloor;
        int monsters = floor.currentMonsterCount;

        Assert.True(AttackUntil(() => QuestManager.instance.arrCurrentCount[1] == 1, 10f));
        Assert.Equal(monsters - 1, floor.currentMonsterCount);
    }

    [Fact]
    public void MonsterHitsTakeTheHeartsAndEndTheRun()
    {
        Game.Load(() => Veteran(0));
        GameManager.instance.Continue();
        PlayerController player = GameManager.instance.playerController;

        Assert.True(Game.RunUntil(() => player.currentHP < player.hp, 10f));
        Assert.True(Game.RunUntil(() => UIManager.instance.ingame.obj_Result.activeInHierarchy, 30f));
        Assert.Equal(0f, player.currentHP);
        Engine.Run(3f);
        Assert.Equal("You Died", UIManager.instance.ingame.text_ResultTitle.text);
    }

    [Fact]
    public void ClearingAFloorClimbsToTheNextAndRaisesTheRecord()
    {
        Game.Load(() => Veteran(0));
        GameManager.instance.Continue();

        Assert.True(AttackUntil(() => GameManager.instance.floorCount == 1, 60f));
        Assert.Equal(1, ObscuredPrefs.GetInt("LastFloorCount", 0));
        Assert.True(Game.RunUntil(() => !GameManager.instance.isFloorClimbing, 5f));
        Assert.Same(GameManager.instance.currentFloor, GameManager.instance.playerController.currentFloor);
    }
}
