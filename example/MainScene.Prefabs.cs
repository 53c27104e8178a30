// The Main scene, prefabs (under the inactive "Prefabs" root): pools, minions, the seven named monsters, the bosses,
// the run's chest, the chest rewards of the chest panel, and the weapon-skill data with their effect prefabs.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public static partial class MainScene
{
    static void BuildPrefabs()
    {
        // pools
        Monster minion = Minion<Monster>("Monster");
        Monster high = Minion<Monster>("Monster2");
        high.skullCount = 2;
        GameObject damage = Go("DamageEffect", prefabs);
        Add<TextMeshPro>("Text", damage.transform);
        damage.AddComponent<Animator>().AddActiveKey(Animator.EntryState, 1f, false);   // the number's clip ends by turning it off: back in its pool
        GameObject skull = Go("Skull", prefabs);
        skull.AddComponent<SpriteRenderer>();
        skull.AddComponent<Rigidbody2D>().gravityScale = 0f;
        poolManager.arrPrefab = new[] { minion.gameObject, high.gameObject, RunChest().gameObject, Go("Blood", prefabs), Go("Kill_Effect", prefabs),
            damage, skull, Add<SpriteRenderer>("GoldSkull", prefabs).gameObject, Go("DustExplosion", prefabs) };

        // named monsters and bosses, shared by every floor
        GameObject[] named = NamedPrefabs();
        GameObject[] bosses = BossPrefabs();
        foreach (Floor floor in tower.arrFloor)
        {
            floor.arrPref_Named = named;
            if (floor.isTop) floor.arrPref_Boss = bosses;
        }

        BuildChests();
        BuildSkillData();
    }

    // ---------------------------------------------------------------- characters
    // A monster-like prefab: child 0 the body (parts), the ragdoll, collider, body, animator, relay for its animation events.
    static T Character<T>(string name, int layer, string tag) where T : CharacterController
    {
        GameObject go = Go(name, prefabs);
        go.layer = layer;
        go.tag = tag;
        Transform body = Go("Body", go.transform).transform;          // child 0
        foreach (string part in new[] { "sr_Body", "sr_Head", "sr_Weapon", "sr_Shield", "sr_Leg0", "sr_Leg1" })
            Add<SpriteRenderer>(part, body);
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Kinematic;            // walks by velocity through the floor's walls (they hold the hero and the ragdolls)
        BoxCollider2D col = go.AddComponent<BoxCollider2D>();
        col.size = new Vector2(0.5f, 1f); col.offset = new Vector2(0f, 0.5f);
        T c = go.AddComponent<T>();
        c.rb = rb;
        c.animator = body.gameObject.AddComponent<Animator>();          // the clips' events reach the relay, not the controller twice
        PlayerAnimationController relay = body.gameObject.AddComponent<PlayerAnimationController>();
        relay.controller = c;
        relay.camController = cameraController;
        return c;
    }

    // ragdoll: two parts that copy the body's sprites and fall when it dies; the head carries the Skull drop
    static Rigidbody2D[] Ragdoll(CharacterController c, out GameObject regdoll, Monster skullOwner)
    {
        regdoll = Go("obj_RegDoll", c.transform, false);
        Transform body = c.transform.GetChild(0);
        var parts = new List<Rigidbody2D>();
        foreach (string part in new[] { "sr_Head", "sr_Body" })
        {
            SpriteRenderer sr = Add<SpriteRenderer>(part, regdoll.transform);
            RegdollParts rp = sr.gameObject.AddComponent<RegdollParts>();
            rp.sr_Target = body.Find(part).GetComponent<SpriteRenderer>();
            rp.sr = sr;
            parts.Add(sr.GetComponent<Rigidbody2D>());
            if (part == "sr_Head" && skullOwner != null)
            {
                Skull s = sr.gameObject.AddComponent<Skull>();
                s.monster = skullOwner;
                s.rb = rp.GetComponent<Rigidbody2D>();
                s.col = sr.gameObject.AddComponent<BoxCollider2D>();
                s.sr = sr;
            }
        }
        return parts.ToArray();
    }

    // Monster parts by tower (3 a tower) and the ragdoll
    static void MonsterParts(Monster m)
    {
        Transform body = m.transform.GetChild(0);
        Set(m, "sr_Body", body.Find("sr_Body").GetComponent<SpriteRenderer>());
        Set(m, "sr_Head", body.Find("sr_Head").GetComponent<SpriteRenderer>());
        Set(m, "sr_Weapon", body.Find("sr_Weapon").GetComponent<SpriteRenderer>());
        Set(m, "sr_Shield", body.Find("sr_Shield").GetComponent<SpriteRenderer>());
        Set(m, "sr_Leg", new[] { body.Find("sr_Leg0").GetComponent<SpriteRenderer>(), body.Find("sr_Leg1").GetComponent<SpriteRenderer>() });
        foreach (string field in new[] { "arrSprite_Body", "arrSprite_Weapon", "arrSprite_Head", "arrSprite_Shield", "arrSprite_Leg" })
            Set(m, field, Sprites(m.name + field.Substring(10), 3 * Towers));
        GameObject regdoll;
        m.arrRg2D = Ragdoll(m, out regdoll, m);
        m.obj_RegDoll = regdoll;
        m.obj_UpgradeParticle = Go("obj_UpgradeParticle", m.transform, false);
    }

    // a minion of the line: walks at the player, hits on contact
    static T Minion<T>(string name) where T : Monster
    {
        T m = Character<T>(name, LayerMonster, "Monster");
        m.attackPower = 1f;
        m.skullCount = 1;
        m.pushDistance = 1f;
        MonsterParts(m);
        return m;
    }

    // index = the number Floor draws (0 Golem, 1 Priest, 2 Assassin, 3 Archer, 4 Bomber, 5 Artillery, 6 Charger)
    static GameObject[] NamedPrefabs()
    {
        var list = new List<Monster>
        {
            NamedMonster<Named>("Named_Golem", NAMED.GOLAM),
            NamedMonster<Named>("Named_Priest", NAMED.PRIEST),
            NamedMonster<Named>("Named_Assassin", NAMED.ASSASSIN),
            NamedMonster<Named_Archer>("Named_Archer", NAMED.ARCHER),
            NamedMonster<Named_Sturner>("Named_Sturner", NAMED.STURNER),
            NamedMonster<Named_Artillery>("Named_Artillery", NAMED.ARTILLERY),
            NamedMonster<Named_Charger>("Named_Charger", NAMED.CHARGER),
        };
        Named_Archer archer = (Named_Archer)list[3];
        archer.namedType = NAMED.ARCHER;
        archer.pref_Arrow = Go("Arrow", prefabs);
        Named_Sturner bomber = (Named_Sturner)list[4];
        bomber.namedType = NAMED.STURNER;
        bomber.obj_Bomb_Effect = Go("obj_Bomb_Effect", bomber.transform, false);
        bomber.GetComponent<BoxCollider2D>().size = new Vector2(1.4f, 1f);   // the bomb it carries ahead: touches the hero before he reaches it (player.hitDistance)
        Named_Artillery artillery = (Named_Artillery)list[5];
        artillery.namedType = NAMED.ARTILLERY;
        artillery.ts_ShootPoint = Add<Transform>("ts_ShootPoint", artillery.transform);
        artillery.ts_ShootPoint.localPosition = new Vector3(0f, 1f, 0f);
        artillery.sr_Bomb = Add<SpriteRenderer>("obj_Bomb", artillery.transform, false);
        artillery.obj_Bomb = artillery.sr_Bomb.gameObject;
        artillery.obj_Bomb.AddComponent<Rigidbody2D>();
        artillery.obj_Bomb.AddComponent<CircleCollider2D>().radius = 0.15f;   // lands and rolls on the line instead of falling through the floor
        artillery.arrSprite_Bomb = Sprites("Bomb", 3);
        artillery.obj_BombEffect = Go("obj_BombEffect", artillery.transform, false);
        ((Named_Charger)list[6]).namedType = NAMED.CHARGER;
        return list.Select(m => m.gameObject).ToArray();
    }

    static T NamedMonster<T>(string name, NAMED type) where T : Monster
    {
        T m = Character<T>(name, LayerNamed, "Named");
        m.attackPower = 1f;
        m.skullCount = 5;
        m.pushDistance = 0.75f;
        m.deathEffectPowerFactor = 1.5f;
        MonsterParts(m);
        Named named = m as Named;
        if (named != null)
        {
            named.namedType = type;
            named.obj_SkillEffect = Go("obj_SkillEffect", m.transform, false);
            named.obj_SkillBuffIcon = Enumerable.Range(0, 3).Select(i => Add<SpriteRenderer>("SkillBuffIcon" + i, m.transform, false).gameObject).ToArray();
            named.arrSprite_BuffIcon = Sprites("BuffIcon", 3);
        }
        return m;
    }

    // tower 1 and 2 carry Boss_T2 (bossNum 0 and 1), then Boss_T3, Boss_T4, Boss_T5; boss chest codes 100000 + item level
    static GameObject[] BossPrefabs()
    {
        var list = new List<CharacterController>();
        for (int n = 0; n < 2; n++)
        {
            Boss_T2 b = Character<Boss_T2>("Boss_T" + (n + 1), LayerNamed, "Boss");
            b.bossNum = n;
            b.chestNum = 100000 + n * 6 + 5;
            b.arrObj_Warning = Objs(3, "Warning", b.transform, false);
            b.obj_Skill2 = Go("obj_Skill2", b.transform, false);
            b.obj_Skill2.AddComponent<EnemySkillObject>();
            b.obj_Skill2.AddComponent<BoxCollider2D>().isTrigger = true;
            b.ts_Lazer = Add<Transform>("ts_Lazer", b.transform);
            b.pref_BeamStart = Go("BeamStart", prefabs);
            b.pref_Beam = Add<LineRenderer>("Beam", prefabs).gameObject;
            b.pref_BeamEnd = Go("BeamEnd", prefabs);
            b.animator.AddEvent("Attack", 0.5f, "Attack");
            b.animator.AddEvent("Attack_Dadan", 0.7f, "Attack");
            b.animator.AddEvent("Finish", 0.5f, "CameraShake");
            list.Add(b);
        }
        Boss_T3 t3 = Character<Boss_T3>("Boss_T3", LayerNamed, "Boss");
        Go("Dwarf", t3.transform);                                            // child 1: the rider
        t3.bossNum = 2;
        t3.chestNum = 100017;
        t3.ani_Dwarf = t3.transform.GetChild(1).gameObject.AddComponent<Animator>();
        t3.arrObj_Warning = Objs(3, "Warning", t3.transform, false);
        t3.obj_Skill2 = Go("obj_Skill2", t3.transform, false);
        t3.animator.AddEvent("Attack", 1.5f, "Attack");
        t3.animator.AddEvent("Finish", 0.5f, "CameraShake");
        list.Add(t3);
        Boss_T4 t4 = Character<Boss_T4>("Boss_T4", LayerNamed, "Boss");
        t4.bossNum = 3;
        t4.arrObj_Warning = Objs(3, "Warning", t4.transform, false);
        t4.ts_LeftExplosionPoint = Add<Transform>("ts_LeftExplosionPoint", t4.transform);
        t4.ts_RightExplosionPoint = Add<Transform>("ts_RightExplosionPoint", t4.transform);
        t4.obj_Wall = Go("obj_Wall", t4.transform, false);
        t4.sr_Wall = t4.obj_Wall.AddComponent<SpriteRenderer>();
        t4.obj_WallRegdoll = Go("obj_WallRegdoll", t4.transform, false);
        T4_Boss_Skill_Drop_Stone stone = Add<T4_Boss_Skill_Drop_Stone>("DropStone", prefabs);   // falls, shatters on the floor
        stone.gameObject.AddComponent<Rigidbody2D>();
        stone.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        stone.obj_FullSprite = Add<SpriteRenderer>("obj_FullSprite", stone.transform).gameObject;
        stone.obj_Regdoll = Go("obj_Regdoll", stone.transform, false);
        t4.pref_DropStone = stone.gameObject;
        t4.animator.AddEvent("Attack1", 0.5f, "Attack");
        t4.animator.AddEvent("Attack3", 0.5f, "LongAttack");
        t4.animator.AddEvent("Attack4_Hit", 0.1f, "T4_Boss_LeftDustExplosion");
        t4.animator.AddEvent("Attack4_Hit", 0.2f, "T4_Boss_RightDustExplosion");
        list.Add(t4);
        Boss_T5 t5 = Character<Boss_T5>("Boss_T5", LayerNamed, "Boss");
        t5.bossNum = 4;
        t5.arrObj_Warning = Objs(3, "Warning", t5.transform, false);
        t5.pref_Skill_Effect = Go("Boss_T5_Skill", prefabs);
        t5.pref_Skill_Effect.AddComponent<EnemySkillObject>();
        t5.animator.AddEvent("Sturn", 0.5f, "LongAttack");
        list.Add(t5);

        foreach (CharacterController boss in list)
        {
            GameObject regdoll;
            Rigidbody2D[] parts = Ragdoll(boss, out regdoll, null);
            Set(boss, "obj_RegDoll", regdoll);
            Set(boss, "arrRg2D", parts);
            boss.attackPower = 1f;
        }
        return list.Select(b => b.gameObject).ToArray();
    }

    // the chest met on a floor (pool "Chest"): parts by tower
    static Chest RunChest()
    {
        Chest chest = Character<Chest>("Chest", LayerNamed, "Named");
        Transform body = chest.transform.GetChild(0);
        chest.sr_Stand = body.Find("sr_Body").GetComponent<SpriteRenderer>();
        chest.sr_Box = body.Find("sr_Head").GetComponent<SpriteRenderer>();
        chest.sr_Gold1 = Add<SpriteRenderer>("sr_Gold1", body); chest.sr_Gold2 = Add<SpriteRenderer>("sr_Gold2", body);
        chest.sr_Crown = Add<SpriteRenderer>("sr_Crown", body); chest.sr_Cup = Add<SpriteRenderer>("sr_Cup", body);
        chest.sr_Sword = Add<SpriteRenderer>("sr_Sword", body);
        chest.arrSprite_Stand = Sprites("ChestStand", Towers); chest.arrSprite_Box = Sprites("ChestBox", Towers);
        chest.arrSprite_Gold1 = Sprites("ChestGold1", Towers); chest.arrSprite_Gold2 = Sprites("ChestGold2", Towers);
        chest.arrSprite_Crown = Sprites("ChestCrown", Towers); chest.arrSprite_Cup = Sprites("ChestCup", Towers);
        chest.arrSprite_Sword = Sprites("ChestSword", Towers);
        chest.arrSprite_BoxIcon = Sprites("ChestBoxIcon", Towers); chest.arrSprite_BoxHighIcon = Sprites("ChestBoxHighIcon", Towers);
        chest.ts_Box = Add<SpriteRenderer>("ts_Box", chest.transform, false).transform;
        chest.ps_Hit_T4 = Arr<ParticleSystem>(2, "ps_Hit_T4", chest.transform);
        GameObject regdoll;
        chest.arrRg2D = Ragdoll(chest, out regdoll, null);
        chest.obj_RegDoll = regdoll;
        return chest;
    }

    // ---------------------------------------------------------------- chest panel: one prefab a tier and kind
    static void BuildChests()
    {
        UI_Chest c = chestPanel;
        c.swordData = Weapon("SwordData", WEAPON_TYPE.SWORD);
        c.spearData = Weapon("SpearData", WEAPON_TYPE.SPEAR);
        c.clawData = Weapon("ClawData", WEAPON_TYPE.CLAW);
        var W = REWARD_TYPE.WEAPON; var S = REWARD_TYPE.SHIELD; var A = REWARD_TYPE.ARMOR; var E = REWARD_TYPE.EPIC_WEAPON;
        var SK = REWARD_TYPE.NORMAL_SKULL; var G = REWARD_TYPE.GOLD_SKULL; var K = REWARD_TYPE.KEY;
        c.pref_Chest = Enumerable.Range(0, Towers).Select(i => ChestReward("Chest_Normal" + i, new[] { W, SK, G, K }, 0f, 0.7f, 1f)).ToArray();
        c.pref_Chest_High = Enumerable.Range(0, Towers).Select(i => ChestReward("Chest_High" + i, new[] { W, S, A, SK, G, K }, 0f, 0.5f, 0.9f, 1f)).ToArray();
        c.pref_Chest_Boss = Enumerable.Range(0, Towers).Select(i => ChestReward("Chest_Boss" + i, new[] { E, W, S, A, G, K }, 0.3f, 0.3f, 0.7f, 1f)).ToArray();
        // the weapon boxes: gold (500 skulls, the ad's and the quests' free box), diamond (100 gold skulls, tutorial 2's gift):
        // one weapon each, the diamond one unique or better (ChestReward.arrPercent_Weapon_Grade_Unique, as thresholds)
        c.pref_Chest_Shop = new[]
        {
            ChestReward("Chest_Shop_Gold", new[] { W, SK }, 0f, 1f),
            ChestReward("Chest_Shop_Diamond", new[] { W }, 0f, 1f),
        };
        c.pref_Chest_Shop[1].GetComponent<ChestReward>().arrPercent_WeaponGrade = new[] { 0.03f, 0.33f, 1f, 1f };
        c.pref_Shield = ChestReward("Chest_Shield", new[] { S }, 0f, 1f);
        c.pref_Armor = ChestReward("Chest_Armor", new[] { A }, 0f, 1f);
    }

    static GameObject ChestReward(string name, REWARD_TYPE[] rewards, float epic, params float[] weaponCount)
    {
        ChestReward r = Add<ChestReward>(name, prefabs);
        r.animator = r.gameObject.AddComponent<Animator>();
        Transform box = Go("Box", r.transform).transform;                  // the two halves that fly off when emptied
        r.arrRB = new[] { "Bottom", "Lid" }.Select(n =>
        {
            Rigidbody2D half = Add<SpriteRenderer>(n, box).gameObject.AddComponent<Rigidbody2D>();
            half.bodyType = RigidbodyType2D.Kinematic;
            return half;
        }).ToArray();
        r.listType = rewards.ToList();
        r.listPercent_WeaponCount = weaponCount.ToList();
        r.percent_EpicWeapon = epic;
        r.percent_Shield = 0.5f;
        r.percent_GoldSkull = 0.3f;
        r.arrColor_Grade = Colors(6);
        r.arrSprite_Grade = Sprites("Grade", 6);
        r.sprite_Skull = Asset<Sprite>("Skull"); r.sprite_GoldSkull = Asset<Sprite>("GoldSkull"); r.sprite_Soul = Asset<Sprite>("Soul");
        r.text_Name = Add<TextMeshPro>("text_Name", r.transform);
        r.text_GageStack = Add<TextMeshPro>("text_GageStack", r.transform);
        r.obj_LevelUp = Go("obj_LevelUp", r.transform);
        Arr<ParticleSystem>(3, "ps", r.obj_LevelUp.transform);
        r.sr_GageStack = Add<SpriteRenderer>("sr_GageStack", r.transform);
        r.swordData = chestPanel.swordData; r.spearData = chestPanel.spearData; r.clawData = chestPanel.clawData;
        r.epicData = EpicData();
        return r.gameObject;
    }

    // the epic weapons of towers 1-5 (sword, spear, claw, sword, spear)
    static WeaponData[] EpicData()
    {
        return new[] { WEAPON_TYPE.SWORD, WEAPON_TYPE.SPEAR, WEAPON_TYPE.CLAW, WEAPON_TYPE.SWORD, WEAPON_TYPE.SPEAR }
            .Select((w, i) => Weapon("EpicData_T" + i, w)).ToArray();
    }

    // ---------------------------------------------------------------- weapon skills
    static void BuildSkillData()
    {
        im.arrSwordSkillData = new SkillData[] { Skill<SwordEffect>("SWORD_SKILL_ACTIVE1", 1.5f), Skill<SwordSkill2>("SWORD_SKILL_ACTIVE2", 0f) };
        im.arrSpearSkillData = new SkillData[] { Skill<SpearSkill1>("SPEAR_SKILL_ACTIVE1", 1.5f), Skill<SpearSkill2>("SPEAR_SKILL_ACTIVE2", 1.5f) };
        im.arrClawSkillData = new SkillData[] { Skill<ClawSkill1>("CLAW_SKILL_ACTIVE1", 1f), Skill<ClawSkill2>("CLAW_SKILL_ACTIVE2", 1f) };
        im.arrEpicSkillData = new SkillData[]
        {
            Skill<Incarnation>("EPIC_SKILL_1", 0f), Skill<EpicSkill2>("EPIC_SKILL_2", 1f), Skill<EpicSkill3>("EPIC_SKILL_3", 0f),
            Skill<EpicSkill4>("EPIC_SKILL_4", 1f), Skill<EpicSkill5>("EPIC_SKILL_5", 0f),
        };
        im.godSkillData = Skill<GodSkill>("GOD_SKILL", 0f);
        Effect<SwordEffect>(im.arrSwordSkillData[0], e => { e.obj_2nd = SwordWave("SwordEffect_2nd"); e.obj_3rd = SwordWave("SwordEffect_3rd"); SwordWave(e); });
        Effect<SwordSkill2>(im.arrSwordSkillData[1], e => e.gameObject.AddComponent<Animator>().AddEvent(Animator.EntryState, 0.5f, "Hit"));   // the swords strike
        Effect<SpearSkill1>(im.arrSpearSkillData[0], e => e.arrObjChild = Arr<Animator>(3, "Thorn", e.transform).Select(a => a.gameObject).ToArray());
        Effect<Incarnation>(im.arrEpicSkillData[0], e => Spirit(e));
        Effect<EpicSkill2>(im.arrEpicSkillData[1], e => { e.pref_Start = Go("BeamStart", prefabs); e.pref_Beam = Add<LineRenderer>("Beam", prefabs).gameObject; e.pref_End = Go("BeamEnd", prefabs); });
        Effect<EpicSkill3>(im.arrEpicSkillData[2], e => e.pref_Thunder = Go("Thunder", prefabs));
        Effect<EpicSkill4>(im.arrEpicSkillData[3], e => e.pref = Add<Animator>("Punch", prefabs).gameObject);
        Effect<EpicSkill5>(im.arrEpicSkillData[4], e =>
        {
            T5_Incarnation spirit = Add<T5_Incarnation>("T5_Incarnation", prefabs);
            Spirit(spirit);
            spirit.pref_Spear = Go("Spear", prefabs);
            spirit.range = 1f;                                                // a falling spear's reach
            e.pref = spirit.gameObject;
        });
        Effect<GodSkill>(im.godSkillData, e => e.arrPref = Objs(3, "GodStrike", prefabs));

        // shield / armour passives, by item num (0: the starting item, none), each with the figure the inventory shows for it
        // (UI_Inventory.arrShieldPassivePercent / arrArmorPassivePercent, in %) in the asset's value of that passive
        var PA = ShieldPassiveSkillData.SHIELD_PASSIVE_SKILL.POWER_UP_PER_ATTACK; var SC = ShieldPassiveSkillData.SHIELD_PASSIVE_SKILL.SKULL_COLLECTOR;
        var PU = ShieldPassiveSkillData.SHIELD_PASSIVE_SKILL.SHIELD_PUSH; var CR = ShieldPassiveSkillData.SHIELD_PASSIVE_SKILL.CRITICAL;
        (ShieldPassiveSkillData.SHIELD_PASSIVE_SKILL passive, float percent)[][] shieldRows =
        {
            new (ShieldPassiveSkillData.SHIELD_PASSIVE_SKILL, float)[0], new[] { (PA, 50f) }, new[] { (SC, 10f) }, new[] { (PU, 3f) }, new[] { (CR, 10f) },
            new[] { (PA, 100f) }, new[] { (SC, 20f) }, new[] { (PU, 6f) }, new[] { (PA, 200f), (CR, 10f) }, new[] { (SC, 30f), (CR, 10f) },
            new[] { (PU, 10f), (CR, 10f) }, new[] { (SC, 40f), (PA, 300f), (CR, 15f) },
        };
        GameObject[] shieldEffects = { Add<ShieldSkill_AddDamagePerAttack>("ShieldSkill_AddDamagePerAttack", prefabs).gameObject,
            Add<ShieldSkill_SkullCollector>("ShieldSkill_SkullCollector", prefabs).gameObject, Add<ShieldSkill_Push>("ShieldSkill_Push", prefabs).gameObject,
            Add<ShieldSkill_Critical>("ShieldSkill_Critical", prefabs).gameObject };
        im.arrShieldPassiveSkillData = Enumerable.Range(0, 12).Select(i =>
        {
            ShieldPassiveSkillData d = Asset<ShieldPassiveSkillData>("ShieldPassive" + i);
            d.listPassive = shieldRows[i].Select(p => p.passive).ToList();
            foreach (var (passive, percent) in shieldRows[i])
            {
                if (passive == PA) d.maxPowerUp = percent / 100f;
                else if (passive == SC) d.skullBonus = percent / 100f;
                else if (passive == PU) d.shieldPush = percent / 100f;
                else d.critical = percent / 100f;
            }
            d.arrPrefSkillEffect = shieldEffects;
            d.shieldLevel = i;
            return d;
        }).ToArray();
        var ar = new[] { ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL.SWORD_POWER_UP, ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL.CLAW_POWER_UP,
                         ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL.SPEAR_POWER_UP, ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL.ALL_POWER_UP,
                         ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL.HEALTH_UP, ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL.CRITICAL };
        int[] armorPowerUp = { 0, 10, 10, 10, 15, 25, 25, 25, 50, 50, 50, 100 };   // 8-11 also +10 % critical
        GameObject[] powerUp = new[] { ArmorSkill_PowerUp.NEED_TYPE.SWORD, ArmorSkill_PowerUp.NEED_TYPE.CLAW, ArmorSkill_PowerUp.NEED_TYPE.SPEAR, ArmorSkill_PowerUp.NEED_TYPE.ALL }
            .Select(t => { ArmorSkill_PowerUp e = Add<ArmorSkill_PowerUp>("ArmorSkill_PowerUp_" + t, prefabs); e.needType = t; return e.gameObject; }).ToArray();
        GameObject[] armorEffects = { powerUp[0], powerUp[1], powerUp[2], powerUp[3], Add<ArmorSkill_HealthUp>("ArmorSkill_HealthUp", prefabs).gameObject, shieldEffects[3] };
        im.arrArmorPassiveSkillData = Enumerable.Range(0, 12).Select(i =>
        {
            ArmorPassiveSkillData d = Asset<ArmorPassiveSkillData>("ArmorPassive" + i);
            d.listPassive = i == 0 ? new List<ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL>()
                : i < 8 ? new List<ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL> { ar[(i - 1) % 4] }
                : new List<ArmorPassiveSkillData.ARMOR_PASSIVE_SKILL> { ar[(i - 1) % 4], ar[5] };
            d.damageUp = armorPowerUp[i] / 100f;
            d.criticalUp = 0.1f;
            d.arrPrefSkillEffect = armorEffects;
            return d;
        }).ToArray();
    }

    static void Effect<T>(SkillData data, System.Action<T> setUp) where T : SkillEffectPrefab
    {
        setUp(((EffectSkillData)data).prefSkillEffect.GetComponent<T>());
    }

    // the earth-cutting wave: a trigger moving along the floor (its 2nd and 3rd waves are prefabs of their own)
    static GameObject SwordWave(string name)
    {
        SwordEffect wave = Add<SwordEffect>(name, prefabs);
        SwordWave(wave);
        return wave.gameObject;
    }

    static void SwordWave(SwordEffect wave)
    {
        wave.ani = wave.gameObject.AddComponent<Animator>();
        BoxCollider2D col = wave.gameObject.AddComponent<BoxCollider2D>();
        col.isTrigger = true; col.size = new Vector2(0.5f, 1.5f); col.offset = new Vector2(0f, 0.75f);
        wave.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
    }

    // the spirit of the epic weapons: its look for each weapon type and bubble count
    static void Spirit(Incarnation e)
    {
        e.animator = e.gameObject.AddComponent<Animator>();
        e.arrColor_Weapon = Colors(3);
        e.arrSprite_SwordHead = Sprites("SwordHead", 3); e.arrSprite_SwordChest = Sprites("SwordChest", 3); e.arrSprite_SwordBelly = Sprites("SwordBelly", 3);
        e.arrSprite_SpearHead = Sprites("SpearHead", 3); e.arrSprite_SpearChest = Sprites("SpearChest", 3); e.arrSprite_SpearBelly = Sprites("SpearBelly", 3);
        e.arrSprite_ClawHead = Sprites("ClawHead", 3); e.arrSprite_ClawChest = Sprites("ClawChest", 3); e.arrSprite_ClawBelly = Sprites("ClawBelly", 3);
    }

    // an active skill: data asset named as EffectSkillData's switch and the language table know it, with its effect prefab
    static EffectSkillData Skill<T>(string name, float distance) where T : SkillEffectPrefab
    {
        EffectSkillData data = Asset<EffectSkillData>(name);
        data.name = name;
        data.distanceFromPlayer = distance;
        data.icon = Asset<Sprite>(name);
        T effect = Add<T>(name, prefabs);
        effect.range = 2f;
        data.prefSkillEffect = effect.gameObject;
        return data;
    }
}
