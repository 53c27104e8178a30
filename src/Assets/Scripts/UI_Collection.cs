/*
 * Runs the collection screen: opening it raises the main animator's Chest flag, hides the main
 * menu and, after a delay, Show fills in the epic weapon icons and a progress count from saved
 * flags and the inventory. Once five epic slots are counted, a Get button lets the player claim
 * one god weapon through GetCollectionWeapon. That method builds the item, adds it to the
 * inventory, stores its type in GettedGodWeapon and replays Show. The saved value switches Show
 * into its claimed mode, where the chosen god weapon fades in instead of the count. Hiding clears
 * the flag and restores the menu after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

public class UI_Collection : MonoBehaviour {
    public bool isShowing;
    public GameObject obj_Collection;
    public SpriteRenderer image_Collection;
    public Sprite[] arrSprite_Collection;
    public GameObject[] arrObj_EpicWeapons;
    public WeaponData[] godData;
    public GameObject obj_Particle;
    public GameObject obj_GodWeaponsParent;
    public GameObject[] arrObj_GodWeapons;
    public GameObject obj_GodWeaponText;

    [Header("UI")]
    public TextMeshProUGUI text_Top;
    public TextMeshProUGUI text_Count;
    public Button button_Get;
    public TextMeshProUGUI text_GetButton;
    public GameObject obj_SelectWeapon;
    public GameObject obj_EpicWeaponTip;

    /// <summary>
    /// Critical chance bounds indexed by grade; GetCollectionWeapon reads the entry at
    /// ITEM_GRADE.HELL and adds a level term on top.
    /// </summary>
    readonly float[] arrWeaponMinCriticalWithGrade = { 0f, 0.01f, 0.03f, 0.05f };
    readonly float[] arrWeaponMaxCriticalWithGrade = { 0.02f, 0.04f, 0.07f, 0.1f };

    public void Initialize() {    
    }

    public void Click_ShowCollection() {
        isShowing = true;
        UIManager.instance.ani_Main.SetBool("Chest", true);
        UIManager.instance.ShowMainMenu(false);

        // Show waits 0.5 s before revealing the panel, while the Chest animation state is set and
        // the main menu is hidden.
        StartCoroutine(Show(0.5f));
    }

    public void Click_HideCollection() {
        isShowing = false;
        UIManager.instance.ani_Main.SetBool("Chest", false);
        obj_Collection.SetActive(false);

        StartCoroutine(Hide());
    }

    IEnumerator Show(float delay) {
        yield return new WaitForSeconds(delay);

        UIManager.instance.obj_Shop_BackButton.SetActive(true);

        obj_Collection.SetActive(true);
        obj_EpicWeaponTip.SetActive(true);

        int count = 0;

        // Zero means no god weapon has been claimed; otherwise it holds the claimed weapon type
        // plus one, as written by GetCollectionWeapon.
        int gettedGodWeaponNum = ObscuredPrefs.GetInt("GettedGodWeapon", 0);
        if (gettedGodWeaponNum == 0) {
            image_Collection.sprite = arrSprite_Collection[0];

            // Icons for slots recorded on earlier visits are shown from the saved flags even if
            // the weapon is no longer in the inventory; only the loop below adds to count.
            for (int a = 0; a < arrObj_EpicWeapons.Length; a++) {
                arrObj_EpicWeapons[a].SetActive(ObscuredPrefs.GetBool(string.Format("GettedEpicWeapon{0}", a), false));
            }


            // One flag per epic slot, so two copies of the same slot in the inventory add only one
            // to count.
            bool[] arrCounted = new bool[5];
            for (int a = 0; a < InventoryManager.instance.listItem.Count; a++) {
                if (((Weapon)InventoryManager.instance.listItem[a]).grade == ITEM_GRADE.EPIC) {
                    for (int b = 0; b < 5; b++) {
                        // The slot is the first digit from 0 to 4 found in the item name: a name
                        // containing 3 but no lower digit maps to slot 3, and a name with none of
                        // these digits is skipped.
                        if (((Weapon)InventoryManager.instance.listItem[a]).name.Contains(b.ToString())) {
                            if (arrCounted[b]) break;
                            arrCounted[b] = true;
                            // A newly seen slot is saved so its icon stays visible on later
                            // visits; both branches show the icon and count it.
                            if (!ObscuredPrefs.GetBool(string.Format("GettedEpicWeapon{0}", b), false)) {
                                arrObj_EpicWeapons[b].SetActive(true);
                                ObscuredPrefs.SetBool(string.Format("GettedEpicWeapon{0}", b), true);
                                count++;
                            } else {
                                arrObj_EpicWeapons[b].SetActive(true);
                                count++;
                            }
                            break;
                        }
                    }
                }
            }
        } else {
            // After a claim the collection is treated as complete without rescanning the
            // inventory.
            count = 5;
        }
        
        SpriteRenderer sr = null;
        obj_GodWeaponText.SetActive(gettedGodWeaponNum > 0);

        if (count >= 5) {
            count = 5;
            image_Collection.sprite = arrSprite_Collection[1];
            // The Get button appears only while five slots are counted and nothing has been
            // claimed yet.
            button_Get.gameObject.SetActive(gettedGodWeaponNum == 0);
            obj_Particle.SetActive(true);
            if (gettedGodWeaponNum > 0) {
                SoundManager.instance.Play("GodWeapon_Opening");
                obj_GodWeaponsParent.SetActive(true);
                for (int a = 0; a < 3; a++) {
                    // Shows only the one of the three god weapon objects whose index equals the
                    // saved value minus one, and keeps its renderer for the fade below.
                    arrObj_GodWeapons[a].SetActive(a == gettedGodWeaponNum - 1);
                    if (a == gettedGodWeaponNum - 1) sr = arrObj_GodWeapons[a].GetComponent<SpriteRenderer>();
                }
            }
        }

        if (gettedGodWeaponNum == 0) {
            text_Top.gameObject.SetActive(true);
            text_Top.text = JsonManager.instance.GetLanguageText("COLLECTION_TOP_TEXT");
            text_Count.gameObject.SetActive(true);
            text_Count.text = string.Format("{0}/5", count);
            obj_SelectWeapon.SetActive(false);
        } else {
            text_Top.gameObject.SetActive(false);
            text_Count.gameObject.SetActive(false);
            obj_SelectWeapon.SetActive(false);
        }

        if (sr != null) {
            Color color = Color.white;
            color.a = 0f;
            float time = 0f;
            // Alpha rises as time times four, so it reaches full at 0.25 s; the assignment after
            // the loop sets full opacity in case the last frame stopped short.
            while (time < 0.25f) {
                color.a = Mathf.Lerp(0f, 1f, (time * 4f));
                sr.color = color;

                time += Time.deltaTime;
                yield return null;
            }
            sr.color = Color.white;
        }
    }

    IEnumerator Hide() {
        text_Count.gameObject.SetActive(false);
        text_Top.gameObject.SetActive(false);


        button_Get.gameObject.SetActive(false);
        obj_SelectWeapon.SetActive(false);
        obj_EpicWeaponTip.SetActive(false);

        // The main menu returns after 0.5 s, the same delay Show uses on the way in.
        yield return new WaitForSeconds(0.5f);
        UIManager.instance.ShowMainMenu(true);
    }

    public void GetCollectionWeapon(int num) {
        Debug.Log("Collection: " + num);
        Weapon item = new Weapon();
        item.type = ITEM_TYPE.WEAPON;
        item.grade = ITEM_GRADE.GOD;
        // num indexes godData; the damage range for the weapon type is written into this
        // WeaponData entry before being scaled below.
        WeaponData weaponData = godData[num];

        item.weapon_type = weaponData.type;
        item.itemLevel = 36;
        item.name = string.Format("{0}_NAME_{1}", item.weapon_type, item.grade);

        switch (weaponData.type) {
            case WEAPON_TYPE.SWORD:
                weaponData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SWORD;
                weaponData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SWORD;
                break;
            case WEAPON_TYPE.CLAW:
                weaponData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_CLAW;
                weaponData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_CLAW;
                break;
            case WEAPON_TYPE.SPEAR:
                weaponData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SPEAR;
                weaponData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SPEAR;
                break;
        }
        GoogleAnalyticsV3.instance.LogEvent("Game", "_GodWeapon", string.Format("_{0}", weaponData.type), 1);
        // Base damage times (36 + 2) = 38, the HELL grade factor, and the tower factor raised to
        // (36 + 1) / 6, which integer division makes 6; the result is rounded to one decimal.
        item.minDamage = (float)System.Math.Round(weaponData.minDamage * (item.itemLevel + 2) * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[(int)ITEM_GRADE.HELL] * Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, (item.itemLevel + 1) / 6), 1);
        item.maxDamage = (float)System.Math.Round(weaponData.maxDamage * (item.itemLevel + 2) * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[(int)ITEM_GRADE.HELL] * Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, (item.itemLevel + 1) / 6), 1);
        item.damage = (float)System.Math.Round(Random.Range(item.minDamage, item.maxDamage), 1);
        // The critical bounds add 38 × 0.0015 = 0.057 to the minimum and 38 × 0.003 = 0.114 to the
        // maximum.
        item.minCritical = arrWeaponMinCriticalWithGrade[(int)ITEM_GRADE.HELL] + ((item.itemLevel + 2) * 0.0015f);
        item.maxCritical = arrWeaponMaxCriticalWithGrade[(int)ITEM_GRADE.HELL] + ((item.itemLevel + 2) * 0.003f);
        item.critical = Random.Range(item.minCritical, item.maxCritical);

        InventoryManager.instance.AddItem(item);

        // Stored as type plus one so that zero keeps meaning nothing claimed; Show subtracts one
        // to pick the god weapon object.
        ObscuredPrefs.SetInt("GettedGodWeapon", ((int)weaponData.type) + 1);

        // Rerunning Show with no delay switches the open panel into its claimed mode.
        StartCoroutine(Show(0f));
    }
}
