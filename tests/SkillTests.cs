using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Weapon skills, shield and armour passives, pets in battle.
static class SkillHelper
{
    public static PlayerController Player { get { return GameManager.instance.playerController; } }

    // A weapon save entry of damage 10, critical 0.01; `skill` goes to the slot of its weapon type.
    public static string Weapon(ITEM_GRADE grade, WEAPON_TYPE type, int skill = 0, int level = 1, int damage = 10)
    {
        int[] skills = new int[3];
        skills[(int)type] = skill;
        return string.Format("0/{0}/{1}/{2}/{3}/{4}/W/{5}/3/4.5/{6}/0.0015/0.023/0.01/0/0/0/-1|",
            (int)grade, (int)type, skills[0], skills[1], skills[2], level, damage);
    }

    // A veteran's save: that weapon, shield and armour owned and equipped, those pets owned.
    public static void Load(string weapon, int shield = 0, int armor = 0, params int[] pets)
    {
        Game.Load(() =>
        {
            Game.Veteran();
            ObscuredPrefs.SetString("WeaponSaveData", weapon);
            ObscuredPrefs.SetString("ShieldSaveData", Owned(shield));
            ObscuredPrefs.SetInt("EquipedShieldNum", shield);
            ObscuredPrefs.SetString("ArmorSaveData", Owned(armor));
            ObscuredPrefs.SetInt("EquipedArmorNum", armor);
            foreach (int pet in pets) ObscuredPrefs.SetBool("Pet" + pet, true);
        });
    }

    static string Owned(int num)
    {
        return string.Concat(Enumerable.Range(0, 12).Select(i => (i == 0 || i == num ? 1 : 0) + "/0|"));
    }

    // Continue from the checkpoint and wait for the battle (hearts and damage are set then).
    public static void StartRun()
    {
        GameManager.instance.Continue();
        Assert.True(Game.RunUntil(() => Player.currentHP > 0f, 5f));
    }

    // Press and hold the guard button once it can be pressed (the minions bounce off the shield).
    public static void HoldGuard()
    {
        Assert.True(Game.RunUntil(() => UIManager.instance.button_Deffense.interactable, 5f));
        Game.Find("button_Deffense").GetComponent<Button_Deffense>().OnPointerDown(new PointerEventData(EventSystem.current));
    }

    // Fights as a player does until the condition holds: guard held, attacks; a dash off the wall, or to a chest.
    public static bool Fight(Func<bool> condition, float seconds)
    {
        HoldGuard();
        return Game.RunUntil(() =>
        {
            CharacterController t = Player.currentFloor.GetTarget();
            bool far = t != null && !t.isMoving && t.transform.position.x - Player.transform.position.x > Player.attackRange;
            if (Engine.frameCount % 15 == 0) Game.Tap(Player.isWallCollision || far ? "button_Dash" : "button_Attack");
            return condition();
        }, seconds);
    }

    // Runs until the front minion is that close to the hero.
    public static void Near(float distance)
    {
        Assert.True(Game.RunUntil(() => Player.currentFloor.GetTarget().transform.position.x - Player.transform.position.x < distance, 10f));
    }

    // HP each minion of the line lost over `seconds` (only those hit).
    public static List<float> Losses(float seconds, Action act = null)
    {
        CharacterController[] line = Player.currentFloor.arrMonster;
        float[] before = line.Select(m => m.currentHP).ToArray();
        if (act != null) act();
        Engine.Run(seconds);
        return line.Select((m, i) => before[i] - m.currentHP).Where(d => d > 0f).ToList();
    }

    public static void AllEqual(float expected, List<float> losses)
    {
        Assert.NotEmpty(losses);
        Assert.All(losses, d => Assert.Equal(expected, d, 3));
    }
}

