using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static RunHelper;

// A tower run. RunTests covers the world-map start from a checkpoint.
static class RunHelper
{
    public static GameManager Gm { get { return GameManager.instance; } }
    public static UIManager Ui { get { return UIManager.instance; } }
    public static PlayerController Hero { get { return GameManager.instance.playerController; } }
    public static Floor Cur { get { return GameManager.instance.currentFloor; } }

    // A veteran's save: tutorials done, that record; a sword of that damage (1e7 kills anything in one hit).
    public static void Load(int lastFloor, float damage = 3f, Action more = null)
    {
        Game.Load(() =>
        {
            Game.Veteran(lastFloor);
            ObscuredPrefs.SetString("WeaponSaveData", "0/0/0/0/0/0/SWORD_NAME_NORMAL_T0/1/3/4.5/" + damage + "/0.0015/0.023/0.0015/0/0/0/-1|");
            if (more != null) more();
        });
    }

    // The debug start from the floor typed in input_Floor (1-based), then the 2 s until the buttons unlock.
    public static void DebugStart(int floor, float wait = 2.1f)
    {
        Gm.input_Floor.text = floor.ToString();
        Game.Tap("button_Debug_GameStart");
        Engine.Run(wait);
    }

    // Continue from the menu, then the 2 s until the buttons unlock.
    public static void Continue()
    {
        Game.Tap("button_Main_Continue");
        Engine.Run(2.1f);
    }

    public static int[] Counts { get { return QuestManager.instance.arrCurrentCount; } }
    public static PointerEventData Finger() { return new PointerEventData(EventSystem.current); }

    // A player holding Attack, dashing off the wall or up to an enemy standing out of reach.
    public static bool Fight(Func<bool> until, float seconds)
    {
        UI_Button attack = Ui.button_Attack.GetComponent<UI_Button>();
        bool done = Game.RunUntil(() =>
        {
            if (!attack.isPressed) attack.OnPointerDown(Finger());
            CharacterController t = Cur.GetTarget();
            if (Engine.frameCount % 10 == 0 && Ui.button_Dash.interactable && (Hero.isWallCollision
                || t != null && !t.isMoving && t.transform.position.x - Hero.transform.position.x > Hero.attackRange))
                Pointer.Tap(Ui.button_Dash.gameObject);
            return until();
        }, seconds);
        attack.OnPointerUp(Finger());
        return done;
    }

    // Loads and starts that floor until one of the named monsters is of that class name (they are drawn at random).
    public static CharacterController StartWithNamed(int tower, int floor, string name, float damage = 3f)
    {
        for (int i = 0; i < 40; i++)
        {
            Load(tower * 111 + floor, damage);
            DebugStart(tower * 111 + floor + 1);
            CharacterController named = Cur.listNamed.FirstOrDefault(n => n.name.StartsWith(name));
            if (named != null) return named;
        }
        throw new Exception("no " + name + " in 40 starts");
    }
}

public class RunStartTests
{
    [Fact]
    public void ContinueStartsAtTheLastCheckpointWithTheTowersFloorHp()
    {
        Load(250);  // tower 3, floor 29
        Game.Tap("button_Main_Continue");
        Engine.Run(1f);

        Assert.Equal(2, Gm.towerCount);
        Assert.Equal(20, Gm.floorCount);
        Assert.Equal("21F / 111F", Ui.text_InGameFloorCount.text);
        Assert.Equal("bgm_T3", SoundManager.instance.audioSource_BGM.clip.name);
        // ENEMY_BASE_HP + f * GROW * (1 + f/20 * FACTOR), the floor and the next
        Floor[] floors = Gm.currentTower.arrFloor;
        Assert.Equal(2000f + 20 * 30f * 1.1f, floors[0].monsterHP, 2);
        Assert.Equal(2000f + 21 * 30f * 1.1f, floors[1].monsterHP, 2);
        Assert.All(floors[0].arrMonster, m => Assert.Equal(floors[0].monsterHP * (((Monster)m).isHighMonster ? 2 : 1), m.hp, 2));
    }

