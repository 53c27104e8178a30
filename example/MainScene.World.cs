// The Main scene, world part: cameras, the tower and its floors, the player and the PvP bot with their pets, the menu
// character and the boss-package signs.
using System.Linq;
using TMPro;
using UnityEngine;

public static partial class MainScene
{
    static CameraController cameraController;
    static Tower tower;

    // ---------------------------------------------------------------- cameras
    static void BuildCameras()
    {
        // the in-run camera (hidden by GameManager.Start until a run starts); Camera.main
        cameraController = Add<CameraController>("InGameCamera", null);
        cameraController.transform.position = new Vector3(0f, 0f, -10f);
        cameraController.cam = cameraController.gameObject.AddComponent<Camera>();
        cameraController.gameObject.tag = "MainCamera";
        cameraController.cam_Boss = Add<Camera>("cam_Boss", cameraController.transform);
        cameraController.cam_Boss.enabled = false;
        gm.cameraController = cameraController;
    }

    // ---------------------------------------------------------------- world
    static void BuildWorld()
    {
        BuildTower();
        BuildPlayers();
    }

    // 5 recycled floors + the boss floor (last, isTop); sprite arrays 3 a tower (1 a tower on the top floor)
    static void BuildTower()
    {
        tower = Add<Tower>("Tower", null);
        tower.floorMaxCount = 111;
        tower.arrSR_Bottom = Arr<SpriteRenderer>(1, "sr_Bottom", tower.transform);
        tower.arrSR_Wall = Arr<SpriteRenderer>(1, "sr_Wall", tower.transform);
        tower.arrSR_WallTop = Arr<SpriteRenderer>(1, "sr_WallTop", tower.transform);
        tower.arrSR_Pillar = Arr<SpriteRenderer>(1, "sr_Pillar", tower.transform);
        tower.arrSprite_Under = Sprites("Under", Towers);
        tower.arrSprite_Bottom = Sprites("Bottom", 3 * Towers); tower.arrSprite_Wall = Sprites("Wall", 3 * Towers);
        tower.arrSprite_WallTop = Sprites("WallTop", 3 * Towers); tower.arrSprite_Pillar = Sprites("Pillar", 3 * Towers);
        tower.obj_Blind = Go("obj_Blind", tower.transform, false);
        tower.obj_BlindWhite = Go("obj_BlindWhite", tower.transform, false);
        tower.obj_Tower3_Effect = Go("obj_Tower3_Effect", tower.transform, false);

        tower.arrFloor = Enumerable.Range(0, 6).Select(i => BuildFloor(i, i == 5)).ToArray();
        gm.currentTower = tower;
        gm.currentFloor = tower.arrFloor[0];
    }

    static Floor BuildFloor(int num, bool isTop)
    {
        Floor floor = Add<Floor>(isTop ? "Floor_Top" : "Floor" + num, tower.transform);
        floor.transform.localPosition = new Vector3(0f, -2.5f + 3.84f * num, 0f);
        floor.isTop = isTop;
        floor.monsterInterval = 0.4f;
        floor.barrierMoveTime = 3f;                  // the barrier's sweep from the right edge to the left wall

        floor.col_Wall = Add<BoxCollider2D>("col_Wall", floor.transform);          // behind the player, its face at -3.2;
        floor.col_Wall.transform.localPosition = new Vector3(-3.7f, 0.75f, 0f);    // thick: the barrier cannot squeeze him through
        floor.col_Wall.size = new Vector2(1f, 1.5f);
        floor.col_RightWall = Add<BoxCollider2D>("col_RightWall", floor.transform);
        floor.col_RightWall.transform.localPosition = new Vector3(3.3f, 0.75f, 0f);
        floor.col_RightWall.size = new Vector2(0.2f, 1.5f);
        foreach (BoxCollider2D wall in new[] { floor.col_Wall, floor.col_RightWall }) { wall.gameObject.tag = "Floor"; wall.gameObject.layer = LayerFloor; }

        BoxCollider2D bottom = Add<BoxCollider2D>("col_Bottom", floor.transform);     // the ground the ragdolls land on
        bottom.size = new Vector2(8f, 0.2f); bottom.offset = new Vector2(0f, -0.1f);
        bottom.gameObject.layer = LayerFloor;
        bottom.gameObject.tag = "Floor";
        floor.sr_Barrier = Add<SpriteRenderer>("ts_Barrier", floor.transform);       // the sweeping barrier: solid, pushes the hero's body
        floor.ts_Barrier = floor.sr_Barrier.transform;
        BoxCollider2D barrier = floor.ts_Barrier.gameObject.AddComponent<BoxCollider2D>();
        barrier.size = new Vector2(0.3f, 1.5f); barrier.offset = new Vector2(0f, 0.75f);
        floor.pref_BarrierBreak = Go("BarrierBreak", prefabs);

        floor.arrSR_Bottom = Arr<SpriteRenderer>(1, "sr_Bottom", floor.transform);
        floor.arrSR_Wall = Arr<SpriteRenderer>(1, "sr_Wall", floor.transform);
        floor.arrSR_WallTop = Arr<SpriteRenderer>(1, "sr_WallTop", floor.transform);
        floor.arrSR_Pillar = Arr<SpriteRenderer>(1, "sr_Pillar", floor.transform);
        floor.arrSprite_Barrier = Sprites("Barrier", Towers);
        if (isTop)
        {
            floor.ts_BossParent = Add<Transform>("ts_BossParent", floor.transform);
            floor.ts_BossParent.localPosition = new Vector3(1.5f, 0f, 0f);
            floor.arrObj_Ext = Objs(Towers, "obj_Ext", floor.transform, false);
            floor.arrSR_Sky1 = Arr<SpriteRenderer>(1, "sr_Sky1", floor.transform);
            floor.arrSR_Sky2 = Arr<SpriteRenderer>(1, "sr_Sky2", floor.transform);
            floor.arrSR_Sky3 = Arr<SpriteRenderer>(1, "sr_Sky3", floor.transform);
            floor.arrSR_Cloud = Arr<SpriteRenderer>(2, "sr_Cloud", floor.transform);
            floor.arrSprite_Bottom = Sprites("TopBottom", Towers); floor.arrSprite_Wall = Sprites("TopWall", Towers);
            floor.arrSprite_Sky1 = Sprites("Sky1_", Towers); floor.arrSprite_Sky2 = Sprites("Sky2_", Towers);
            floor.arrSprite_Sky3 = Sprites("Sky3_", Towers); floor.arrSprite_Cloud = Sprites("Cloud", 2 * Towers);
        }
        else
        {
            floor.arrSprite_Bottom = Sprites("Bottom", 3 * Towers); floor.arrSprite_Wall = Sprites("Wall", 3 * Towers);
            floor.arrSprite_WallTop = Sprites("WallTop", 3 * Towers); floor.arrSprite_Pillar = Sprites("Pillar", 3 * Towers);
        }
        return floor;
    }

