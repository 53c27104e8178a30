using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The visual helpers, run from where the game calls them.
public class VisualTests
{
    // A sword of that damage and enchant, as WeaponSaveData holds it.
    static string Sword(int damage, int enchant = 0, float critical = 0.01f)
    {
        return Weapon((int)WEAPON_TYPE.SWORD, damage, enchant, critical);
    }

    // A weapon of that WEAPON_TYPE (0 sword, 1 spear, 2 claw).
    static string Weapon(int type, int damage, int enchant = 0, float critical = 0.01f)
    {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "0/0/{3}/0/0/0/W/1/{0}/{0}/{0}/{2}/{2}/{2}/{1}/0/0/-1|", damage, enchant, critical, type);
    }

    static void Load(int lastFloor = 0, System.Action more = null)
    {
        Game.Load(() =>
        {
            Game.Veteran(lastFloor);
            if (more != null) more();
        });
    }

    static PlayerController Player { get { return GameManager.instance.playerController; } }

    static Transform[] Active(string pool)
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith(pool + "[") && t.gameObject.activeInHierarchy).ToArray();
    }

    // The run started by Continue, attack whenever the front enemy is in reach until the condition holds.
    static bool AttackUntil(System.Func<bool> condition, float seconds)
    {
        return Game.RunUntil(() =>
        {
            if (Engine.frameCount % 6 == 0) Game.Tap("button_Attack");
            return condition();
        }, seconds);
    }

    [Fact]
    public void ACameraShakeEventShakesTheCameraAroundItsPlace()
    {
        Load();
        GameManager.instance.Continue();
        Engine.Run(2f);
        Transform cam = GameManager.instance.cameraController.transform;
        Vector3 home = cam.position;

        Player.animator.SendMessage("CameraShake");   // an animation event of a heavy blow, to the relay beside the animator
        float farthest = 0f;
        for (int i = 0; i < 25; i++)
        {
            Engine.Step();
            farthest = Mathf.Max(farthest, (cam.position - home).magnitude);
        }
        Engine.Run(0.2f);

        Assert.True(farthest > 0f);
        Assert.True(farthest <= 0.3f + 1e-4f);
        Assert.Equal(home, cam.position);
    }

    [Fact]
    public void ClimbingAFloorMovesTheCameraUpByTheFloorsHeight()
    {
        Load(0, () => ObscuredPrefs.SetString("WeaponSaveData", Sword(1000)));
        Transform cam = GameManager.instance.cameraController.transform;
        float startY = cam.position.y, floorY = GameManager.instance.currentFloor.transform.position.y;
        GameManager.instance.Continue();
        Engine.Run(1.5f);
        Assert.True(AttackUntil(() => GameManager.instance.floorCount == 1, 30f));
        Engine.Run(6f);

        float up = GameManager.instance.currentFloor.transform.position.y - floorY;
        Assert.True(up > 1f);
        Assert.Equal(startY + up, cam.position.y, 3);
    }

    [Fact]
    public void TheBootsAberrationFadesOutAndTheWorldMapBlursTheWorld()
    {
        Load();
        PostProcessingController pp = Player.PPController;
        Assert.Equal(0f, pp.PBehaviour_Main.profile.chromaticAberration.settings.intensity);
        Assert.False(pp.PBehaviour_Main.enabled);   // switched off at the end of the fade

        Game.Tap("button_Main_World");
        Game.Tap("button_Tower0");
        Assert.True(pp.obj_DarkScreen.activeSelf);
        Game.Tap("button_Floor0");
        Assert.False(pp.obj_DarkScreen.activeSelf);
    }

    [Fact]
    public void AKilledMonsterFallsApartIntoItsRagdollThatFadesToGrey()
    {
        Load();
        GameManager.instance.Continue();
        Engine.Run(1.5f);
        Monster front = (Monster)GameManager.instance.currentFloor.GetTarget();

        Assert.True(AttackUntil(() => front.obj_RegDoll.activeSelf, 10f));
        Engine.Step();
        RegdollParts[] parts = front.obj_RegDoll.GetComponentsInChildren<RegdollParts>();
        Assert.NotEmpty(parts);
        Assert.All(parts, p =>
        {
            Assert.Same(p.sr_Target.sprite, p.sr.sprite);
            Assert.Equal(1f, p.rb.gravityScale);
            Assert.Equal(RigidbodyType2D.Dynamic, p.rb.bodyType);
            Assert.NotEqual(Vector2.zero, p.rb.velocity);
        });
        Engine.Run(2.5f);
        Assert.All(parts, p => Assert.Equal(0.5f, p.sr.color.r, 1));
    }

    [Fact]
    public void TheHerosShadowCopiesTheBodyAndFollowsTheHero()
    {
        Load();
        GameManager.instance.Continue();
        Assert.True(Game.RunUntil(() => UIManager.instance.button_Dash.interactable, 5f));
        ShadowParts shadow = Player.GetComponentInChildren<ShadowParts>();
        Assert.Same(Player.srBody.sprite, shadow.spriteRenderer.sprite);
        Vector3 under = shadow.transform.position - Player.transform.position;
        float x = Player.transform.position.x;

        Game.Tap("button_Dash");
        Engine.Run(0.1f);
        Assert.True(Player.transform.position.x > x + 0.5f);
        Assert.Equal(Player.srBody.transform.localPosition, shadow.transform.localPosition);
        Assert.True((shadow.transform.position - Player.transform.position - under).magnitude < 1e-4f);
    }

    [Fact]
    public void TheFpsCounterShowsTheFrameRateInGreen()
    {
        Load();
        Text fps = Game.Find("text_FPS").GetComponent<Text>();
        Assert.Equal(Mathf.Ceil(1f / fps.GetComponentInParent<ShowFPS>().deltaTime).ToString(), fps.text);
        Assert.InRange(int.Parse(fps.text), 60, 61);   // the running mean of the frame time nears 1/60 s from below
        Assert.Equal(Color.green, fps.color);
    }

    [Fact]
    public void AHitShowsItsDamageAboveTheMonsterForASecond()
    {
        Load(0, () => ObscuredPrefs.SetString("WeaponSaveData", Sword(1234, 0, 1f)));
        GameManager.instance.Continue();
        Engine.Run(1.5f);
        Assert.True(AttackUntil(() => QuestManager.instance.arrCurrentCount[1] >= 1, 10f));
        Transform[] shown = Active("DamageEffect");
        Assert.NotEmpty(shown);
        foreach (Transform t in shown)
        {
            TextMeshPro text = t.GetComponentInChildren<TextMeshPro>();   // every hit a critical one: orange, bigger
            Assert.Equal(new Color(1f, 165f / 255f, 0f), text.color);
            Assert.Equal(5.5f, text.fontSize);
            Assert.Matches(@"^\d{1,3}(,\d{3})+$", text.text);   // twice the sword's 1234 or more, in thousands
            Assert.InRange(t.position.y - Player.transform.position.y, 0.9f, 2f);
        }
        Engine.Run(1.1f);   // a number's clip ends after a second and gives it back to its pool
        Assert.Empty(Active("DamageEffect"));
    }

    // the option panel's toggles, turned off on the menu, hold in the next run
    [Fact]
    public void TheOptionTogglesTurnCameraShakeAndDamageNumbersOff()
    {
        Load(0, () => ObscuredPrefs.SetString("WeaponSaveData", Sword(1234, 0, 1f)));
        Game.Tap("button_Main_Option");
        Game.Tap("toggle_ShowDamage");
        Game.Tap("toggle_Vibe");
        Game.Tap("button_Resume");
        Game.Tap("button_Main_Continue");
        Engine.Run(2f);

        Transform cam = GameManager.instance.cameraController.transform;
        Vector3 home = cam.position;
        Player.animator.SendMessage("CameraShake");
        Assert.False(Game.RunUntil(() => cam.position != home, 0.5f));
        Assert.True(AttackUntil(() => QuestManager.instance.arrCurrentCount[1] >= 1, 10f));   // critical hits
        Assert.Empty(Active("DamageEffect"));
    }

    [Fact]
    public void TheAdsGoldSkullRewardFliesSkullsToTheGoldSkullCounter()
    {
        Load();
        Game.Tap("button_Ads_GOLD_SKULL");
        Assert.Equal("+5", Game.Find("text_GoldSkullGet").GetComponent<Text>().text);
        Engine.Run(0.5f);
        Vector3 icon = UIManager.instance.image_GoldSkullIcon.transform.position;
        Transform[] skulls = Active("GoldSkull");
        Assert.Equal(5, skulls.Length);
        float[] before = skulls.Select(s => (s.position - icon).magnitude).ToArray();
        Engine.Run(0.3f);
        Assert.All(skulls.Select((s, i) => (s.position - icon).magnitude < before[i] * 0.5f), Assert.True);

        Engine.Run(1.5f);
        Assert.Empty(Active("GoldSkull"));
        Assert.Equal("", UIManager.instance.text_GoldSkullGet.text);
    }

    [Theory]
    [InlineData(5, false, 0, 0f)]
    [InlineData(25, true, 1, 550f)]
    public void TheMenuWeaponAuraFollowsTheEnchant(int enchant, bool on, int color, float rate)
    {
        Load(0, () => ObscuredPrefs.SetString("WeaponSaveData", Sword(10, enchant)));
        var aura = UIManager.instance.ps_WeaponAura.GetComponent<SpriteToParticlesAsset.SpriteToParticles>();
        Assert.Equal(on, aura.enabled);
        if (!on) return;
        Assert.Equal(UIManager.instance.arrWeaponAuraColor[color], UIManager.instance.ps_WeaponAura.startColor);
        Assert.Equal(rate, aura.EmissionRate, 3);
    }

    [Theory]
    [InlineData(0, "ani_StabEffect")]
    [InlineData(1, "ani_SpearAttack1")]
    [InlineData(2, "ani_ClawAttack")]
    public void AnAttackPlacesItsWeaponsEffectAheadOfTheHeroWhereverHeStands(int weaponType, string effect)
    {
        Load(0, () => ObscuredPrefs.SetString("WeaponSaveData", Weapon(weaponType, 1)));
        GameManager.instance.Continue();
        Assert.True(Game.RunUntil(() => UIManager.instance.button_Dash.interactable, 5f));
        Transform[] all = typeof(HeroController).GetFields().Where(f => f.Name.StartsWith("ani_"))
            .Select(f => ((Animator)f.GetValue(Player)).transform).ToArray();
        Transform ts = all.Single(t => t.name == effect);
        Vector3 home = ts.position, ahead = home - Player.transform.position;
        Vector3[] before = all.Select(t => t.position).ToArray();

        Game.Tap("button_Dash");
        Engine.Run(0.3f);
        Game.Tap("button_Attack");
        Assert.True(Game.RunUntil(() => ts.position != home, 0.5f));
        Assert.True((ts.position - Player.transform.position - ahead).magnitude < 1e-4f);
        Assert.Equal(1, all.Where((t, i) => t.position != before[i]).Count());   // the other weapons' effects stay put
    }

    // The sword's chain: stab, up, down; the up and down swings each put their own effect at its own place
    [Fact]
    public void TheSwordsUpAndDownSwingsEachPlaceTheirOwnEffect()
    {
        Load(0, () => ObscuredPrefs.SetString("WeaponSaveData", Weapon((int)WEAPON_TYPE.SWORD, 1)));
        GameManager.instance.Continue();
        Assert.True(Game.RunUntil(() => UIManager.instance.button_Dash.interactable, 5f));
        Transform[] swings = { Player.ani_AttackEffectUp.transform, Player.ani_AttackEffectDown.transform };
        Vector3[] ahead = swings.Select(t => t.position - Player.transform.position).ToArray();
        Vector3[] last = swings.Select(t => t.position).ToArray(), placed = new Vector3[2];
        bool[] moved = new bool[2];

        Game.Tap("button_Dash");
        Engine.Run(0.3f);
        Assert.True(Game.RunUntil(() =>
        {
            if (Engine.frameCount % 20 == 0) Game.Tap("button_Attack");
            for (int i = 0; i < 2; i++)
            {
                if (swings[i].position == last[i]) continue;
                moved[i] = true;
                last[i] = swings[i].position;
                placed[i] = swings[i].position - Player.transform.position;
            }
            return moved[0] && moved[1];
        }, 3f));
        Assert.True((placed[0] - ahead[0]).magnitude < 1e-4f);
        Assert.True((placed[1] - ahead[1]).magnitude < 1e-4f);
    }

    [Fact]
    public void ARunFadesTheTopGradationIn()
    {
        Load();
        Image top = UIManager.instance.image_GradationTop;
        Assert.Equal(0f, top.color.a);
        GameManager.instance.Continue();
        Engine.Run(0.5f);
        Assert.InRange(top.color.a, 0.2f, 0.8f);
        Engine.Run(1f);
        Assert.Equal(1f, top.color.a);
        Assert.Equal(1f, UIManager.instance.image_GradationBottom.color.a);
    }

    [Fact]
    public void TheGuardHoldsWhilePressedAndDropsWhenTheFingerSlidesOff()
    {
        Load();
        GameManager.instance.Continue();
        Assert.True(Game.RunUntil(() => UIManager.instance.button_Deffense.interactable, 5f));
        Button_Deffense guard = Game.Find("button_Deffense").GetComponent<Button_Deffense>();
        PointerEventData finger = new PointerEventData(EventSystem.current);

        guard.OnPointerDown(finger);
        Engine.Run(0.5f);
        Assert.True(Player.isGaurd);
        guard.OnPointerExit(finger);
        Assert.False(Player.isGaurd);
        guard.OnPointerEnter(finger);   // the finger is lifted (no button down): no guard again
        Assert.False(Player.isGaurd);
    }
}