    [Fact]
    public void ContinueAfterTheLastTowerStaysInTheLastTower()
    {
        Load(555);
        Game.Tap("button_Main_Continue");
        Assert.Equal(4, Gm.towerCount);
        Assert.Equal(100, Gm.floorCount);
    }

    [Fact]
    public void DebugStartOnFloor111OpensTheBossFloor()
    {
        Load(0);
        DebugStart(111);
        Assert.True(Cur.isTop);
        CharacterController boss = Assert.Single(Cur.listNamed);
        Assert.IsType<Boss_T2>(boss);
        Assert.Equal((1f + 110 * 2f * 1.5f) * 225f, boss.hp, 2);
    }

    [Fact]
    public void TheLinesMonstersWearEachPartOfTheirTowerAndFloorBand()
    {
        Load(156);
        DebugStart(157);  // tower 2, floor 46: tower 1 * 3 + band 45 / 40

        Assert.Equal(1, Gm.towerCount);
        Assert.All(Cur.arrMonster, m =>
        {
            Transform body = m.transform.GetChild(0);
            foreach (string part in new[] { "Body", "Head", "Weapon", "Shield", "Leg0", "Leg1" })
                Assert.EndsWith(part.TrimEnd('0', '1') + "4", body.Find("sr_" + part).GetComponent<SpriteRenderer>().sprite.name);
        });
    }
}

public class RunCombatTests
{
    [Fact]
    public void DashGuardAndAKillFromTheButtons()
    {
        Load(0);
        Continue();

        float x = Hero.transform.position.x;
        Game.Tap("button_Dash");
        Engine.Run(0.3f);
        Assert.True(Hero.transform.position.x > x + 1f);
        Assert.False(Ui.button_Dash.interactable);  // cooling down

        Ui.sc_Button_Deffense.OnPointerDown(Finger());  // held: the line is pushed off the shield
        Engine.Run(6f);
        Assert.Equal(3f, Hero.currentHP);
        Ui.sc_Button_Deffense.OnPointerUp(Finger());

        Assert.True(Fight(() => Counts[1] > 0, 5f));
        Engine.Run(0.6f);
        Assert.False(Ui.arrObj_InGameMinion[0].gameObject.activeSelf);  // the HUD icon of the kill
        Assert.True(Ui.arrObj_InGameMinion[17].gameObject.activeSelf);
    }

    [Fact]
    public void TheBarrierCarriesTheGuardingHeroToTheWallAndAnAttackInReachBreaksIt()
    {
        Load(0);
        Continue();
        Ui.sc_Button_Deffense.OnPointerDown(Finger());  // the shield holds the line off: only the barrier reaches him

        Transform barrier = Cur.ts_Barrier;
        Assert.True(Game.RunUntil(() => barrier.gameObject.activeSelf, 16f));
        Assert.True(Game.RunUntil(() => Hero.isWallCollision, 2f));
        Assert.True(Hero.transform.position.x < -2.9f);  // carried to the wall's face
        Engine.Run(0.6f);
        Assert.False(Ui.button_Attack.interactable);
        Assert.True(Ui.button_Deffense.interactable);

        Game.Tap("button_Dash");  // off the wall: Attack again
        Func<bool> broken = () => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "BarrierBreak(Clone)");
        Assert.True(Game.RunUntil(() =>
        {
            if (Engine.frameCount % 6 == 0) Game.Tap("button_Attack");
            return broken();
        }, 3f));
        Assert.False(barrier.gameObject.activeSelf);
    }
}

public class RunClimbTests
{
    [Fact]
    public void ClearingFloor110ClimbsToTheBossFloor()
    {
        Load(109, 1e7f);
        DebugStart(110);
        Assert.Equal(36, Cur.arrMonster.Length);  // a middle floor: 2 named and a chest too

        Assert.True(Fight(() => Gm.floorCount == 110, 40f));
        Assert.True(Game.RunUntil(() => !Gm.isFloorClimbing, 5f));
        Assert.True(Cur.isTop);
        Assert.Equal(110, ObscuredPrefs.GetInt("LastFloorCount", 0));
        Assert.Equal("bgm_boss", SoundManager.instance.audioSource_BGM.clip.name);
        Assert.Equal("111F / 111F", Ui.text_InGameFloorCount.text);
    }
}

