/*
 * Runs the in-game shop. Initialize reads saved purchase flags to switch each package and pet slot
 * between its unbought and bought visuals and to disable buttons for items already owned. Each
 * Click_ method stores the chosen item in a private field, then either opens a confirmation popup
 * for an in-game currency purchase or starts a store purchase through IapManager. For store
 * purchases it builds a BoolEvent with two listeners: a RestoreManager method chosen for the
 * product, and then this class's matching callback. Each callback reads the stored field instead
 * of a parameter. Pet and package callbacks also save flags and call Initialize so the buttons
 * reflect the new state.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using TMPro;
using Percent;
using Percent.Event;

public class UI_Shop : MonoBehaviour
{
    /// <summary>
    /// Confirmation popup for white skull, pet and box purchases. Its callbacks close it by
    /// deactivating its GameObject.
    /// </summary>
    public UI_Popup_Shop popup_Shop;

    /// <summary>
    /// Indexed 0..3 in the same order as arrPackageNames. Initialize turns off interactable on the
    /// entry whose package is already bought.
    /// </summary>
    [Header("Package")]
    public Button[] arrButton_Package;
    /// <summary>
    /// Each OnOff array is read at index 0, shown while the item is unbought, and at index 1, shown
    /// once it is bought. So every one of these arrays needs at least two entries.
    /// </summary>
    public GameObject[] arrObj_Package1OnOff;
    public GameObject[] arrObj_Package2OnOff;
    public GameObject[] arrObj_Package3OnOff;
    public GameObject[] arrObj_Package4OnOff;
    [Header("Pet")]
    public Button[] arrButton_Pet;
    public GameObject[] arrObj_Pet1OnOff;
    public GameObject[] arrObj_Pet2OnOff;
    public GameObject[] arrObj_Pet3OnOff;
    public GameObject[] arrObj_Pet4OnOff;
    public GameObject[] arrObj_Pet5OnOff;
    [Header("Popup")]
    public GameObject obj_Popup_KeyPackage;

    /// <summary>
    /// Each selection field is set by a Click_ method and read back by the matching callback. The
    /// callback has no other way of knowing which product was chosen, so a second click of the same
    /// kind before the callback fires overwrites the choice.
    /// </summary>
    private int buyWhiteSkullNum;
    private int buyGoldSkullNum;
    private int buyPetNum;
    private int buyPackageNum;
    private int buyBoxNum;
    private int buyWeaponLevelUpNum;
    /// <summary>
    /// Holds the key quantity itself (1 or 11), not an index like the other selection fields.
    /// </summary>
    private int buyKeyCount;

    /// <summary>
    /// The index is the package number used by Click_Buy_Package. Each string is both the store
    /// product id and the saved flag that Initialize reads; Callback_Buy_Package writes that flag
    /// under the same literal name.
    /// </summary>
    private readonly string[] arrPackageNames = new string[]{ "noads_pack", "soul_pack", "armor_pack", "key_pack"};
    /// <summary>
    /// For four packages and five pets, reads a bool flag that defaults to false. A true flag shows
    /// the index 1 object, hides the index 0 object and makes the button non-interactable. For
    /// example, with Pet2 saved as true, arrObj_Pet3OnOff[1] is shown and arrButton_Pet[2] is
    /// disabled. It is safe to call again after any purchase because it recomputes everything from
    /// the saved flags.
    /// </summary>
    public void Initialize()
    {
        bool isBuy = ObscuredPrefs.GetBool(arrPackageNames[0], false);
        arrObj_Package1OnOff[0].SetActive(!isBuy);
        arrObj_Package1OnOff[1].SetActive(isBuy);
        arrButton_Package[0].interactable = !isBuy;
        isBuy = ObscuredPrefs.GetBool(arrPackageNames[1], false);
        arrObj_Package2OnOff[0].SetActive(!isBuy);
        arrObj_Package2OnOff[1].SetActive(isBuy);
        arrButton_Package[1].interactable = !isBuy;
        isBuy = ObscuredPrefs.GetBool(arrPackageNames[2], false);
        arrObj_Package3OnOff[0].SetActive(!isBuy);
        arrObj_Package3OnOff[1].SetActive(isBuy);
        arrButton_Package[2].interactable = !isBuy;
        isBuy = ObscuredPrefs.GetBool(arrPackageNames[3], false);
        arrObj_Package4OnOff[0].SetActive(!isBuy);
        arrObj_Package4OnOff[1].SetActive(isBuy);
        arrButton_Package[3].interactable = !isBuy;
        // Pet keys are zero-based, Pet0 to Pet4, but the OnOff array names count from 1. So
        // arrObj_Pet1OnOff goes with Pet0.
        isBuy = ObscuredPrefs.GetBool(string.Format("Pet{0}",0), false);
        arrObj_Pet1OnOff[0].SetActive(!isBuy);
        arrObj_Pet1OnOff[1].SetActive(isBuy);
        arrButton_Pet[0].interactable = !isBuy;
        isBuy = ObscuredPrefs.GetBool(string.Format("Pet{0}", 1), false);
        arrObj_Pet2OnOff[0].SetActive(!isBuy);
        arrObj_Pet2OnOff[1].SetActive(isBuy);
        arrButton_Pet[1].interactable = !isBuy;
        isBuy = ObscuredPrefs.GetBool(string.Format("Pet{0}", 2), false);
        arrObj_Pet3OnOff[0].SetActive(!isBuy);
        arrObj_Pet3OnOff[1].SetActive(isBuy);
        arrButton_Pet[2].interactable = !isBuy;
        isBuy = ObscuredPrefs.GetBool(string.Format("Pet{0}", 3), false);
        arrObj_Pet4OnOff[0].SetActive(!isBuy);
        arrObj_Pet4OnOff[1].SetActive(isBuy);
        arrButton_Pet[3].interactable = !isBuy;
        isBuy = ObscuredPrefs.GetBool(string.Format("Pet{0}", 4), false);
        arrObj_Pet5OnOff[0].SetActive(!isBuy);
        arrObj_Pet5OnOff[1].SetActive(isBuy);
        arrButton_Pet[4].interactable = !isBuy;
    }
    /// <summary>
    /// Only records the tier and opens the popup. The exchange happens in Callback_Buy_White_Skull,
    /// which is passed as the popup's confirm action.
    /// </summary>
    public void Click_Buy_White_Skull(int num)
    {
        SoundManager.instance.Play("ui_btn_click");
        buyWhiteSkullNum = num;
        popup_Shop.ShowSkullPopup(buyWhiteSkullNum, Callback_Buy_White_Skull);
    }
    /// <summary>
    /// Exchanges gold skulls for skulls by tier: tier 0 costs 100 for 3000, tier 1 costs 500 for
    /// 16500, tier 2 costs 1000 for 34500. If the gold skull balance is below the cost, or the tier
    /// is not 0 to 2, no counts change.
    /// </summary>
    public void Callback_Buy_White_Skull()
    {
        SoundManager.instance.Play("ui_btn_click");
        switch (buyWhiteSkullNum)
        {
            case 0:
                if (GameManager.instance.goldSkullCount >= 100)
                {
                    GameManager.instance.goldSkullCount -= 100;
                    GameManager.instance.skullCount += 3000;
                    UIManager.instance.ShowGoldSkullEffect(MONEY.SKULL, 3000);
                }
                break;
            case 1:
                if (GameManager.instance.goldSkullCount >= 500)
                {
                    GameManager.instance.goldSkullCount -= 500;
                    GameManager.instance.skullCount += 16500;
                    UIManager.instance.ShowGoldSkullEffect(MONEY.SKULL, 16500);
                }
                break;
            case 2:
                if (GameManager.instance.goldSkullCount >= 1000)
                {
                    GameManager.instance.goldSkullCount -= 1000;
                    GameManager.instance.skullCount += 34500;
                    UIManager.instance.ShowGoldSkullEffect(MONEY.SKULL, 34500);
                }
                break;
        }
        // The popup closes in every case, including when the balance was too low.
        popup_Shop.gameObject.SetActive(false);
    }
    /// <summary>
    /// The tier index picks both the RestoreManager listener and the amount in the product id. For
    /// example, num 3 gives the listener Restore_GoldSkull4500 and the product id
    /// "gold_skull_4500".
    /// </summary>
    public void Click_Buy_Gold_Skull(int num)
    {
        SoundManager.instance.Play("ui_btn_click");
        buyGoldSkullNum = num;
        BoolEvent buyEvent = new BoolEvent();
        UnityEngine.Events.UnityAction<bool> listener = null;
        switch (buyGoldSkullNum)
        {
            case 0:
                listener = RestoreManager.instance.Restore_GoldSkull250;
                break;
            case 1:
                listener = RestoreManager.instance.Restore_GoldSkull650;
                break;
            case 2:
                listener = RestoreManager.instance.Restore_GoldSkull1400;
                break;
            case 3:
                listener = RestoreManager.instance.Restore_GoldSkull4500;
                break;
            case 4:
                listener = RestoreManager.instance.Restore_GoldSkull8000;
                break;
        }
        // Added before this class's callback, so UnityEvent calls it first when IapManager raises
        // the event.
        buyEvent.AddListener(listener);
        listener = Callback_Buy_Gold_Skull;
        buyEvent.AddListener(listener);
        // Must stay in the same order as the switch above; num has to be 0 to 4 to index this
        // array.
        int[] amounts = new int[] { 250, 650, 1400, 4500, 8000 };
        IapManager.Instance.buy(string.Format("gold_skull_{0}", amounts[buyGoldSkullNum]), buyEvent, true);
        // Shows the loading overlay after the purchase starts. Callback_Buy_Gold_Skull hides it
        // whatever the result.
        UIManager.instance.obj_InApp_Loading.SetActive(true);
    }
    /// <summary>
    /// Always hides the overlay. On success it plays the purchase sound and reports the purchase:
    /// it adds a new PercentTracker component to this GameObject and passes it the product id. It
    /// then sends a receipt check and a tracking event, each with a per-product event name and a
    /// price string. Finally it shows the gold skull effect for the tier amount. On failure nothing
    /// else happens.
    /// </summary>
    public void Callback_Buy_Gold_Skull(bool isComplete)
    {
        UIManager.instance.obj_InApp_Loading.SetActive(false);
        if (isComplete)
        {
            SoundManager.instance.Play("ui_inapp_buy");
            switch (buyGoldSkullNum)
            {
                case 0:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("gold_skull_250");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Gold Skull 250", "1.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Gold Skull 250", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 250);
                        break;
                    }
                case 1:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("gold_skull_650");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Gold Skull 650", "4.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Gold Skull 650", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 650);
                        break;
                    }
                case 2:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("gold_skull_1400");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Gold Skull 1400", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Gold Skull 1400", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 1400);
                        break;
                    }
                case 3:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("gold_skull_4500");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Gold Skull 4500", "29.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Gold Skull 4500", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 4500);
                        break;
                    }
                case 4:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("gold_skull_8000");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Gold Skull 8000", "49.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Gold Skull 8000", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 8000);
                        break;
                    }
            }
            // Sent once per successful store purchase, after the product-specific events. The
            // other store callbacks repeat the same step.
            AppsFlyer.trackRichEvent("TowerBreaker_buy_PurchaseCount", new System.Collections.Generic.Dictionary<string, string>());
        }
    }
    /// <summary>
    /// The popup gets two confirm actions: a store purchase (Callback_Buy_Pet_Cash) and payment in
    /// gold skulls (Callback_Buy_Pet_GoldSkull).
    /// </summary>
    public void Click_Buy_Pet(int num)
    {
        SoundManager.instance.Play("ui_btn_click");
        buyPetNum = num;
        popup_Shop.ShowPetPopup(buyPetNum, Callback_Buy_Pet_Cash, Callback_Buy_Pet_GoldSkull);
    }
    /// <summary>
    /// The product id is lowercase "pet" plus the index, for example "pet2" for pet 2. The saved
    /// flag uses the capitalised key "Pet2".
    /// </summary>
    public void Callback_Buy_Pet_Cash()
    {
        SoundManager.instance.Play("ui_btn_click");
        BoolEvent buyEvent = new BoolEvent();
        UnityEngine.Events.UnityAction<bool> listener = null;
        switch (buyPetNum)
        {
            case 0:
                listener = RestoreManager.instance.Restore_Pet_0;
                break;
            case 1:
                listener = RestoreManager.instance.Restore_Pet_1;
                break;
            case 2:
                listener = RestoreManager.instance.Restore_Pet_2;
                break;
            case 3:
                listener = RestoreManager.instance.Restore_Pet_3;
                break;
            case 4:
                listener = RestoreManager.instance.Restore_Pet_4;
                break;
        }
        buyEvent.AddListener(listener);
        listener = Callback_Buy_Pet_Cash_Feed;
        buyEvent.AddListener(listener);
        IapManager.Instance.buy(string.Format("pet{0}", buyPetNum), buyEvent, true);
        UIManager.instance.obj_InApp_Loading.SetActive(true);
    }
    /// <summary>
    /// Always hides the overlay. A failed purchase leaves the pet popup open. On success it sends
    /// the tracking events, saves the pet's flag, refreshes the shop, closes the popup, and calls
    /// Active() on every entry of the player's pet array.
    /// </summary>
    public void Callback_Buy_Pet_Cash_Feed(bool isComplete)
    {
        UIManager.instance.obj_InApp_Loading.SetActive(false);
        if (isComplete)
        {
            SoundManager.instance.Play("ui_inapp_buy");
            switch (buyPetNum)
            {
                case 0:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("pet0");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_0 Pet", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_0 Pet", new System.Collections.Generic.Dictionary<string, string>());
                        break;
                    }
                case 1:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("pet1");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_1 Pet", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_1 Pet", new System.Collections.Generic.Dictionary<string, string>());
                        break;
                    }
                case 2:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("pet2");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_2 Pet", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_2 Pet", new System.Collections.Generic.Dictionary<string, string>());
                        break;
                    }
                case 3:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("pet3");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_3 Pet", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_3 Pet", new System.Collections.Generic.Dictionary<string, string>());
                        break;
                    }
                case 4:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("pet4");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_4 Pet", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_4 Pet", new System.Collections.Generic.Dictionary<string, string>());
                        break;
                    }
            }
            AppsFlyer.trackRichEvent("TowerBreaker_buy_PurchaseCount", new System.Collections.Generic.Dictionary<string, string>());
            // The flag must be written before Initialize runs, or the refresh would still show the
            // pet as unbought.
            ObscuredPrefs.SetBool(string.Format("Pet{0}", buyPetNum), true);
            Initialize();
            popup_Shop.gameObject.SetActive(false);
            for (int i = 0; i < GameManager.instance.playerController.arrPet.Length; i++)
            {
                GameManager.instance.playerController.arrPet[i].Active();
            }
        }
    }
    /// <summary>
    /// Deducts a flat 2000 gold skulls whichever pet is selected. It then repeats the cash path's
    /// steps of saving the flag, refreshing, closing the popup and activating the pets.
    /// </summary>
    public void Callback_Buy_Pet_GoldSkull()
    {
        SoundManager.instance.Play("ui_btn_click");
        GameManager.instance.goldSkullCount -= 2000;
        ObscuredPrefs.SetBool(string.Format("Pet{0}", buyPetNum), true);
        Initialize();
        popup_Shop.gameObject.SetActive(false);
        for(int i = 0; i < GameManager.instance.playerController.arrPet.Length; i++)
        {
            GameManager.instance.playerController.arrPet[i].Active();
        }
    }
    /// <summary>
    /// num 0 to 3 indexes arrPackageNames and picks the matching RestoreManager method. For
    /// example, 1 gives the product id "soul_pack" and the listener Restore_Soul_Pack.
    /// </summary>
    public void Click_Buy_Package(int num)
    {
        SoundManager.instance.Play("ui_btn_click");
        buyPackageNum = num;
        BoolEvent buyEvent = new BoolEvent();
        UnityEngine.Events.UnityAction<bool> listener = null;
        switch (num)
        {
            case 0:
                listener = RestoreManager.instance.Restore_NoAds_Pack;
                break;
            case 1:
                listener = RestoreManager.instance.Restore_Soul_Pack;
                break;
            case 2:
                listener = RestoreManager.instance.Restore_Armor_Pack;
                break;
            case 3:
                listener = RestoreManager.instance.Restore_Key_Pack;
                break;
        }
        buyEvent.AddListener(listener);
        listener = Callback_Buy_Package;
        buyEvent.AddListener(listener);
        IapManager.Instance.buy(arrPackageNames[num], buyEvent, true);
        UIManager.instance.obj_InApp_Loading.SetActive(true);
    }
    /// <summary>
    /// On success, shows each package's reward effects and writes the package's named flag, the
    /// same string that Initialize reads. Package 0 also sets a separate NoAds flag. Package 3
    /// hides the key package popup and activates the player's pet at index 5, so that pet array
    /// needs at least six entries. Initialize handles only Pet0 to Pet4, so pet 5 has no shop slot.
    /// </summary>
    public void Callback_Buy_Package(bool isComplete)
    {
        UIManager.instance.obj_InApp_Loading.SetActive(false);
        if (isComplete)
        {
            SoundManager.instance.Play("ui_inapp_buy");
            switch (buyPackageNum)
            {
                case 0:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase(arrPackageNames[0]);

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_NOADS Pack", "5.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_NOADS Pack", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 300);
                        UIManager.instance.ShowGoldSkullEffect(MONEY.SKULL, 1500);
                        ObscuredPrefs.SetBool("NoAds", true);
                        ObscuredPrefs.SetBool("noads_pack", true);
                        break;
                    }
                case 1:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase(arrPackageNames[1]);
                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Soul Pack", "7.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Soul Pack", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.SOUL, 500);
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 500);
                        UIManager.instance.ShowGoldSkullEffect(MONEY.SKULL, 5000);
                        ObscuredPrefs.SetBool("soul_pack", true);
                        break;
                    }
                case 2:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase(arrPackageNames[2]);

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Armor Pack", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Armor Pack", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 700);
                        ObscuredPrefs.SetBool("armor_pack", true);
                        break;
                    }
                case 3:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase(arrPackageNames[3]);

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Key Pack", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Key Pack", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.KEY, 3);
                        UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 200);
                        obj_Popup_KeyPackage.SetActive(false);
                        ObscuredPrefs.SetBool("key_pack", true);
                        GameManager.instance.playerController.arrPet[5].gameObject.SetActive(true);
                        break;
                    }
            }
            AppsFlyer.trackRichEvent("TowerBreaker_buy_PurchaseCount", new System.Collections.Generic.Dictionary<string, string>());
            // Also records a numbered flag, such as Package1 for package 1, beside the named one.
            ObscuredPrefs.SetBool(string.Format("Package{0}", buyPackageNum), true);
            // Re-reads the named flag just written, so the bought package's button becomes
            // non-interactable.
            Initialize();
        }
    }
    /// <summary>
    /// Only records the box kind and opens the popup. Callback_Buy_Box does the work when the popup
    /// is confirmed.
    /// </summary>
    public void Click_Buy_Box(int caseNum)
    {
        SoundManager.instance.Play("ui_btn_click");
        buyBoxNum = caseNum;
        popup_Shop.ShowWeaponPopup(buyBoxNum, Callback_Buy_Box);
    }
    /// <summary>
    /// Kinds 0 to 2 add a weapon box with that same index, passing true. Kind 3 adds an armor box
    /// and kind 4 a shield box. Other values add nothing, but the popup still closes.
    /// </summary>
    public void Callback_Buy_Box()
    {
        SoundManager.instance.Play("ui_btn_click");
        switch (buyBoxNum)
        {
            case 0:
                UIManager.instance.uI_Inventory.AddWeaponBox(0, true);
                break;
            case 1:
                UIManager.instance.uI_Inventory.AddWeaponBox(1, true);
                break;
            case 2:
                UIManager.instance.uI_Inventory.AddWeaponBox(2, true);
                break;
            case 3:
                UIManager.instance.uI_Inventory.AddArmorBox();
                break;
            case 4:
                UIManager.instance.uI_Inventory.AddShieldBox();
                break;
        }
        popup_Shop.gameObject.SetActive(false);
    }
    /// <summary>
    /// caseNum 0 buys product "red_soul_1" and caseNum 1 buys "red_soul_11". The amounts array must
    /// match that order.
    /// </summary>
    public void Click_Buy_WeaponLevelUp(int caseNum)
    {
        SoundManager.instance.Play("ui_btn_click");
        buyWeaponLevelUpNum = caseNum;
        BoolEvent buyEvent = new BoolEvent();
        UnityEngine.Events.UnityAction<bool> listener = null;
        switch (buyWeaponLevelUpNum)
        {
            case 0:
                listener = RestoreManager.instance.Restore_WeaponLevelUp1;
                break;
            case 1:
                listener = RestoreManager.instance.Restore_WeaponLevelUp11;
                break;
        }
        buyEvent.AddListener(listener);
        listener = Callback_Buy_Weapon_LevelUp;
        buyEvent.AddListener(listener);
        int[] amounts = new int[] { 1, 11 };
        IapManager.Instance.buy(string.Format("red_soul_{0}", amounts[buyWeaponLevelUpNum]), buyEvent, true);
        UIManager.instance.obj_InApp_Loading.SetActive(true);
    }
    /// <summary>
    /// Follows the same flow as the gold skull callback. On success it shows a RED_SOUL effect of 1
    /// or 11 to match the tier.
    /// </summary>
    public void Callback_Buy_Weapon_LevelUp(bool isComplete)
    {
        UIManager.instance.obj_InApp_Loading.SetActive(false);
        if (isComplete)
        {
            SoundManager.instance.Play("ui_inapp_buy");
            switch (buyWeaponLevelUpNum)
            {
                case 0:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("red_soul_1");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Red Soul 1", "0.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Red Soul 1", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.RED_SOUL, 1); break;
                    }
                case 1:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("red_soul_11");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Red Soul 11", "9.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Red Soul 11", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.RED_SOUL, 11); break;
                    }            
            }
            AppsFlyer.trackRichEvent("TowerBreaker_buy_PurchaseCount", new System.Collections.Generic.Dictionary<string, string>());
        }
    }
    /// <summary>
    /// count is the quantity and goes straight into the product id: 1 gives "key1" and 11 gives
    /// "key11". Any other value gets no matching listener from the switch.
    /// </summary>
    public void Click_Buy_Key(int count)
    {
        SoundManager.instance.Play("ui_btn_click");
        buyKeyCount = count;
        BoolEvent buyEvent = new BoolEvent();
        UnityEngine.Events.UnityAction<bool> listener = null;
        switch (buyKeyCount)
        {
            case 1:
                listener = RestoreManager.instance.Restore_Key1;
                break;
            case 11:
                listener = RestoreManager.instance.Restore_Key11;
                break;
        }
        buyEvent.AddListener(listener);
        listener = Callback_Buy_Key;
        buyEvent.AddListener(listener);
        IapManager.Instance.buy(string.Format("key{0}", buyKeyCount), buyEvent, true);
        UIManager.instance.obj_InApp_Loading.SetActive(true);
    }
    /// <summary>
    /// Matches on the quantity 1 or 11, not an index. On success it shows a KEY effect of that
    /// size.
    /// </summary>
    public void Callback_Buy_Key(bool isComplete)
    {
        UIManager.instance.obj_InApp_Loading.SetActive(false);
        if (isComplete)
        {
            SoundManager.instance.Play("ui_inapp_buy");
            switch (buyKeyCount)
            {
                case 1:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("key1");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Key 1", "1.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Key 1", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.KEY, 1);
                        break;
                    }
                case 11:
                    {
                        PercentTracker percentTracker;
                        percentTracker = gameObject.AddComponent<PercentTracker>();
                        percentTracker.triggerInAppPurchase("key11");

                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_Key 11", "19.99", string.Empty);
                        AppsFlyer.trackRichEvent("TowerBreaker_buy_Key 11", new System.Collections.Generic.Dictionary<string, string>());
                        UIManager.instance.ShowGoldSkullEffect(MONEY.KEY, 11);
                        break;
                    }
            }
            AppsFlyer.trackRichEvent("TowerBreaker_buy_PurchaseCount", new System.Collections.Generic.Dictionary<string, string>());
        }
    }
}
