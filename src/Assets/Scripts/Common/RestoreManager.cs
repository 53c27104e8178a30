/*
 * Grants the contents of restored purchases. Consumables (gold skulls, level-up scrolls, keys) are
 * added to GameManager counters as soon as a completed restore arrives, and nothing records that
 * they were granted. One-time packs and pets are first checked against an ObscuredPrefs flag, then
 * pushed as string tokens onto a queue. Dequeue drains that queue only while the MAIN scene is
 * active: either at once, when the restore arrives in MAIN, or later from the sceneLoaded handler.
 * In the cases that write one, Dequeue sets the flag that the matching Restore method checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Survives scene loads, so tokens queued outside MAIN are still held when MAIN loads and
/// OnSceneLoaded drains them.
/// </summary>
public class RestoreManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake sets this; any later instance leaves it unchanged but still
    /// persists with its own queue and scene subscription.
    /// </summary>
    public static RestoreManager instance;
    /// <summary>
    /// Tokens for packs waiting to be granted, held in arrival order. A token must match a case
    /// string in Dequeue exactly, or it is removed without effect.
    /// </summary>
    private Queue<string> queue;

    private void Awake()
    {
        if (instance == null) instance = this;
        DontDestroyOnLoad(gameObject);

        // The queue has to exist before the sceneLoaded subscription below can call Dequeue.
        queue = new Queue<string>();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    #region Restore
    /// <summary>
    /// Pattern shared by every pack and pet restore: ignore incomplete results, skip if the prefs
    /// flag is already true, queue the token, and grant at once if MAIN is showing; otherwise the
    /// token waits for OnSceneLoaded.
    /// </summary>
    public void Restore_NoAds_Pack(bool isComplete)
    {
        if (isComplete)
        {
            // Dequeue sets this same key for this pack, so a repeated restore after the grant is
            // ignored.
            if (ObscuredPrefs.GetBool("noads_pack") == false)
            {
                queue.Enqueue("noads_pack");

                // Dequeue empties the whole queue, so any token queued earlier outside MAIN is
                // granted here too, ahead of this one.
                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Soul_Pack(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("soul_pack") == false)
            {
                queue.Enqueue("soul_pack");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Armor_Pack(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("armor_pack") == false)
            {
                queue.Enqueue("armor_pack");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    /// <summary>
    /// The prefs key checked here and the queued token are different strings, so each must be kept
    /// in step with its own use.
    /// </summary>
    public void Restore_Boss_Pack_0(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("BossPackageBuyed0") == false)
            {
                queue.Enqueue("boss_package_0");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Boss_Pack_1(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("BossPackageBuyed1") == false)
            {
                queue.Enqueue("boss_package_1");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Boss_Pack_2(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("BossPackageBuyed2") == false)
            {
                queue.Enqueue("boss_package_2");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Boss_Pack_3(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("BossPackageBuyed3") == false)
            {
                queue.Enqueue("boss_package_3");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Boss_Pack_4(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("BossPackageBuyed4") == false)
            {
                queue.Enqueue("boss_package_4");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    /// <summary>
    /// Pet tokens are lower-case, while the flag checked here and written in Dequeue is the
    /// capitalised key, e.g. token "pet0" sets flag "Pet0".
    /// </summary>
    public void Restore_Pet_0(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("Pet0") == false)
            {
                queue.Enqueue("pet0");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Pet_1(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("Pet1") == false)
            {
                queue.Enqueue("pet1");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Pet_2(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("Pet2") == false)
            {
                queue.Enqueue("pet2");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Pet_3(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("Pet3") == false)
            {
                queue.Enqueue("pet3");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    public void Restore_Pet_4(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("Pet4") == false)
            {
                queue.Enqueue("pet4");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }

    /// <summary>
    /// Currency restores bypass the queue and flags. They need GameManager.instance to exist when
    /// the callback fires, and every completed call adds again, e.g. two calls add 500 in total.
    /// </summary>
    public void Restore_GoldSkull250(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.goldSkullCount += 250;
        }
    }

    public void Restore_GoldSkull650(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.goldSkullCount += 650;
        }
    }

    public void Restore_GoldSkull1400(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.goldSkullCount += 1400;
        }
    }

    public void Restore_GoldSkull4500(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.goldSkullCount += 4500;
        }
    }

    public void Restore_GoldSkull8000(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.goldSkullCount += 8000;
        }
    }

    /// <summary>
    /// Adds one scroll per completed call; the variant below adds 11.
    /// </summary>
    public void Restore_WeaponLevelUp1(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.weaponLevelUpScrollCount++;
        }
    }

    public void Restore_WeaponLevelUp11(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.weaponLevelUpScrollCount += 11;
        }
    }

    /// <summary>
    /// Keys are added directly, like the other consumables, with no flag check.
    /// </summary>
    public void Restore_Key1(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.key += 1;
        }
    }

    public void Restore_Key11(bool isComplete)
    {
        if (isComplete)
        {
            GameManager.instance.key += 11;
        }
    }

    /// <summary>
    /// Queued like the other packs. Dequeue writes the "key_pack" flag checked here.
    /// </summary>
    public void Restore_Key_Pack(bool isComplete)
    {
        if (isComplete)
        {
            if (ObscuredPrefs.GetBool("key_pack") == false)
            {
                queue.Enqueue("key_pack");

                if (SceneManager.GetActiveScene().buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs after every scene load, but drains the queue only when the loaded scene is MAIN; any
    /// other scene leaves the tokens waiting.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == (int)SCENE_LIST.MAIN) Dequeue();
    }

    /// <summary>
    /// Grants each queued token in first-in, first-out order until the queue is empty. The grants
    /// go through GameManager, InventoryManager and UIManager, so these must be live; callers only
    /// invoke it while MAIN is active.
    /// </summary>
    private void Dequeue()
    {
        while (queue.Count > 0)
        {
            // An unrecognised token matches no case, so it is consumed and nothing is granted.
            switch (queue.Dequeue())
            {
                case "noads_pack":
                    GameManager.instance.goldSkullCount += 300;
                    GameManager.instance.skullCount += 1500;
                    // Writes two flags: NoAds, and noads_pack, which Restore_NoAds_Pack reads to
                    // avoid granting the pack twice.
                    ObscuredPrefs.SetBool("NoAds", true);
                    ObscuredPrefs.SetBool("noads_pack", true);
                    break;
                case "soul_pack":
                    GameManager.instance.soulCount += 500;
                    GameManager.instance.goldSkullCount += 500;
                    GameManager.instance.skullCount += 5000;
                    ObscuredPrefs.SetBool("soul_pack", true);
                    break;
                case "armor_pack":
                    GameManager.instance.goldSkullCount += 700;
                    // Armor pack: 700 gold skulls plus two epic and two legendary chests, each
                    // added with the second argument true.
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.EPIC_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.EPIC_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    ObscuredPrefs.SetBool("armor_pack", true);
                    break;
                // Each boss pack adds gold skulls and three chests, shows the gold-skull effect
                // with the same amount, and adds the epic weapon whose index matches the pack
                // number. These cases write no prefs flag.
                case "boss_package_0":
                    GameManager.instance.goldSkullCount += 600;
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 600);
                    UIManager.instance.AddEpicWeapon(0);
                    break;
                case "boss_package_1":
                    GameManager.instance.goldSkullCount += 700;
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.EPIC_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.EPIC_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.EPIC_CHEST, true);
                    UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 700);
                    UIManager.instance.AddEpicWeapon(1);
                    break;
                case "boss_package_2":
                    GameManager.instance.goldSkullCount += 800;
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 800);
                    UIManager.instance.AddEpicWeapon(2);
                    break;
                case "boss_package_3":
                    GameManager.instance.goldSkullCount += 1000;
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.EPIC_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.EPIC_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.EPIC_CHEST, true);
                    UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 1000);
                    UIManager.instance.AddEpicWeapon(3);
                    break;
                case "boss_package_4":
                    GameManager.instance.goldSkullCount += 1100;
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    InventoryManager.instance.AddChest((int)CHEST_TYPE.LEGENDARY_CHEST, true);
                    UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 1100);
                    UIManager.instance.AddEpicWeapon(4);
                    break;
                // Pet cases only set the flag; no currency or items are granted.
                case "pet0":
                    ObscuredPrefs.SetBool("Pet0", true);
                    break;
                case "pet1":
                    ObscuredPrefs.SetBool("Pet1", true);
                    break;
                case "pet2":
                    ObscuredPrefs.SetBool("Pet2", true);
                    break;
                case "pet3":
                    ObscuredPrefs.SetBool("Pet3", true);
                    break;
                case "pet4":
                    ObscuredPrefs.SetBool("Pet4", true);
                    break;
                // Grants 200 gold skulls and 3 keys. It also sets the Pet5 flag along with
                // key_pack.
                case "key_pack":
                    GameManager.instance.goldSkullCount += 200;
                    GameManager.instance.key += 3;
                    ObscuredPrefs.SetBool("Pet5", true);
                    ObscuredPrefs.SetBool("key_pack", true);
                    break;
            }
        }
    }
}