public class RunNamedTests
{
    [Fact]
    public void TheFloorsNamedStandsAtItsSpotAndItsKillCountsItsQuestSlots()
    {
        Load(12, 1e7f);
        DebugStart(13, 0f);  // tower 1 above floor 10: one golem or priest

        Named named = Assert.IsType<Named>(Assert.Single(Cur.listNamed));
        Assert.Equal(new Vector3(2.5f, 0f, 1f), named.transform.localPosition);
        bool golem = named.namedType == NAMED.GOLAM;
        Assert.Equal(Cur.monsterHP * (golem ? 15f : 5f), named.hp, 2);
        Engine.Run(2.1f);

        Assert.True(Fight(() => named.currentHP <= 0f, 20f));
        Assert.Equal(1, Counts[2]);
        Assert.Equal(1, Counts[golem ? 16 : 15]);
        int dropped = Cur.arrMonster.Where(m => m.currentHP <= 0f).Sum(m => ((Monster)m).skullCount) + named.skullCount;
        Engine.Run(1.5f);  // the skulls fly to the HUD, the named's too
        Assert.Equal(dropped.ToString(), Ui.text_InGameSkullCount.text);
    }

    // Each named type's own attack; the hero kills the minions (a blow each) and leaves the named alone.
    [Theory]
    [InlineData(0, "Named_Priest", 62f)]
    [InlineData(1, "Named_Archer", 1110f)]
    [InlineData(2, "Named_Sturner", 5900f)]
    [InlineData(3, "Named_Artillery", 34500f)]
    [InlineData(4, "Named_Charger", 168000f)]
    public void EachNamedTypeDoesItsOwnAttack(int tower, string type, float damage)
    {
        CharacterController named = StartWithNamed(tower, 12, type, damage);
        Func<bool> attack =
            type == "Named_Priest" ? () => ((Named)named).obj_SkillBuffIcon[0].activeSelf :  // buffs the minions
            type == "Named_Archer" ? () => Hero.srBody.transform.Cast<Transform>().Any(t => t.name == "Arrow(Clone)") :
            type == "Named_Sturner" ? () => ((Named_Sturner)named).obj_Bomb_Effect.activeSelf :  // walks into the hero
            type == "Named_Artillery" ? () => ((Named_Artillery)named).obj_BombEffect.activeSelf :  // a bomb over the line
            (Func<bool>)(() => named.rb.velocity.x <= -5f);  // the charge
        Assert.True(Game.RunUntil(() =>
        {
            CharacterController t = Cur.GetTarget();
            if (Engine.frameCount % 4 == 0 && t != null && t.GetType() == typeof(Monster) && Ui.button_Attack.interactable) Game.Tap("button_Attack");
            if (Engine.frameCount % 10 == 0 && Hero.isWallCollision && Ui.button_Dash.interactable) Game.Tap("button_Dash");
            return attack();
        }, 20f));
        if (type == "Named_Priest")
        {
            Monster minion = (Monster)Cur.arrMonster.Last();
            NAMED_PASSIVE_SKILL buff = ((Named)named).passive[0];
            if (buff == NAMED_PASSIVE_SKILL.MONSTER_HP_UP) Assert.Equal(1.5f * minion.hp, minion.currentHP, 2);
            else if (buff == NAMED_PASSIVE_SKILL.MONSTER_SPEED_UP) Assert.True(minion.targetMoveSpeed > 2.5f);
            else Assert.Equal(0.5f, minion.pushDistance, 2);
        }
    }