    // ---------------------------------------------------------------- player, PvP bot, pets, menu character
    static Transform menuCharacter;
    static GameObject[] bossPackageSigns;

    static void BuildPlayers()
    {
        // the character on the menu (UIManager.ts_Character / ani_Character; the pets follow it there)
        GameObject mainHero = Go("MainHero", null);
        menuCharacter = Add<Animator>("Character", mainHero.transform).transform;
        menuCharacter.localPosition = Vector3.up * 0.163116f;
        gm.obj_MainHero = mainHero;
        gm.obj_FallHero = Go("FallHero", null, false);

        PlayerController player = gm.playerController = BuildCharacter<PlayerController>("Player", new Vector3(-2.2f, -2.5f, 0f));
        player.ts_Shield = Add<SpriteRenderer>("ts_Shield", player.transform, false).transform;     // Named_Charger bounces off it
        player.ts_Shield.gameObject.tag = "Shield";
        player.ts_Shield.localPosition = new Vector3(0.4f, 0f, 0f);
        BoxCollider2D shield = player.ts_Shield.gameObject.AddComponent<BoxCollider2D>();
        shield.size = new Vector2(0.2f, 1f); shield.offset = new Vector2(0f, 0.5f);
        player.hitDistance = 0.8f;                           // a minion at the raised shield (0.5 out + its half width) is blocked
        player.PPController = Add<PostProcessingController>("PostProcessing", null);
        player.pref_SummonDemon = Add<Summon_Demon>("Summon_Demon", prefabs).gameObject;   // sweeps the floor
        BoxCollider2D demon = player.pref_SummonDemon.AddComponent<BoxCollider2D>();
        demon.isTrigger = true; demon.size = new Vector2(1f, 2f); demon.offset = new Vector2(0f, 1f);
        player.pref_SummonDemon.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        gm.aiController = BuildCharacter<AIController>("AI", new Vector3(-2.2f, 1.34f, 0f));
        gm.playerController.arrPet = Pets(gm.playerController.transform, null);
        gm.aiController.arrPet = Pets(gm.aiController.transform, gm.aiController.transform);   // they come and go with it
        gm.aiController.gameObject.SetActive(false);     // GameManager.PvPGameStart activates it

        // the boss-package signs on the menu: world objects tapped with OnMouseUp
        Transform signs = Go("BossPackages", null).transform;
        bossPackageSigns = new GameObject[Towers];
        for (int i = 0; i < Towers; i++)
        {
            BossPackage sign = Add<BossPackage>("BossPackage" + i, signs, false);
            sign.bossPackageNum = i;
            sign.animator = sign.gameObject.AddComponent<Animator>();
            sign.gameObject.AddComponent<BoxCollider2D>();
            sign.text_Time = Add<TextMeshPro>("text_Time", sign.transform);
            bossPackageSigns[i] = sign.gameObject;
        }
    }

