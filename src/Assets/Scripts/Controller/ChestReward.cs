/*
 * Rolls, grants and presents the contents of one chest. SetChest decodes the level code, sets how
 * many weapons drop and drops the configured reward kinds that fail their chance rolls. The first
 * Open call then drains listType through GetRewardType and GetItem, which build each reward,
 * credit it to the inventory, currency or quest counters, and queue a RewardQueue entry. Each Open
 * call shows one queued entry through the chest UI, and after the last one the chest breaks into
 * two physics pieces. SetChest must run before Open, because it is what creates queue_Reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Reward kinds a chest can list; NONE is what GetRewardType returns once listType is empty.
/// </summary>
public enum REWARD_TYPE
{
    NONE,
    EPIC_WEAPON,
    WEAPON,
    SHIELD,
    ARMOR,
    NORMAL_SKULL,
    GOLD_SKULL,
    SOUL,
    KEY,
    COSTUME
}
public class ChestReward : MonoBehaviour
{
    public Animator animator;
    public Rigidbody2D[] arrRB;
    [Space]
    public int weaponCount = 1;
    public int itemLevel;
    public Color[] arrColor_Grade;
    public List<REWARD_TYPE> listType;
    public Sprite sprite_Skull;
    public Sprite sprite_GoldSkull;
    public Sprite sprite_Soul;

    //Box
    [Header("Box")]
    public Animator ani_Box;
    public SpriteRenderer sr_Grade;
    public Sprite[] arrSprite_Grade;
    public SpriteRenderer sr_Icon;
    public TextMeshPro text_Name;

    //Gage
    [Header("Gage")]
    public GameObject obj_New;
    public GameObject obj_LevelUp;
    public GameObject obj_Gage;
    public SpriteRenderer sr_GageStack;
    public TextMeshPro text_GageStack;

    //Item Data
    [Header("Item Data")]
    public WeaponData[] epicData;
    public WeaponData swordData;
    public WeaponData spearData;
    public WeaponData clawData;
    /// <summary>
    /// Critical chance bounds per weapon grade index (0 to 3). GetItem adds a per-level bonus to
    /// these bases.
    /// </summary>
    private readonly float[] arrWeaponMinCriticalWithGrade = { 0f, 0.01f, 0.03f, 0.05f };
    private readonly float[] arrWeaponMaxCriticalWithGrade = { 0.02f, 0.04f, 0.07f, 0.1f };
    /// <summary>
    /// Cumulative thresholds read from the rarest grade upward: a roll below 0.03 gives grade 3,
    /// below 0.09 gives 2, below 0.37 gives 1, otherwise 0. The last entry is never compared.
    /// </summary>
    public float[] arrPercent_WeaponGrade = new float[] { 0.03f, 0.09f, 0.37f, 1f };
    private readonly float[] arrPercent_Weapon_Grade_Normal = new float[] { 0.675f, 0.25f, 0.06f, 0.015f };
    private readonly float[] arrPercent_Weapon_Grade_Unique = new float[] { 0f, 0.67f, 0.3f, 0.03f };
    /// <summary>
    /// Cumulative thresholds for shield and armor grades, checked in the order HELL, LEGENDARY,
    /// UNIQUE. With the first entry at 0, a roll in [0,1) can never land on HELL, so the defaults
    /// give 2% legendary, 30% unique and 68% normal.
    /// </summary>
    public float[] arrPercent_ArmorAndShieldGrade = new float[] { 0f, 0.02f, 0.32f, 1f };
    private readonly float[] arrPercent_ShieldAndArmor_Grade_Normal = new float[] { 0.68f, 0.3f, 0.02f, 0f };
    private readonly float[] arrPercent_ShieldAndArmor_Grade_Unique = new float[] { 0.4f, 0.5f, 0.07f, 0.03f };
    public float percent_EpicWeapon;
    public float percent_Key = 0.05f;
    public float percent_Weapon;
    public float percent_Shield;
    public float percent_Armor;
    /// <summary>
    /// Cumulative thresholds for the weapon count: the first index whose value exceeds the roll
    /// gives count index+1. For example, {0.6, 0.9, 1} with a roll of 0.75 gives 2 weapons.
    /// </summary>
    public List<float> listPercent_WeaponCount;

    [Header("Skull")]
    public int minSkull = 100;
    public int maxSkull = 200;

    [Space]
    public float percent_NormalSkull;

    [Header("Gold Skull")]
    public int minGoldSkull = 1;
    public int maxGoldSkull = 20;
    public float percent_GoldSkull;
    public float percent_Soul;

    /// <summary>
    /// How many WEAPON results GetRewardType has returned without removing WEAPON from the head of
    /// listType.
    /// </summary>
    int openedWeaponCount;
    bool isOpened;
    bool isBoss;
    bool isHigh;
    /// <summary>
    /// Rewards already granted but not yet shown; Open dequeues one entry per call.
    /// </summary>
    Queue<RewardQueue> queue_Reward;
    /// <summary>
    /// Loads the damage ranges of the three normal weapon kinds from DataManager into their
    /// WeaponData, so DataManager.instance has to exist before this object wakes.
    /// </summary>
    void Awake()
    {
        swordData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SWORD;
        swordData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SWORD;

        clawData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_CLAW;
        clawData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_CLAW;

        spearData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SPEAR;
        spearData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SPEAR;


    }
    /// <summary>
    /// The level argument carries flags in its high digits: 100012 marks a boss chest of level 12,
    /// and 10005 marks a high chest of level 5. Only the remainder is stored in itemLevel.
    /// </summary>
    public void SetChest(int itemLevel)
    {
        queue_Reward = new Queue<RewardQueue>();
        if (itemLevel >= 100000)
        {
            isBoss = true;
            itemLevel %= 100000;
        }
        else
        {
            isBoss = false;
            isHigh = itemLevel>=10000;
            if (isHigh) itemLevel %= 10000;
        }
        this.itemLevel = itemLevel;

        // A single roll decides the weapon count against the cumulative listPercent_WeaponCount
        // thresholds.
        float weaponCharceValue = UnityEngine.Random.value;

        for (int i = 0; i < listPercent_WeaponCount.Count; i++)
        {
            if (weaponCharceValue < listPercent_WeaponCount[i])
            {
                weaponCount = i + 1;
                break;
            }
        }


        // A chest that lists both shield and armor keeps only one of them: the shield with
        // probability percent_Shield, otherwise the armor.
        if (listType.Contains(REWARD_TYPE.SHIELD) && listType.Contains(REWARD_TYPE.ARMOR))
        {
            if (UnityEngine.Random.value < percent_Shield)
            {
                listType.Remove(REWARD_TYPE.ARMOR);
            }
            else
            {
                listType.Remove(REWARD_TYPE.SHIELD);
            }
        }
        // Only GOLD_SKULL is rolled here. It stays in the list with probability percent_GoldSkull.
        for (int i = 0; i < listType.Count; i++)
        {
            REWARD_TYPE type = listType[i];
            switch (type)
            {
                case REWARD_TYPE.GOLD_SKULL:
                    if (UnityEngine.Random.value >= percent_GoldSkull)
                    {
                        listType.Remove(REWARD_TYPE.GOLD_SKULL);
                    }
                    break;

            }
        }

        // An epic weapon survives with probability percent_EpicWeapon.
        if (listType.Contains(REWARD_TYPE.EPIC_WEAPON))
        {
            if (UnityEngine.Random.value >= percent_EpicWeapon)
            {
                listType.Remove(REWARD_TYPE.EPIC_WEAPON);
            }
        }
        
        // KEY depends on the "Pet5" prefs flag. When the flag is set, a listed key survives with
        // probability percent_Key. When it is not set, any key is removed.
        if (listType.Contains(REWARD_TYPE.KEY) && ObscuredPrefs.GetBool("Pet5"))
        {
            if (UnityEngine.Random.value >= percent_Key)
            {
                listType.Remove(REWARD_TYPE.KEY);
            }
        }
        else
        {
            if (!ObscuredPrefs.GetBool("Pet5"))
            {
                listType.Remove(REWARD_TYPE.KEY);
            }
        }

    }
    /// <summary>
    /// Returns the head of listType and usually removes it. WEAPON stays at the head until
    /// weaponCount weapons have been returned: with weaponCount 3, the first two calls only
    /// increase openedWeaponCount to 1 and 2, and the third call removes it.
    /// </summary>
    public REWARD_TYPE GetRewardType()
    {
        if (listType.Count > 0)
        {
            REWARD_TYPE type = listType[0];
            if (type == REWARD_TYPE.WEAPON)
            {
                if (openedWeaponCount + 1 < weaponCount)
                {
                    openedWeaponCount++;
                    return type;
                }
            }
            listType.Remove(type);
            return type;
        }
        return REWARD_TYPE.NONE;
    }
    /// <summary>
    /// Returns true while a reward was shown and false once none remain. Only the first call
    /// generates the rewards; later calls just step through the queue.
    /// </summary>
    public bool Open()
    {
        if (!isOpened)
        {
            isOpened = true;

            // The "Chest" pref is a '|'-terminated list. Rebuilding it from index 1 to Length-2
            // drops the first entry and the empty tail after the last bar, so "abc|defghi|"
            // becomes "defghi|".
            var chestStr = ObscuredPrefs.GetString("Chest", string.Empty);
            var chestList = chestStr.Split('|');
            StringBuilder sb = new StringBuilder();
            for(int i = 1; i < chestList.Length - 1; i++)
            {
                sb.Append(chestList[i] + "|");

            }
            ObscuredPrefs.SetString("Chest", sb.ToString());
            UIManager.instance.SetChestText(true);
            // Grants every remaining reward at once. SOUL results return without queuing anything,
            // so the queue can end up shorter than the list of rewarded kinds.
            while (listType.Count > 0)
            {
                GetItem();
            }
            QuestManager.instance.arrCurrentCount[(int)TYPE.CHEST]++;

            // Counts the removed first entry toward the BLUE_CHEST quest when it is exactly six
            // characters long.
            if(chestList[0].Length == 6)
            {
                QuestManager.instance.arrCurrentCount[(int)TYPE.BLUE_CHEST]++;
            }
        }

        if (queue_Reward.Count > 0)
        {
            RewardQueue rq = queue_Reward.Dequeue();
            UIManager.instance.ui_Chest.ShowItem(rq);
            SoundManager.instance.Play("ui_reward_hit");
            // If more rewards wait, plays "Open0" or "Open1", since the int Random.Range excludes
            // its upper bound. If this was the last reward, the chest breaks apart instead.
            if (queue_Reward.Count >= 1)
            {
                animator.SetTrigger($"Open{UnityEngine.Random.Range(0, 2)}");
            }
            else
            {
                Destroy();
            }
            return true;
        }
        else
        {
            // Reached when the queue is empty, including on the call after the last reward was
            // shown.
            Close();
            return false;
        }
    }
    /// <summary>
    /// Plays the level-up or card-gauge feedback for a shield or armor reward, changes the level
    /// and count of rq.item, and then saves the inventory.
    /// </summary>
    IEnumerator ShieldAndArmorGageCoroutine(RewardQueue rq)
    {

        // The one-second wait lets the reward appear before the effect. Reading particle systems 0
        // to 2 assumes obj_LevelUp holds at least three of them.
        yield return new WaitForSeconds(1f);
        var arrPs = obj_LevelUp.GetComponentsInChildren<ParticleSystem>();
        var cm = arrPs[0].colorOverLifetime;
        var mm = cm.color;
        switch (rq.type)
        {
            case REWARD_TYPE.SHIELD:

                Shield shield = rq.item as Shield;
                mm.colorMax = arrColor_Grade[(int)shield.grade];
                cm.color = mm;
                arrPs[1].startColor = arrColor_Grade[(int)shield.grade];
                Color alphaColor = arrColor_Grade[(int)shield.grade];
                alphaColor.a = 0.5f;
                arrPs[2].startColor = alphaColor;
                // Level 0 means the item is new. A HELL item only becomes level 1 once its stored
                // piece count reaches 3; other grades show the "new" badge and become level 1 at
                // once.
                if (shield.level == 0)
                {
                    obj_LevelUp.SetActive(true);
                    ani_Box.SetTrigger("LevelUp");
                    if (shield.grade == ITEM_GRADE.HELL)
                    {
                        int count = ObscuredPrefs.GetInt($"ShieldPieceCount{shield.num}", 0);

                        if (count == 3)
                        {
                            shield.level = 1;
                        }
                    }
                    else
                    {
                        obj_New.SetActive(true);
                        shield.level = 1;
                    }
                }
                else
                {
                    obj_Gage.SetActive(true);
                    sr_GageStack.material.SetFloat("_Progress", (float)shield.count / (float)shield.needCount);
                    text_GageStack.text = $"{shield.count}/{shield.needCount}";
                    // The bar animates from count/needCount to (count+1)/needCount over 0.5 s,
                    // because t*2 maps 0–0.5 to 0–1. With count 4 of 5, it moves from 0.8 to 1.0.
                    float t = 0f;
                    yield return new WaitForSeconds(0.3f);
                    while (t < 0.5f)
                    {
                        sr_GageStack.material.SetFloat("_Progress", Mathf.Lerp((float)shield.count / (float)shield.needCount, (float)(shield.count + 1) / (float)shield.needCount, t * 2f));
                        t += Time.deltaTime;
                        yield return null;
                    }
                    shield.count++;
                    // Filling the gauge consumes the whole stack: count returns to 0 and the level
                    // rises by one.
                    if (shield.count >= shield.needCount)
                    {
                        obj_LevelUp.SetActive(true);
                        ani_Box.SetTrigger("LevelUp");
                        shield.count = 0;
                        shield.level++;
                        if (shield.count < 0) shield.count = 0;
                    }
                    sr_GageStack.material.SetFloat("_Progress", (float)shield.count / (float)shield.needCount);
                    text_GageStack.text = $"{shield.count}/{shield.needCount}";
                }
            break;
            case REWARD_TYPE.ARMOR:
                Armor armor = rq.item as Armor;
                mm.colorMax = arrColor_Grade[(int)armor.grade];
                cm.color = mm;
                arrPs[1].startColor = arrColor_Grade[(int)armor.grade];
                alphaColor = arrColor_Grade[(int)armor.grade];
                alphaColor.a = 0.5f;
                arrPs[2].startColor = alphaColor;
                // Same flow as the shield branch, using the armor piece-count key.
                if (armor.level == 0)
                {
                    obj_LevelUp.SetActive(true);
                    ani_Box.SetTrigger("LevelUp");
                    if (armor.grade == ITEM_GRADE.HELL)
                    {
                        int count = ObscuredPrefs.GetInt($"ArmorPieceCount{armor.num}", 0);

                        if (count == 3)
                        {
                            armor.level = 1;
                        }
                    }
                    else
                    {
                        obj_New.SetActive(true);
                        armor.level = 1;
                    }
                }
                else
                {
                    obj_Gage.SetActive(true);
                    sr_GageStack.material.SetFloat("_Progress", (float)armor.count / (float)armor.needCount);
                    text_GageStack.text = $"{armor.count}/{armor.needCount}";
                    float t = 0f;
                    yield return new WaitForSeconds(0.3f);
                    while (t < 0.5f)
                    {
                        sr_GageStack.material.SetFloat("_Progress", Mathf.Lerp((float)armor.count / (float)armor.needCount, (float)(armor.count + 1) / (float)armor.needCount, t * 2f));
                        t += Time.deltaTime;
                        yield return null;
                    }
                    armor.count++;
                    if (armor.count >= armor.needCount)
                    {
                        obj_LevelUp.SetActive(true);
                        ani_Box.SetTrigger("LevelUp");
                        armor.count = 0;
                        armor.level++;
                        if (armor.count < 0) armor.count = 0;
                    }
                    sr_GageStack.material.SetFloat("_Progress", (float)armor.count / (float)armor.needCount);
                    text_GageStack.text = $"{armor.count}/{armor.needCount}";
                }
                break;
        }
        InventoryManager.instance.Save();
    }
    /// <summary>
    /// Fills the reward box (grade frame, icon, localized name and grade colour) for one queued
    /// reward. Stopping all coroutines first cuts short any gauge or fade animation still running
    /// on this component.
    /// </summary>
    void ShowItem(RewardQueue rq)
    {
        StopAllCoroutines();
        SoundManager.instance.Play("ui_reward_result");
        switch (rq.type)
        {
            case REWARD_TYPE.EPIC_WEAPON:
                Weapon weapon = (Weapon)rq.item;
                sr_Grade.sprite = arrSprite_Grade[(int)weapon.grade];
                sr_Icon.sprite = weapon.icon;
                // Weapon icons are tilted 45 degrees; the other reward kinds reset the icon to no
                // rotation.
                sr_Icon.transform.localRotation = Quaternion.Euler(0f, 0f, 45f);
                text_Name.text = JsonManager.instance.GetLanguageText(weapon.name);
                text_Name.color = arrColor_Grade[(int)weapon.grade];
                if (obj_Gage != null)
                {
                    obj_Gage.SetActive(false);
                }
                SoundManager.instance.Play("ui_reward_legendary_hell_item");
                break;
            case REWARD_TYPE.WEAPON:
                weapon = (Weapon)rq.item;
                sr_Grade.sprite = arrSprite_Grade[(int)weapon.grade];
                sr_Icon.sprite = weapon.icon;
                sr_Icon.transform.localRotation = Quaternion.Euler(0f, 0f, 45f);
                text_Name.text = JsonManager.instance.GetLanguageText(weapon.name);
                text_Name.color = arrColor_Grade[(int)weapon.grade];
                if (obj_Gage != null)
                {
                    obj_Gage.SetActive(false);
                }
                // Normal weapons play the special sound only at LEGENDARY grade or above; epic
                // weapons always play it.
                if (weapon.grade >= ITEM_GRADE.LEGENDARY)
                {
                    SoundManager.instance.Play("ui_reward_legendary_hell_item");
                }
                break;
            case REWARD_TYPE.SHIELD:
                Shield shield = (Shield)rq.item;
                var shieldPieceCount = ObscuredPrefs.GetInt($"ShieldPieceCount{shield.num}", 0);
                sr_Grade.sprite = arrSprite_Grade[(int)shield.grade];
                sr_Icon.sprite = shield.icon;
                sr_Icon.transform.localRotation = Quaternion.identity;
                text_Name.text = JsonManager.instance.GetLanguageText(shield.name);
                text_Name.color = arrColor_Grade[(int)shield.grade];
                // A HELL shield with fewer than four stored pieces shows the piece sprite for that
                // count (count 1 uses the first sprite) and adds a suffix to its name.
                if (shield.grade == ITEM_GRADE.HELL)
                {
                    if (shieldPieceCount < 4)
                    {
                        sr_Icon.sprite = shield.arrSprite_HellPiece[shieldPieceCount - 1];
                        text_Name.text += " 조각";
                    }
                }
                break;
            case REWARD_TYPE.ARMOR:
                Armor armor = (Armor)rq.item;
                var armorPieceCount = ObscuredPrefs.GetInt($"ArmorPieceCount{armor.num}", 0);
                sr_Grade.sprite = arrSprite_Grade[(int)armor.grade];
                sr_Icon.sprite = armor.icon;
                sr_Icon.transform.localRotation = Quaternion.identity;
                text_Name.text = JsonManager.instance.GetLanguageText(armor.name);
                text_Name.color = arrColor_Grade[(int)armor.grade];
                if (armor.grade == ITEM_GRADE.HELL)
                {
                    if (armorPieceCount < 4)
                    {
                        sr_Icon.sprite = armor.arrSprite_HellPiece[armorPieceCount - 1];
                        text_Name.text += " 조각";
                    }
                }
                break;
            case REWARD_TYPE.NORMAL_SKULL:
                sr_Grade.sprite = arrSprite_Grade[(int)ITEM_GRADE.NORMAL];
                sr_Icon.sprite = sprite_Skull;
                sr_Icon.transform.localRotation = Quaternion.identity;
                text_Name.text = $"{JsonManager.instance.GetLanguageText("SKULL")} x{rq.count}";
                text_Name.color = Color.white;
                UIManager.instance.SetSkullText(true);
                if (obj_Gage != null)
                {
                    obj_Gage.SetActive(false);
                }
                UIManager.instance.ShowGoldSkullEffect(MONEY.SKULL, rq.count);
                break;
            case REWARD_TYPE.GOLD_SKULL:
                sr_Grade.sprite = arrSprite_Grade[(int)ITEM_GRADE.LEGENDARY];
                sr_Icon.sprite = sprite_GoldSkull;
                sr_Icon.transform.localRotation = Quaternion.identity;
                text_Name.text = $"{JsonManager.instance.GetLanguageText("GOLD_SKULL")} x{rq.count}";
                text_Name.color = arrColor_Grade[(int)ITEM_GRADE.LEGENDARY];
                UIManager.instance.SetGoldSkullText(true);
                if (obj_Gage != null)
                {
                    obj_Gage.SetActive(false);
                }
                UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, rq.count);
                break;
        }
    }
    /// <summary>
    /// Builds one reward of the type GetRewardType returns, credits it right away, and queues it
    /// for display unless the type is SOUL or NONE.
    /// </summary>
    REWARD_TYPE GetItem()
    {
        var type = GetRewardType();
        RewardQueue rq = new RewardQueue();
        rq.type = type;
        switch (type)
        {
            case REWARD_TYPE.EPIC_WEAPON:
                var epic_Weapon = new Weapon();
                epic_Weapon.type = ITEM_TYPE.WEAPON;
                epic_Weapon.grade = ITEM_GRADE.EPIC;
                // Epic weapons come in tiers of six levels: itemLevel 13 selects epicData[2], is
                // stored as level 14, and is named with T2 because (14-1)/6 = 2.
                WeaponData epicData = this.epicData[itemLevel / 6];
                epic_Weapon.weapon_type = epicData.type;
                epic_Weapon.itemLevel = itemLevel + 1;
                epic_Weapon.name = $"{epic_Weapon.weapon_type}_NAME_{epic_Weapon.grade}_T{(epic_Weapon.itemLevel - 1) / 6}";
                // This writes DataManager's damage ranges into the shared epic WeaponData asset
                // before reading them.
                switch (epicData.type)
                {
                    case WEAPON_TYPE.SWORD:
                        epicData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SWORD;
                        epicData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SWORD;
                        break;
                    case WEAPON_TYPE.CLAW:
                        epicData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_CLAW;
                        epicData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_CLAW;
                        break;
                    case WEAPON_TYPE.SPEAR:
                        epicData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SPEAR;
                        epicData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SPEAR;
                        break;
                }
                // Epic damage is base × (level+2) × the HELL grade factor × tower
                // factor^((level+1)/6), rounded to one decimal. For stored level 14 this is base ×
                // 16 × factor × tower², since 15/6 = 2 in integer division.
                epic_Weapon.minDamage = (float)Math.Round(epicData.minDamage * (epic_Weapon.itemLevel + 2) * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[(int)ITEM_GRADE.HELL] * Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, (epic_Weapon.itemLevel + 1) / 6),1);
                epic_Weapon.maxDamage = (float)Math.Round(epicData.maxDamage * (epic_Weapon.itemLevel + 2) * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[(int)ITEM_GRADE.HELL] * Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, (epic_Weapon.itemLevel + 1) / 6),1);
                epic_Weapon.damage = (float)Math.Round(UnityEngine.Random.Range(epic_Weapon.minDamage, epic_Weapon.maxDamage),1);

                epic_Weapon.minCritical = arrWeaponMinCriticalWithGrade[(int)ITEM_GRADE.HELL] + (epic_Weapon.itemLevel + 2) * 0.0015f;
                epic_Weapon.maxCritical = arrWeaponMaxCriticalWithGrade[(int)ITEM_GRADE.HELL] + (epic_Weapon.itemLevel + 2) * 0.003f;
                epic_Weapon.critical = UnityEngine.Random.Range(epic_Weapon.minCritical, epic_Weapon.maxCritical);
                InventoryManager.instance.AddItem(epic_Weapon);
                rq.item = epic_Weapon;
                queue_Reward.Enqueue(rq);
                break;
            case REWARD_TYPE.WEAPON:
                var weapon = new Weapon();
                WeaponData data = null;
                // Each of the three normal weapon kinds is equally likely, because the int
                // Random.Range returns 0, 1 or 2.
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        data = swordData;
                        break;
                    case 1:
                        data = spearData;
                        break;
                    case 2:
                        data = clawData;
                        break;
                }
                float charceValue = UnityEngine.Random.value;
                int n = 0;
                if (charceValue < arrPercent_WeaponGrade[0])
                {
                    n = 3;
                }
                else if (charceValue < arrPercent_WeaponGrade[1])
                {
                    n = 2;
                }
                else if (charceValue < arrPercent_WeaponGrade[2])
                {
                    n = 1;
                }
                weapon.type = ITEM_TYPE.WEAPON;
                weapon.weapon_type = data.type;
                // Only graded weapons (n > 0) get a skill. Starting the range at 1 skips the first
                // value of the skill enum.
                if (n > 0)
                {
                    switch (weapon.weapon_type)
                    {
                        case WEAPON_TYPE.SWORD:
                            weapon.swordSkill = (SWORD_SKILL)UnityEngine.Random.Range(1, Enum.GetValues(typeof(SWORD_SKILL)).Length);
                            break;
                        case WEAPON_TYPE.SPEAR:
                            weapon.swordSkill = SWORD_SKILL.NONE;
                            weapon.spearSkill = (SPEAR_SKILL)UnityEngine.Random.Range(1, Enum.GetValues(typeof(SPEAR_SKILL)).Length);
                            break;
                        case WEAPON_TYPE.CLAW:
                            weapon.swordSkill = SWORD_SKILL.NONE;
                            weapon.clawSkill = (CLAW_SKILL)UnityEngine.Random.Range(1, Enum.GetValues(typeof(CLAW_SKILL)).Length);
                            break;
                    }
                }
                weapon.itemLevel = itemLevel + 1;
                weapon.grade = (ITEM_GRADE)n;
                weapon.name = $"{weapon.weapon_type}_NAME_{weapon.grade}_T{(weapon.itemLevel - 1) / 6}";
                // Normal damage is level × base × grade factor[n] × tower factor^((level-1)/6).
                // For example, stored level 7 gives exponent 1, so the tower factor applies once.
                weapon.minDamage = (float)Math.Round(weapon.itemLevel * data.minDamage * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[n] * Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, (weapon.itemLevel - 1) / 6),1);
                weapon.maxDamage = (float)Math.Round(weapon.itemLevel * data.maxDamage * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[n] * Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, (weapon.itemLevel - 1) / 6),1);
                weapon.damage = (float)Math.Round(UnityEngine.Random.Range(weapon.minDamage, weapon.maxDamage),1);

                // Critical bounds grow with level. For grade 2 at stored level 10, min is 0.03 +
                // 0.015 = 0.045 and max is 0.07 + 0.03 = 0.1.
                weapon.minCritical = arrWeaponMinCriticalWithGrade[n] + weapon.itemLevel * 0.0015f;
                weapon.maxCritical = arrWeaponMaxCriticalWithGrade[n] + weapon.itemLevel * 0.003f;
                weapon.critical = UnityEngine.Random.Range(weapon.minCritical, weapon.maxCritical);

                InventoryManager.instance.AddItem(weapon);
                rq.item = weapon;
                queue_Reward.Enqueue(rq);
                break;
            case REWARD_TYPE.SHIELD:
                Shield itemSD = null;
                charceValue = UnityEngine.Random.value;

                // Same cumulative grade roll as armor. The item chosen from the inventory is added
                // as a card, while the queue receives the result of Copy for display.
                if (charceValue < arrPercent_ArmorAndShieldGrade[0])
                {

                    itemSD = InventoryManager.instance.GetRandomShield(ITEM_GRADE.HELL);
                }
                else if (charceValue < arrPercent_ArmorAndShieldGrade[1])
                {
                    itemSD = InventoryManager.instance.GetRandomShield(ITEM_GRADE.LEGENDARY);
                }
                else if (charceValue < arrPercent_ArmorAndShieldGrade[2])
                {
                    itemSD = InventoryManager.instance.GetRandomShield(ITEM_GRADE.UNIQUE);
                }
                else
                {
                    itemSD = InventoryManager.instance.GetRandomShield(ITEM_GRADE.NORMAL);
                }
                rq.item = itemSD.Copy();
                queue_Reward.Enqueue(rq);
                InventoryManager.instance.AddShieldAndArmorCard(itemSD, 1);
                QuestManager.instance.arrCurrentCount[(int)TYPE.SHIELD]++;
                break;
            case REWARD_TYPE.ARMOR:
                Armor itemAR = null;
                // During the tutorial, armor is always rolled at UNIQUE grade, with no chance
                // roll.
                if (UIManager.instance.isTutorial)
                {
                    itemAR = InventoryManager.instance.GetRandomArmor(ITEM_GRADE.UNIQUE);
                }
                else
                {
                    charceValue = UnityEngine.Random.value;
                    if (charceValue < arrPercent_ArmorAndShieldGrade[0])
                    {
                        itemAR = InventoryManager.instance.GetRandomArmor(ITEM_GRADE.HELL);
                    }
                    else if (charceValue < arrPercent_ArmorAndShieldGrade[1])
                    {
                        itemAR = InventoryManager.instance.GetRandomArmor(ITEM_GRADE.LEGENDARY);
                    }
                    else if (charceValue < arrPercent_ArmorAndShieldGrade[2])
                    {
                        itemAR = InventoryManager.instance.GetRandomArmor(ITEM_GRADE.UNIQUE);
                    }
                    else
                    {
                        itemAR = InventoryManager.instance.GetRandomArmor(ITEM_GRADE.NORMAL);
                    }
                }
                rq.item = itemAR.Copy();
                queue_Reward.Enqueue(rq);
                InventoryManager.instance.AddShieldAndArmorCard(itemAR, 1);
                QuestManager.instance.arrCurrentCount[(int)TYPE.ARMOR]++;
                break;
            case REWARD_TYPE.NORMAL_SKULL:
                // The int Random.Range excludes its maximum, so the +1 makes maxSkull reachable:
                // the defaults give 100 to 200 inclusive.
                int skullReward = UnityEngine.Random.Range(minSkull, maxSkull + 1);
                GameManager.instance.AddSkull(skullReward);
                rq.count = skullReward;
                queue_Reward.Enqueue(rq);
                QuestManager.instance.arrCurrentCount[(int)TYPE.SKULL] += rq.count;
                break;
            case REWARD_TYPE.GOLD_SKULL:
                int goldSkullReward = UnityEngine.Random.Range(minGoldSkull, maxGoldSkull + 1);
                GameManager.instance.AddGoldSkull(goldSkullReward);
                rq.count = goldSkullReward;
                queue_Reward.Enqueue(rq);
                QuestManager.instance.arrCurrentCount[(int)TYPE.GOLD_SKULL] += rq.count;
                break;
            // SOUL grants nothing and queues nothing here.
            case REWARD_TYPE.SOUL:
                break;
            // A key is queued with no item and no count; only its type matters for display.
            case REWARD_TYPE.KEY:
                GameManager.instance.key++;
                queue_Reward.Enqueue(rq);
                break;
        }
        return type;
    }
    public void Close()
    {
        UIManager.instance.ui_Chest.CloseItem();
    }
    /// <summary>
    /// Breaks the chest into two physics pieces. Called with no arguments inside this class, this
    /// name resolves to this method rather than UnityEngine.Object.Destroy.
    /// </summary>
    public void Destroy()
    {
        animator.enabled = false;
        // The animator is turned off first so it no longer drives the pieces. The lid is
        // reparented beside the body so each piece can fly off on its own.
        arrRB[1].transform.parent = arrRB[0].transform.parent;
        arrRB[0].gameObject.layer = 11;
        arrRB[1].gameObject.layer = 11;
        arrRB[0].GetComponent<SpriteRenderer>().sortingOrder = 2;
        arrRB[1].GetComponent<SpriteRenderer>().sortingOrder = 2;
        StartCoroutine(ColorDown());
        for (int i = 1; i >= 0; i--)
        {
            arrRB[i].bodyType = RigidbodyType2D.Dynamic;
            // Each piece is launched up and mostly to the right (x in [-0.5, 1), y 1.5) with a
            // force scale of 150–300, plus a spin.
            arrRB[i].AddForce(new Vector2(UnityEngine.Random.Range(-0.5f, 1f), 1.5f) * UnityEngine.Random.Range(150f, 300f));
            arrRB[i].AddTorque(UnityEngine.Random.Range(10f, 50f));
        }
    }
    /// <summary>
    /// After 1.5 s, fades both pieces from white to gray over about one second.
    /// </summary>
    IEnumerator ColorDown()
    {
        yield return new WaitForSeconds(1.5f);
        var sr = new SpriteRenderer[2];
        sr[0] = arrRB[0].GetComponent<SpriteRenderer>();
        sr[1] = arrRB[1].GetComponent<SpriteRenderer>();
        float t = 0;
        while (t < 1f)
        {
            sr[0].color = Color.Lerp(Color.white, Color.gray, t);
            sr[1].color = Color.Lerp(Color.white, Color.gray, t);
            t += Time.deltaTime;
            yield return null;
        }
    }
    /// <summary>
    /// Eases toward targetPos by moving a deltaTime×10 fraction of the remaining distance each
    /// frame for 0.5 s, then snaps exactly onto the target.
    /// </summary>
    public IEnumerator Move(Vector3 targetPos)
    {
        float t = 0f;
        while (t < 0.5f)
        {
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 10f);
            t += Time.deltaTime;
            yield return null;
        }
        transform.position = targetPos;
    }

}