    // The upgraded named of a save floor above the record buffs 1.5 times harder; its death takes the buff back whole
    [Fact]
    public void AnUpgradedPriestsSpeedBuffEndsWithItsDeath()
    {
        Named priest = null;
        for (int i = 0; i < 60 && priest == null; i++)
        {
            Load(19);
            DebugStart(20, 0f);  // tower 1, floor 20: its first named upgraded
            Named first = Cur.listNamed[0] as Named;
            if (first != null && first.namedType == NAMED.PRIEST && first.passive[0] == NAMED_PASSIVE_SKILL.MONSTER_SPEED_UP) priest = first;
        }
        Assert.NotNull(priest);
        Monster minion = (Monster)Cur.arrMonster.Last();
        float speed = minion.targetMoveSpeed;
        Assert.True(Game.RunUntil(() => priest.obj_SkillBuffIcon[0].activeSelf, 20f));
        Assert.Equal(speed * 2.25f, minion.targetMoveSpeed, 2);

        priest.HitDamage(HIT.NORMAL, priest.currentHP);  // the killing blow
        Assert.Equal(speed, minion.targetMoveSpeed, 2);
    }
}

public class RunLootTests
{
    [Fact]
    public void KilledMinionsDropSkullsIntoSkullAndTheResult()
    {
        Load(0, 3f, () => ObscuredPrefs.SetInt("Skull", 100));
        Continue();

        Assert.True(Fight(() => Counts[1] >= 5, 10f));
        Engine.Run(1.5f);  // the skulls fly to the HUD
        int dropped = Cur.arrMonster.Where(m => m.currentHP <= 0f).Sum(m => ((Monster)m).skullCount);
        Assert.Equal(dropped, Ui.resultSkullCount);
        Assert.Equal(100 + dropped, ObscuredPrefs.GetInt("Skull", 0));
        Assert.Equal(dropped, Counts[0]);
    }

    [Fact]
    public void TheChestOfAChestFloorJoinsTheChestList()
    {
        Load(0, 1e7f);
        Continue();

        Assert.True(Fight(() => Gm.floorCount == 2, 30f));
        Assert.True(Cur.isChestFloor);  // tower 1 below floor 10: always
        Chest chest = Cur.chest;
        Assert.True(Fight(() => chest.currentHP <= 0f, 20f));
        int code = UIManager.instance.listResultChestNum.Single();
        Assert.Contains(code, new[] { 0, 10000 });  // tower * 6 + floor / 20, +10000 a high one
        Assert.Equal(code + "|", ObscuredPrefs.GetString("Chest", ""));
        Assert.Equal(1, Counts[(int)QUEST.FIND_NAMED]);
    }

    // The chest takes hits only when it is the last enemy: a named bomber's death must count as a named one.
    [Fact]
    public void AMiddleFloorsChestBreaksAfterItsBomber()
    {
        StartWithNamed(2, 9, "Named_Sturner", 1e7f);  // tower 3, floor 10: 2 named and a chest
        Assert.NotNull(Cur.chest);

        Assert.True(Fight(() => Gm.floorCount == 10, 40f));
        Assert.Contains(ObscuredPrefs.GetString("Chest", ""), new[] { "12|", "10012|" });
    }
}

public class RunBossTests
{
    // Tower n's boss on floor 111: its class, and what its death records.
    [Theory]
    [InlineData(0, typeof(Boss_T2), 100005)]
    [InlineData(2, typeof(Boss_T3), 100017)]
    [InlineData(3, typeof(Boss_T4), 100023)]
    [InlineData(4, typeof(Boss_T5), 100029)]
    public void KillingTheBossRecordsItAndTheTowerEndsComplete(int tower, Type type, int chestCode)
    {
        Load(tower * 111 + 110, 1e7f, () => ObscuredPrefs.SetInt("LastTowerCount", tower));
        DebugStart(tower * 111 + 111);
        CharacterController boss = Cur.listNamed.Single();
        Assert.IsType(type, boss);

        Assert.True(Fight(() => boss.currentHP <= 0f, 20f));
        Assert.True(ObscuredPrefs.GetBool("FirstKillBoss" + tower, false));
        Assert.NotEqual("", ObscuredPrefs.GetString("BossKilledTime" + tower, ""));
        Assert.Equal(chestCode + "|", ObscuredPrefs.GetString("Chest", ""));
        Assert.Equal(tower + 1, ObscuredPrefs.GetInt("LastTowerCount", 0));

        Assert.True(Game.RunUntil(() => Ui.ingame.obj_Result.activeInHierarchy, 5f));  // the climb past the top
        Engine.Run(2f);
        Assert.Equal(111, Gm.floorCount);
        Assert.Equal(tower * 111 + 111, ObscuredPrefs.GetInt("LastFloorCount", 0));
        Assert.Equal("Complete!", Ui.ingame.text_ResultTitle.text);
        Assert.Equal(2, Ui.ingame.ts_GridResultChest.childCount);  // the boss chest and the first kill's key
    }