    // The player / PvP bot: controller, animation-event relay, animator and sprite on the body, collider, layer Player,
    // the attack effects, the shadow.
    static T BuildCharacter<T>(string name, Vector3 position) where T : HeroController
    {
        GameObject go = Go(name, null);
        go.transform.position = position;
        go.tag = "Player";
        go.layer = LayerPlayer;
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0f;                                // dashes by velocity; the floor's walls stop it
        BoxCollider2D col = go.AddComponent<BoxCollider2D>();
        col.size = new Vector2(0.5f, 1f); col.offset = new Vector2(0f, 0.5f);
        Animator animator = Go("Body", go.transform).AddComponent<Animator>();   // the sprite's animator: its events reach the relay only
        T controller = go.AddComponent<T>();
        controller.rb = rb;
        controller.animator = animator;
        controller.srBody = animator.gameObject.AddComponent<SpriteRenderer>();
        controller.srBody.sprite = Asset<Sprite>("HeroBody");
        controller.hp = 3f;                                  // hearts
        HeroClips(animator);
        PlayerAnimationController relay = animator.gameObject.AddComponent<PlayerAnimationController>();
        relay.controller = controller;
        relay.camController = cameraController;

        // the attack effects: scene objects the relay puts in front of the hero at each strike
        Transform effects = Go(name + "_AttackEffects", null).transform;
        controller.ani_StabEffect = AttackEffect("ani_StabEffect", effects, position, 0.8f);
        controller.ani_AttackEffectUp = AttackEffect("ani_AttackEffectUp", effects, position + Vector3.up * 0.3f, 0.8f);   // the upswing's arc above
        controller.ani_AttackEffectDown = AttackEffect("ani_AttackEffectDown", effects, position, 0.8f);
        controller.ani_SpearAttack1 = AttackEffect("ani_SpearAttack1", effects, position, 1.2f);
        controller.ani_SpearAttack2 = AttackEffect("ani_SpearAttack2", effects, position, 1.2f);
        controller.ani_ClawAttack = AttackEffect("ani_ClawAttack", effects, position, 0.6f);
        Shadow(controller);
        return controller;
    }

    // an attack effect (HeroController.ani_*): reach ahead of the hero's start, at half its height
    static Animator AttackEffect(string name, Transform parent, Vector3 hero, float reach)
    {
        Animator effect = Add<Animator>(name, parent);
        effect.transform.position = hero + new Vector3(reach, 0.5f, 0f);
        return effect;
    }

    // the shadow under the feet: a flipped, dark copy of the body that mirrors its pose (ShadowParts)
    static void Shadow(HeroController hero)
    {
        Transform shadow = Go("Shadow", hero.transform).transform;
        shadow.localScale = new Vector3(1f, -0.4f, 1f);
        ShadowParts part = Add<ShadowParts>("Shadow_Body", shadow);
        part.spriteRenderer = part.gameObject.AddComponent<SpriteRenderer>();
        part.spriteRenderer.color = new Color(0f, 0f, 0f, 0.5f);
        part.target = hero.srBody;
        part.ts_Target = hero.srBody.transform;
    }

    // The hero's clips and their events (PlayerAnimationController): the hit frame of every attack; each weapon's
    // attack clips in turn (WeaponType 0 sword, 1 spear, 2 claw), each placing its effect; a hit shakes the camera;
    // the claw's wild beating plays its sounds.
    static void HeroClips(Animator animator)
    {
        animator.AddEvent("Attack", 0.1f, "Attack");
        animator.AddChain("Attack&WeaponType=0", "Sword_Stab", "Sword_Up", "Sword_Down");
        animator.AddEvent("Sword_Stab", 0.1f, "StabEffect");
        animator.AddEvent("Sword_Up", 0.1f, "AttackEffect_Up");
        animator.AddEvent("Sword_Down", 0.1f, "AttackEffect_Down");
        animator.AddChain("Attack&WeaponType=1", "Spear_1", "Spear_2");
        animator.AddEvent("Spear_1", 0.1f, "SpearAttack1");
        animator.AddEvent("Spear_2", 0.1f, "SpearAttack2");
        animator.AddEvent("Attack&WeaponType=2", 0.1f, "ClawAttack");
        animator.AddEvent("Hit", 0f, "CameraShake2");
        animator.AddEvent("ClawSkill2", 0.1f, "PlaySoundClawSkill2_Normal");
        animator.AddEvent("ClawSkill2", 0.3f, "PlaySoundClawSkill2_Scratch");
    }

    // six pets following their master (Pet0 auto attack, 1 mimic, 2 +hp, 3 single shot, 4 area lightning, 5 key finder)
    static Pet[] Pets(Transform master, Transform parent)
    {
        if (parent == null) parent = Go(master.name + "_Pets", null).transform;
        return Enumerable.Range(0, 6).Select(i =>
        {
            Pet pet = Add<Pet>(master.name + "_Pet" + i, parent);
            pet.transform.position = master.position + new Vector3(-0.6f - 0.3f * i, 0.5f, 0f);
            pet.num = i;
            pet.ts_Target = master;
            pet.animator = pet.gameObject.AddComponent<Animator>();
            pet.gameObject.AddComponent<SpriteRenderer>();
            pet.arrObj_MultiAttackEffect = Objs(3, "MultiAttackEffect", pet.transform, false);
            return pet;
        }).ToArray();
    }
}