public class WeaponSkillTests
{
    [Fact]
    public void AttacksChargeTheWeaponSkillAndItsButtonCastsIt()
    {
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.HELL, WEAPON_TYPE.SWORD, (int)SWORD_SKILL.EARTH_CUTTING));
        SkillHelper.StartRun();
        Button skill = Game.Find("button_Skill_ATTACK").GetComponent<Button>();
        Assert.False(skill.interactable);

        // 20 hits of the sword fill the first bubble
        Assert.True(SkillHelper.Fight(() => skill.interactable, 40f));
        Engine.Run(0.2f);   // the last swing lands

        List<float> losses = SkillHelper.Losses(1.5f, () => Game.Tap("button_Skill_ATTACK"));
        SkillHelper.AllEqual(SkillHelper.Player.skillDamage * DataManager.instance.WEAPON_SKILL_ACTIVE1_SWORD_DAMAGE[0], losses);
        Assert.True(losses.Count > 1);      // the wave cuts through the line
        Assert.False(skill.interactable);   // the bubble is spent
    }

    // InventoryManager.CastWeaponSkill picks the skill of the equipped weapon: its grade, then its skill enum
    [Theory]
    [InlineData(ITEM_GRADE.HELL, WEAPON_TYPE.SWORD, 2, 1, 10f)]        // SwordSkill2: summoned swords
    [InlineData(ITEM_GRADE.HELL, WEAPON_TYPE.SPEAR, 1, 1, 0.2f)]       // SpearSkill1: thorns, each second
    [InlineData(ITEM_GRADE.HELL, WEAPON_TYPE.SPEAR, 2, 1, 3f)]         // SpearSkill2: flash
    [InlineData(ITEM_GRADE.HELL, WEAPON_TYPE.CLAW, 1, 1, 6f * 0.2f)]   // ClawSkill1: bloody claw, a fifth a tick
    [InlineData(ITEM_GRADE.HELL, WEAPON_TYPE.CLAW, 2, 1, 20f * 0.1f)]  // ClawSkill2: wild beating, 20 ticks
    [InlineData(ITEM_GRADE.EPIC, WEAPON_TYPE.SPEAR, 0, 7, 5f)]         // EpicSkill2: beam
    [InlineData(ITEM_GRADE.EPIC, WEAPON_TYPE.CLAW, 0, 13, 5f)]         // EpicSkill3: thunder
    [InlineData(ITEM_GRADE.EPIC, WEAPON_TYPE.SWORD, 0, 19, 5f)]        // EpicSkill4: punch
    [InlineData(ITEM_GRADE.GOD, WEAPON_TYPE.SWORD, 0, 25, 3f)]         // GodSkill: strikes
    public void EachWeaponCastsItsSkillOnTheEnemiesInItsArea(ITEM_GRADE grade, WEAPON_TYPE type, int skill, int level, float factor)
    {
        SkillHelper.Load(SkillHelper.Weapon(grade, type, skill, level));
        SkillHelper.StartRun();
        SkillHelper.HoldGuard();
        SkillHelper.Near(1.5f);

        List<float> losses = SkillHelper.Losses(3f, () => InventoryManager.instance.CastWeaponSkill(1));
        SkillHelper.AllEqual(SkillHelper.Player.skillDamage * factor, losses);
    }

    // Incarnation and T5_Incarnation: a spirit buffs the hero by weapon type for 15 s, then the buff ends
    [Theory]
    [InlineData(WEAPON_TYPE.SWORD, 1)]
    [InlineData(WEAPON_TYPE.CLAW, 1)]
    [InlineData(WEAPON_TYPE.SPEAR, 1)]
    [InlineData(WEAPON_TYPE.SPEAR, 25)]
    public void EpicSpiritsBuffTheHeroByWeaponTypeUntilTheyLeave(WEAPON_TYPE type, int level)
    {
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.EPIC, type, 0, level));
        SkillHelper.StartRun();
        SkillHelper.HoldGuard();
        PlayerController p = SkillHelper.Player;
        float critical = p.critical, range = p.attackRange;

        InventoryManager.instance.CastWeaponSkill(1);
        Engine.Run(1f);
        DataManager d = DataManager.instance;
        Assert.NotNull(p.incarnation);
        if (type == WEAPON_TYPE.SWORD)
        {
            Assert.Equal(p.finalDamage * d.WEAPON_SKILL_BUFF_SWORD_DAMAGE[0], p.buffDamage, 3);
            Assert.Equal(critical + d.WEAPON_SKILL_BUFF_SWORD_CRITICAL[0], p.critical, 3);
        }
        else if (type == WEAPON_TYPE.CLAW) Assert.Equal(d.WEAPON_SKILL_BUFF_CLAW_DAMAGE[0], p.claw2ndAttack);
        else
        {
            Assert.Equal(p.finalDamage * d.WEAPON_SKILL_BUFF_SPEAR_DAMAGE[0], p.buffDamage, 3);
            Assert.Equal(d.WEAPON_SKILL_BUFF_SPEAR_DISTANCE[0], p.attackRange);
            Assert.Equal(3, p.maxAttackCount);
        }

        Engine.Run(16f);
        Assert.Null(p.incarnation);
        Assert.Equal(0f, p.buffDamage + p.claw2ndAttack);
        Assert.Equal(critical, p.critical, 3);
        Assert.Equal(range, p.attackRange);
    }
}