    [Fact]
    public void WhenTheBossTimerRunsOutItsFinisherEndsTheRunAndOkReturnsToTheMenu()
    {
        Load(110);
        DebugStart(111);  // the hero stays out of the boss's reach

        Assert.True(Game.RunUntil(() => Ui.text_BossCountDown.text == "8", 45f));
        Assert.Equal(3f, Hero.currentHP);
        Assert.True(Game.RunUntil(() => Ui.ingame.obj_Result.activeInHierarchy, 15f));
        Assert.Equal(0f, Hero.currentHP);
        Assert.False(ObscuredPrefs.GetBool("FirstKillBoss0", false));

        Engine.Run(3f);
        Game.Tap("button_ResultOK");
        Engine.Run(2f);
        Assert.True(Ui.panel_Menu.activeSelf);
        Assert.False(Ui.obj_InGameUI.activeSelf);
    }
}

public class RunResultTests
{
    [Fact]
    public void TheFirstKillsKeyIsKeptWhenOkIsTappedAsSoonAsItShows()
    {
        Load(110, 1e7f);
        DebugStart(111);
        CharacterController boss = Cur.listNamed.Single();
        Assert.True(Fight(() => boss.currentHP <= 0f, 20f));
        Assert.True(Game.RunUntil(() => Game.Find("button_ResultOK") != null, 10f));

        Game.Tap("button_ResultOK");   // the chest icon is still being revealed
        Engine.Run(2f);
        Assert.True(Ui.panel_Menu.activeSelf);
        Assert.Equal(1, Gm.key);
        Assert.Equal(100, ObscuredPrefs.GetInt("RewardKeyByFloor", 0));
    }

    [Fact]
    public void TheResultShowsChestsAndSkullsAndTheAdMultipliesTheSkulls()
    {
        Load(0, 1e7f, () => ObscuredPrefs.SetInt("Skull", 100));
        Continue();
        Assert.True(Fight(() => Ui.listResultChestNum.Count == 1, 40f));
        Assert.True(Game.RunUntil(() => Ui.ingame.obj_Result.activeInHierarchy, 30f));  // no more attacks: the hero dies
        Engine.Run(3f);
        UI_InGame result = Ui.ingame;
        Assert.Equal("You Died", result.text_ResultTitle.text);
        int skulls = Ui.resultSkullCount;
        int factor = int.Parse(result.text_ResultSkullFactor.text.Substring(1));
        Assert.Contains(factor, new[] { 2, 3, 4 });
        Assert.Equal((skulls * factor).ToString(), result.text_ResultSkullFactorResult.text);
        Assert.Equal(1, result.ts_GridResultChest.childCount);
        Assert.Equal(100 + skulls, ObscuredPrefs.GetInt("Skull", 0));

        Game.Tap("button_ResultAD");  // the video plays, Main reloads and credits the bonus
        Engine.Run(2f);
        Assert.True(Ui.panel_Menu.activeSelf);
        Assert.Equal(100 + skulls + skulls * factor, ObscuredPrefs.GetInt("Skull", 0));
        Assert.Equal(0, ObscuredPrefs.GetInt("AD_Result_SkullCount", -1));
    }

