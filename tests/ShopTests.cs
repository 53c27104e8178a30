using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The shop, in-app purchases, restore and deferred grants, the boss package, ad rewards.
static class ShopHelper
{
    // A player past the tutorials with these currencies. IapManager keeps the store's controller in statics until the
    // app quits (OnApplicationQuit): the previous test's app quits first, so this one's IapManager opens the store.
    public static void Boot(int goldSkull, int skull, Action more = null)
    {
        Application.Quit();
        Game.Load(() =>
        {
            Game.Veteran();
            ObscuredPrefs.SetInt("GoldSkull", goldSkull);
            ObscuredPrefs.SetInt("Skull", skull);
            if (more != null) more();
        });
    }

    public static void OpenShop()
    {
        Game.Tap("button_Main_Shop");
        Engine.Run(2f);
    }

    // What the game and the stand-ins wrote to the log meanwhile (analytics, store, ads).
    public static string Log(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { act(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    public static int Count(string text, string part)
    {
        return (text.Length - text.Replace(part, "").Length) / part.Length;
    }

    public static string Ago(double hours)
    {
        return DateTime.Now.AddHours(-hours).ToString();
    }
}

public class ShopTests
{
    [Fact]
    public void ShopBuysSkullsBoxesAndAPetWithTheCurrencies()
    {
        ShopHelper.Boot(3700, 5500);
        ShopHelper.OpenShop();
        Assert.Equal(-39.89f, UIManager.instance.ts_Background_Camera.position.y, 2);

        Game.Tap("button_WhiteSkull1"); Game.Tap("button_Buy");      // 500 gold skulls -> 16500 skulls
        for (int box = 1; box <= 4; box++) { Game.Tap("button_Box" + box); Game.Tap("button_Buy"); }
        Game.Tap("button_Pet2"); Game.Tap("button_GoldSkull");       // 2000 gold skulls

        Assert.Equal(3700 - 500 - 100 - 300 - 300 - 2000, ObscuredPrefs.GetInt("GoldSkull"));
        Assert.Equal(5500 + 16500 - 5000, ObscuredPrefs.GetInt("Skull"));
        Assert.Equal(string.Concat(Enumerable.Repeat("1000000|", 11)) + "10000000|-2|-1|", ObscuredPrefs.GetString("Chest"));
        Assert.True(ObscuredPrefs.GetBool("Pet2"));
        Assert.True(GameManager.instance.playerController.arrPet[2].gameObject.activeSelf);
        Assert.False(UIManager.instance.uI_Shop.arrButton_Pet[2].interactable);
        Assert.False(UIManager.instance.uI_Shop.popup_Shop.gameObject.activeSelf);
    }

    [Fact]
    public void ShopRefusesEachBuyWhenTheCurrencyIsShort()
    {
        ShopHelper.Boot(99, 499);
        ShopHelper.OpenShop();

        Game.Tap("button_WhiteSkull0"); Game.Tap("button_Buy");
        for (int box = 0; box <= 4; box++) { Game.Tap("button_Box" + box); Game.Tap("button_Buy"); }
        Game.Tap("button_Pet0");
        Assert.False(Game.Find("button_GoldSkull").GetComponent<Button>().interactable);
        Game.Tap("button_GoldSkull");

        Assert.Equal(99, ObscuredPrefs.GetInt("GoldSkull"));
        Assert.Equal(499, ObscuredPrefs.GetInt("Skull"));
        Assert.Equal("", ObscuredPrefs.GetString("Chest", ""));
        Assert.False(ObscuredPrefs.GetBool("Pet0"));
    }
}

public class IapTests
{
    [Fact]
    public void EveryProductButtonAsksTheStoreAndTheUnpaidAnswerGrantsNothing()
    {
        ShopHelper.Boot(0, 0);
        ShopHelper.OpenShop();
        string[] buttons = { "button_GoldSkull0", "button_GoldSkull1", "button_GoldSkull2", "button_GoldSkull3",
            "button_GoldSkull4", "button_Package0", "button_Package1", "button_Package2", "button_Package3",
            "button_WeaponLevelUp0", "button_WeaponLevelUp1", "button_Key1", "button_Key11" };

        string log = ShopHelper.Log(() =>
        {
            foreach (string b in buttons)
            {
                Game.Tap(b);
                Assert.False(UIManager.instance.obj_InApp_Loading.activeSelf);   // the UI callback got false
            }
            Game.Tap("button_Pet0"); Game.Tap("button_Cash");
        });

        foreach (string id in new[] { "gold_skull_250", "gold_skull_8000", "noads_pack", "key_pack", "red_soul_11", "key11", "pet0" })
            Assert.Contains("'" + id + "'", log);
        Assert.Equal(buttons.Length + 1, ShopHelper.Count(log, "OnPurchaseFailed : PaymentDeclined"));
        Assert.False(UIManager.instance.obj_InApp_Loading.activeSelf);
        Assert.Equal(0, ObscuredPrefs.GetInt("GoldSkull") + ObscuredPrefs.GetInt("Key") + ObscuredPrefs.GetInt("WeaponLevelUpScroll"));
        Assert.False(ObscuredPrefs.GetBool("Pet0") || ObscuredPrefs.GetBool("noads_pack") || ObscuredPrefs.GetBool("key_pack"));
        Assert.DoesNotContain("trackRichEvent(TowerBreaker_buy_", log);
    }

    [Fact]
    public void APaidPurchaseGrantsThroughRestoreManagerAndTheUiCallback()
    {
        ShopHelper.Boot(10, 0);
        ShopHelper.OpenShop();

        string log = ShopHelper.Log(() =>
        {
            UnityPurchasing.TestApproveNextPurchase();
            Game.Tap("button_GoldSkull1");
            Engine.Run(0.2f);
        });

        Assert.Equal(10 + 650, ObscuredPrefs.GetInt("GoldSkull"));
        Assert.False(UIManager.instance.obj_InApp_Loading.activeSelf);
        Assert.Contains("Receipt validation No Response.", log);   // the validation host is unreachable: the game grants
        Assert.Contains("PercentTracker.triggerInAppPurchase(gold_skull_650)", log);
        Assert.Contains("AppsFlyer.validateReceipt(", log);
        Assert.Contains("af_revenue=4.99", log);
        Assert.Contains("trackRichEvent(TowerBreaker_buy_Gold Skull 650", log);
        Assert.Contains("trackRichEvent(TowerBreaker_buy_PurchaseCount", log);
    }
}

public class RestoreTests
{
    [Fact]
    public void APaidPackIsGrantedOnceByRestoreManager()
    {
        ShopHelper.Boot(0, 0);
        ShopHelper.OpenShop();
        UnityPurchasing.TestApproveNextPurchase();
        Game.Tap("button_Package2");                                 // armor_pack
        Engine.Run(0.2f);

        string chests = "1000001|1000001|10000001|10000001|";
        Assert.Equal(700, ObscuredPrefs.GetInt("GoldSkull"));
        Assert.Equal(chests, ObscuredPrefs.GetString("Chest"));
        Assert.True(ObscuredPrefs.GetBool("armor_pack") && ObscuredPrefs.GetBool("Package2"));
        Assert.False(UIManager.instance.uI_Shop.arrButton_Package[2].interactable);

        RestoreManager.instance.Restore_Armor_Pack(true);            // the store gives the owned pack back again
        Assert.Equal(700, ObscuredPrefs.GetInt("GoldSkull"));
        Assert.Equal(chests, ObscuredPrefs.GetString("Chest"));

        RestoreManager.instance.Restore_Key_Pack(true);              // a restore of another pack: currencies, pet, flag
        RestoreManager.instance.Restore_Key_Pack(true);
        Assert.Equal(900, ObscuredPrefs.GetInt("GoldSkull"));
        Assert.Equal(3, ObscuredPrefs.GetInt("Key"));
        Assert.True(ObscuredPrefs.GetBool("Pet5") && ObscuredPrefs.GetBool("key_pack"));
    }
}

public class BossPackageTests
{
    [Fact]
    public void TheOfferAfterAFirstBossKillPreviewsTheEpicWeaponAndSellsIt()
    {
        ShopHelper.Boot(0, 0, () =>
        {
            ObscuredPrefs.SetBool("FirstKillBoss0", true);
            ObscuredPrefs.SetString("BossPackageTime0", ShopHelper.Ago(2));
        });
        Assert.StartsWith("21:59:", Game.Find("BossPackage0").GetComponentInChildren<TextMeshPro>().text);

        Game.Tap("BossPackage0");
        Assert.True(UIManager.instance.obj_BossPackage.activeSelf);
        Assert.Equal("<color=white>Lv.6</color> Epic", UIManager.instance.text_BossPackageWeaponLevel.text);
        Assert.Equal("<color=white>MAX DMG</color> 86", UIManager.instance.text_BossPackageWeaponMaxDmg.text);
        Assert.Equal("$8.99", UIManager.instance.text_BossPackagePrice.text);

        UnityPurchasing.TestApproveNextPurchase();
        Game.Tap("button_Buy");
        Engine.Run(0.2f);

        Assert.Equal(600, ObscuredPrefs.GetInt("GoldSkull"));
        Assert.Equal("10000001|10000001|10000001|", ObscuredPrefs.GetString("Chest"));
        Weapon epic = (Weapon)InventoryManager.instance.listItem.Last();
        Assert.Equal(ITEM_GRADE.EPIC, epic.grade);
        Assert.Equal(6, epic.itemLevel);
        Assert.True(ObscuredPrefs.GetBool("BossPackageBuyed0"));
        Assert.Null(Game.Find("BossPackage0"));
    }

    [Fact]
    public void TheOfferIsGoneAfter24HoursOrOnceBought()
    {
        ShopHelper.Boot(0, 0, () =>
        {
            ObscuredPrefs.SetString("BossPackageTime0", ShopHelper.Ago(24.01));
            ObscuredPrefs.SetString("BossPackageTime1", ShopHelper.Ago(1));
            ObscuredPrefs.SetBool("BossPackageBuyed1", true);
        });

        Assert.All(UIManager.instance.arrObj_BossPackageButton, sign => Assert.False(sign.activeSelf));
    }
}

public class AdsTests
{
    static UI_AdsButton Ads(AD_REWARD reward)
    {
        return Game.Find("button_Ads_" + reward).GetComponent<UI_AdsButton>();
    }

    [Fact]
    public void EachAdsButtonGrantsItsRewardAndStartsItsCooldown()
    {
        ShopHelper.Boot(0, 0);

        string log = ShopHelper.Log(() => Game.Tap("button_Ads_AUTO_ATTACK"));
        Assert.Contains("showVideo", log);
        Assert.True(GameManager.instance.isAuto);
        Assert.StartsWith("09:5", Ads(AD_REWARD.AUTO_ATTACK).text.text);
        Assert.False(Ads(AD_REWARD.AUTO_ATTACK).button.interactable);
        Game.Tap("button_PopupOk");

        Game.Tap("button_Ads_WEAPON_BOX");
        Assert.Equal("1000000|", ObscuredPrefs.GetString("Chest"));
        Assert.Equal(1, QuestManager.instance.arrCurrentCount[30]);
        Assert.StartsWith("59:5", Ads(AD_REWARD.WEAPON_BOX).text.text);
        Game.Tap("button_PopupOk");

        UI_AdsButton gold = Ads(AD_REWARD.GOLD_SKULL);
        int[] ladder = { 5, 15, 35 };
        for (int i = 0; i < 3; i++)
        {
            Assert.True(gold.button.interactable);
            Game.Tap("button_Ads_GOLD_SKULL");
            Assert.Equal(ladder[i], ObscuredPrefs.GetInt("GoldSkull"));
        }
        Assert.False(gold.button.interactable);
        Assert.StartsWith("29:5", gold.text.text);
        Assert.Equal(3, ObscuredPrefs.GetInt("AD_Count"));
    }

    [Fact]
    public void NoAdsGrantsWithoutAnAdAndTheTalentShortensTheCooldown()
    {
        ShopHelper.Boot(0, 0, () =>
        {
            ObscuredPrefs.SetBool("NoAds", true);
            ObscuredPrefs.SetInt("Talent" + (int)TALENT.AD_COOLTIME_DOWN, 10);   // 10 x 5 %
            ObscuredPrefs.SetBool("Pet0", true);                                 // auto attack for good: no ad for it
        });
        Assert.Null(Game.Find("button_Ads_AUTO_ATTACK"));

        string log = ShopHelper.Log(() => Game.Tap("button_Ads_WEAPON_BOX"));

        Assert.DoesNotContain("showVideo", log);
        Assert.Equal("1000000|", ObscuredPrefs.GetString("Chest"));
        Assert.Equal(0, ObscuredPrefs.GetInt("AD_Count"));
        Assert.StartsWith("29:5", Ads(AD_REWARD.WEAPON_BOX).text.text);
    }

    [Fact]
    public void TheOtherAdPlacementsRunTheirCallbacks()
    {
        ShopHelper.Boot(0, 1000, () => ObscuredPrefs.SetString("WeaponSaveData",
            "0/0/0/0/0/0/SWORD_NAME_NORMAL_T0/1/7.2/10.8/9/0.009/0.038/0.02/0/0/0/-1|0/0/0/0/0/0/SWORD_NAME_NORMAL_T0/6/7.2/10.8/9/0.009/0.038/0.02/0/0/0/-1|"));
        int soul = GameManager.instance.soulCount;

        string log = ShopHelper.Log(() =>
        {
            Game.Tap("button_Main_Quest");                           // quest change
            int quest = QuestManager.instance.arrCurrentQuest[0].questNum;
            Game.Tap("button_Change0");
            Assert.NotEqual(quest, QuestManager.instance.arrCurrentQuest[0].questNum);
            Game.Tap("button_Quest_Close");
            Engine.Run(1f);

            Game.Tap("button_Main_Inventory");                       // dismantle x2
            Engine.Run(1f);
            Game.Tap("WeaponSlot1");
            Game.Tap("button_Disassemble");
            Game.Tap("button_Destroy_AD");
            Assert.Equal(soul + 2 * 3, GameManager.instance.soulCount);
        });
        Assert.Equal(2, ShopHelper.Count(log, "showVideo"));

        GameManager.instance.Continue();                             // result x2, after the death's interstitial
        Engine.Run(1.5f);
        UIManager.instance.ingame.ShowResult(false, 13, 2, new int[0]);
        Assert.True(Game.RunUntil(() => UIManager.instance.ingame.button_ResultAD.gameObject.activeInHierarchy, 5f));
        Game.Tap("button_ResultAD");
        Engine.Run(2f);
        Assert.Equal(1000 + 26, ObscuredPrefs.GetInt("Skull"));
    }
}