public class PassiveTests
{
    [Fact]
    public void EquippedShieldAndArmourPassivesRaiseTheHeroAtRunStart()
    {
        // the figures the inventory shows: shield 4 CRITICAL +10 %; armour 10 CLAW_POWER_UP +50 % and CRITICAL +10 %
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.NORMAL, WEAPON_TYPE.CLAW), 4, 10);
        SkillHelper.StartRun();
        PlayerController p = SkillHelper.Player;

        Assert.Equal(0.01f + 0.1f + 0.1f, p.critical, 4);
        Assert.Equal(3f, p.currentHP);
        Assert.Equal(10f * 1.5f, p.finalDamage, 3);
    }

    // ArmorSkill_PowerUp: only with the weapon type it names (ALL: any)
    [Theory]
    [InlineData(1, WEAPON_TYPE.SWORD, 1.1f)]
    [InlineData(1, WEAPON_TYPE.CLAW, 1f)]
    [InlineData(4, WEAPON_TYPE.CLAW, 1.15f)]
    public void ArmourPowerUpNeedsItsWeaponType(int armor, WEAPON_TYPE type, float factor)
    {
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.NORMAL, type), 0, armor);
        SkillHelper.StartRun();
        Assert.Equal(10f * factor, SkillHelper.Player.finalDamage, 3);
    }

    // shield 10: SHIELD_PUSH 10 % and CRITICAL; a guard hits the front minion for a tenth of the damage
    [Fact]
    public void PushShieldHitsTheFrontMinionOnEachGuard()
    {
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.NORMAL, WEAPON_TYPE.SWORD), 10);
        SkillHelper.StartRun();

        // frame by frame: each loss in a frame is one guard's hit, and it falls on the minion in front at that frame
        SkillHelper.HoldGuard();
        Floor floor = SkillHelper.Player.currentFloor;
        List<float> hits = new List<float>();
        for (int frame = 0; frame < 4 * 60; frame++)
        {
            CharacterController front = floor.GetTarget();
            float[] before = floor.arrMonster.Select(m => m.currentHP).ToArray();
            Engine.Step();
            for (int i = 0; i < before.Length; i++)
            {
                if (floor.arrMonster[i].currentHP >= before[i]) continue;
                Assert.Same(front, floor.arrMonster[i]);
                hits.Add(before[i] - floor.arrMonster[i].currentHP);
            }
        }
        Assert.NotEmpty(hits);
        Assert.All(hits, d => Assert.Equal(SkillHelper.Player.finalDamage * 0.1f, d, 3));
    }

    // shield 1: POWER_UP_PER_ATTACK, +0.2 % a swing
    [Fact]
    public void EachSwingAddsDamageWithThePowerUpShield()
    {
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.NORMAL, WEAPON_TYPE.SWORD), 1);
        SkillHelper.StartRun();
        Assert.True(Game.RunUntil(() => UIManager.instance.button_Attack.interactable, 5f));
        for (int i = 0; i < 5; i++)
        {
            Game.Tap("button_Attack");
            Engine.Run(0.3f);
        }
        Assert.Equal(5 * 0.002f, SkillHelper.Player.damageUpPerAttack, 4);
        Assert.Equal(10f * (1f + 5 * 0.002f), SkillHelper.Player.finalDamage, 3);
    }
}

public class PetTests
{
    [Fact]
    public void OwnedPetsShowAndFightAndTheOthersStayHidden()
    {
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.NORMAL, WEAPON_TYPE.CLAW), 0, 0, 2, 3, 4, 5);
        Pet[] pets = SkillHelper.Player.arrPet;
        Assert.Equal(new[] { false, false, true, true, true, true }, pets.Select(p => p.gameObject.activeSelf));

        SkillHelper.StartRun();
        Assert.Equal(4f, SkillHelper.Player.currentHP);    // Pet2: a heart more
        float damage = SkillHelper.Player.finalDamage * 2.3f;   // claw
        List<float> losses = SkillHelper.Losses(8f, SkillHelper.HoldGuard);
        Assert.Contains(losses, d => Math.Abs(d - damage) < 0.01f);                                           // Pet3: single shot
        Assert.Contains(losses, d => Math.Abs(d - damage * DataManager.instance.PET_MULTI_ATTACK_FACTOR) < 0.01f);   // Pet4: lightning
    }

    [Fact]
    public void AutoPetTurnsTheAttackButtonToAuto()
    {
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.NORMAL, WEAPON_TYPE.SWORD), 0, 0, 0);
        SkillHelper.StartRun();
        Assert.True(GameManager.instance.isAuto);
        Assert.Same(UIManager.instance.sprite_Attack_Auto, UIManager.instance.button_Attack.GetComponent<Image>().sprite);
    }

    [Fact]
    public void MimicPetMakesTheFloorChestHigh()
    {
        SkillHelper.Load(SkillHelper.Weapon(ITEM_GRADE.NORMAL, WEAPON_TYPE.SPEAR, 0, 1, 1000), 0, 0, 1);   // floors 1 and 2 have no chest
        SkillHelper.StartRun();
        Assert.True(SkillHelper.Fight(() => ObscuredPrefs.GetString("Chest", "") != "", 90f));
        Assert.Equal("10000|", ObscuredPrefs.GetString("Chest", ""));
    }
}