    [Fact]
    public void PauseStopsTimeResumeGoesOnAndExitReturnsToTheMenu()
    {
        Load(0);
        Continue();

        Game.Tap("button_pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Ui.panel_Option.activeSelf);
        float t = Time.time;
        Engine.Run(1f);
        Assert.Equal(t, Time.time);
        Game.Tap("button_Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Ui.panel_Option.activeSelf);

        Game.Tap("button_pause");
        Game.Tap("button_ExitTower");
        Engine.Run(2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Ui.panel_Menu.activeSelf);
        Assert.False(Ui.obj_InGameUI.activeSelf);
    }
}

public class RunAutoTests
{
    [Fact]
    public void AutoGivesTenMinutesAndTheHeldAttackRepeats()
    {
        Load(0, 0.001f);  // the hero guards, his attacks kill nothing: only their count changes
        Continue();
        Ui.sc_Button_Deffense.OnPointerDown(Finger());
        Assert.False(Gm.isAuto);

        Game.Tap("button_Auto");
        Engine.Run(1f);
        Assert.True(Gm.isAuto);
        Assert.Matches("^09:5[0-9]$", Ui.text_Auto.text);
        double minutes = (DateTime.Parse(ObscuredPrefs.GetString("Auto", "")) - DateTime.Now).TotalMinutes;
        Assert.InRange(minutes, 9.9, 10.0);
        int attacks = 0;  // the held button repeats the attack
        Hero.event_Attack.AddListener(() => attacks++);
        Pointer.Hold(Game.Find("button_Attack"), 0.5f);
        Assert.True(attacks >= 20);
    }
}

public class RunDevilTests
{
    [Theory]
    [InlineData(0, 10f)]
    [InlineData(5, 15f)]  // DEVIL_TIME_UP at its top, +50 %: the gauge and devil mode last longer
    public void KillsFillTheDevilGaugeAndDevilModeSummonsTheDemonForItsTime(int timeUp, float drain)
    {
        // DEVIL learnt, DEVIL_GAGE_UP at its top (+25 % a kill: 80 kills), from the 54 minions of floor 20
        Load(20, 1e7f, () => { ObscuredPrefs.SetInt("Talent" + (int)TALENT.DEVIL, 1); ObscuredPrefs.SetInt("Talent" + (int)TALENT.DEVIL_GAGE_UP, 5); ObscuredPrefs.SetInt("Talent" + (int)TALENT.DEVIL_TIME_UP, timeUp); });
        DebugStart(20);
        Assert.True(Ui.image_DemonizationFrame.gameObject.activeSelf);
        Assert.False(Ui.button_Demonization.interactable);

        Assert.True(Fight(() => Ui.button_Demonization.interactable, 60f));
        Assert.Equal(1f, Ui.image_DemonizationGuage.fillAmount);

        float damage = Hero.finalDamage;
        int floor = Gm.floorCount;
        float clock = 0f;  // the gauge's own time, after its first second: it holds while the hero climbs
        Func<Func<bool>, Func<bool>> timed = until => () =>
        {
            if (Ui.image_DemonizationGuage.fillAmount < 1f && !Gm.isFloorClimbing) clock += Time.deltaTime;
            return until();
        };
        Game.Tap("button_Demonization");
        Engine.Run(0.5f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Summon_Demon>());
        Assert.False(Ui.button_Demonization.interactable);
        Fight(timed(() => false), 1f);
        Assert.True(Hero.finalDamage > damage);  // the devil power of shield and armour
        Assert.True(Fight(timed(() => Ui.image_DemonizationGuage.fillAmount < 0.05f), 30f));
        Assert.True(Gm.floorCount > floor);  // the demon cleared the floor
        Assert.True(Hero.finalDamage > damage);  // devil mode holds with it
        Assert.True(Fight(timed(() => Ui.image_DemonizationGuage.fillAmount == 0f), 1f));
        Assert.InRange(clock, drain - 0.2f, drain + 0.2f);
        Assert.True(Fight(() => Hero.finalDamage == damage, 4f));  // and ends with it
    }
}
