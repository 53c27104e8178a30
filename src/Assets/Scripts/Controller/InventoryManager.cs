/*
 * Holds the player's gear and saves it to ObscuredPrefs as '|'-terminated strings. Weapons form a
 * list that can grow and shrink, built from saved data. Shields and armor form a fixed catalog
 * made of the default data objects, with saved progress applied in order. Load runs on the first
 * OnEnable, and Save runs after each change and on quit. The class also casts weapon skills,
 * levels shields and armor from cards, picks random gear by grade and appends chests to the saved
 * chest list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// IsFull adds 5 slots per unlock to this base, so 2 unlocks give 30.
    /// </summary>
    public int maxWeaponCount = 20;

    public static InventoryManager instance;

    [Header("Weapon")]
    [SerializeField]
    public List<Item> listItem;
    public Weapon equipedWeapon;

    public WeaponData[] arrEpicWeaponDefaultData;

    [Header("Sheild")]
    public List<Item> listShield;
    public List<Shield> listShieldDefaultData;

    /// <summary>
    /// Reads the stored index on every access; the index must be inside listShield.
    /// </summary>
    public Shield equipedShield
    {
        get
        {
            return listShield[ObscuredPrefs.GetInt("EquipedShieldNum", 0)] as Shield;
        }
    }

    [Header("Armor")]
    public List<Item> listArmor;
    public List<Armor> listArmorDefaultData;
    List<List<Item>> listSaveData;

    public Armor equipedArmor
    {
        get
        {
            return listArmor[ObscuredPrefs.GetInt("EquipedArmorNum", 0)] as Armor;
        }
    }

    [Header("Weapon Icon")]
    public Sprite[] arrSprite_SwordIcon;
    public Sprite[] arrSprite_SpearIcon;
    public Sprite[] arrSprite_ClawIcon;
    public Sprite[] arrSprite_EpicIcon;
    public Sprite[] arrSprite_GodIcon;

    [Header("Weapon Sprite")]
    public Sprite[] arrSprite_Sword;
    public Sprite[] arrSprite_Spear;
    public Sprite[] arrSprite_Claw;
    public Sprite[] arrSprite_Epic;
    public Sprite[] arrSprite_God;

    [Header("Shield Icon")]
    public Sprite[] arrSprite_ShieldIcon;
    [Header("Shield Sprite")]
    public Sprite[] arrSprite_Shield;

    [Header("Armor Icon")]
    public Sprite[] arrSprite_ArmorIcon;
    [Header("Armor Sprite")]
    public Sprite[] arrSprite_Head;
    public Sprite[] arrSprite_Body;
    public Sprite[] arrSprite_Leg;

    [Header("Weapon SkillData")]
    public SkillData godSkillData;
    public SkillData[] arrEpicSkillData;
    public SkillData[] arrSwordSkillData;
    public SkillData[] arrSpearSkillData;
    public SkillData[] arrClawSkillData;

    [Header("Shield Passive Skill Data")]
    public ShieldPassiveSkillData[] arrShieldPassiveSkillData;

    [Header("Armor Passive Skill Data")]
    public ArmorPassiveSkillData[] arrArmorPassiveSkillData;

    /// <summary>
    /// Adds up devilPower over every shield and armor, whatever their level. Each element must be a
    /// Shield or an Armor for the cast to work.
    /// </summary>
    public float devilPower
    {
        get
        {
            float _devilPower = 0.0f;

            for (int i = 0; i < listShield.Count; ++i)
            {
                _devilPower += (listShield[i] as Shield).devilPower;
            }

            for (int i = 0; i < listArmor.Count; ++i)
            {
                _devilPower += (listArmor[i] as Armor).devilPower;
            }

            return _devilPower;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Unity runs Awake before OnEnable on the same object, so the list exists before Load
        // fills it.
        listItem = new List<Item>();
    }

    /// <summary>
    /// Stops a second OnEnable from loading again and adding every weapon twice.
    /// </summary>
    bool isLoaded = false;

    void OnEnable()
    {
        if (!isLoaded) Load();
    }

    /// <summary>
    /// Does not check capacity; callers check IsFull first.
    /// </summary>
    public void AddItem(Item item)
    {
        listItem.Add(item);
        Save();
    }
    public void RemoveWeapon(int num)
    {
        listItem.RemoveAt(num);
        Save();
    }
    
    public void EnchantWeapon(int num, int needSoul)
    {
        (listItem[num] as Weapon).totalSoul += needSoul;
        (listItem[num] as Weapon).enchant++;
        Save();
    }

    void OnApplicationQuit()
    {
        Save();
    }

    public bool IsFull()
    {
        // Counts weapons only; shields and armor have no limit.
        return listItem.Count >= maxWeaponCount + ObscuredPrefs.GetInt("InventoryUnlockCount", 0) * 5;
    }

    /// <summary>
    /// Each entry is written with a trailing '|', which is why Load and chestCount ignore the last
    /// split piece. Every element of listItem must be a Weapon for the cast to succeed.
    /// </summary>
    public void Save()
    {
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < listItem.Count; ++i)
        {
            sBuilder.Append(((Weapon)listItem[i]).GetSaveData() + "|");
        }

        ObscuredPrefs.SetString("WeaponSaveData", sBuilder.ToString());
        sBuilder.Remove(0, sBuilder.Length);

        for (int i = 0; i < listShield.Count; ++i)
        {
            sBuilder.Append(((Shield)listShield[i]).GetSaveData() + "|");
        }

        ObscuredPrefs.SetString("ShieldSaveData", sBuilder.ToString());
        sBuilder.Remove(0, sBuilder.Length);

        for (int i = 0; i < listArmor.Count; ++i)
        {
            sBuilder.Append(((Armor)listArmor[i]).GetSaveData() + "|");
        }

        ObscuredPrefs.SetString("ArmorSaveData", sBuilder.ToString());
    }

    void Load()
    {
        {
            string saveData = ObscuredPrefs.GetString("WeaponSaveData", string.Empty);
            // With no saved weapons, the player gets one default Weapon.
            if (string.IsNullOrEmpty(saveData))
            {
                Weapon defaultWeapon = new Weapon();
                listItem.Add(defaultWeapon);
            }
            else
            {
                string[] saveDatas = saveData.Split('|');

                // Stops one short of the end to skip the empty piece after the final '|': "a|b|"
                // gives two weapons.
                for (int i = 0; i < saveDatas.Length - 1; ++i)
                {
                    listItem.Add(new Weapon(saveDatas[i]));
                }
            }
        }

        {
            listShield = new List<Item>();

            string saveData = ObscuredPrefs.GetString("ShieldSaveData", string.Empty);

            string[] saveDatas = saveData.Split('|');

            // The catalog size comes from listShieldDefaultData, and saved strings are matched to
            // entries by position. Entries past the end of the saved data keep their default
            // values. The default objects themselves go into the list, so SetData changes them.
            for (int i = 0; i < listShieldDefaultData.Count; ++i)
            {
                listShield.Add(listShieldDefaultData[i]);

                if (!string.IsNullOrEmpty(saveData) && saveDatas.Length > i)
                    (listShield[i] as Shield).SetData(saveDatas[i]);
            }
        }

        {
            listArmor = new List<Item>();

            string saveData = ObscuredPrefs.GetString("ArmorSaveData", string.Empty);
            string[] saveDatas = saveData.Split('|');

            for (int i = 0; i < listArmorDefaultData.Count; ++i)
            {
                listArmor.Add(listArmorDefaultData[i]);

                if (!string.IsNullOrEmpty(saveData) && saveDatas.Length > i)
                    (listArmor[i] as Armor).SetData(saveDatas[i]);
            }
        }

        isLoaded = true;
    }

    /// <summary>
    /// Returns an index into the chosen type's skill array; any other type gives 0.
    /// </summary>
    public int GetRandomSkillData(WEAPON_TYPE type)
    {
        int randomIndex = 0;
        switch (type)
        {
            case WEAPON_TYPE.SWORD:
                randomIndex = Random.Range(0, arrSwordSkillData.Length);
                break;
            case WEAPON_TYPE.SPEAR:
                randomIndex = Random.Range(0, arrSpearSkillData.Length);
                break;
            case WEAPON_TYPE.CLAW:
                randomIndex = Random.Range(0, arrClawSkillData.Length);
                break;
        }

        return randomIndex;
    }

    /// <summary>
    /// Checks in a fixed order: God, then Epic, then sword, spear and claw skills. pauseTime is 1.0
    /// unless an effect skill supplies its own value. For Epic weapons, levels 1 to 6 use skill 0
    /// and 7 to 12 use skill 1.
    /// </summary>
    public float CastWeaponSkill(int bubble)
    {
        float pauseTime = 1.0f;

        if (equipedWeapon.grade == ITEM_GRADE.GOD)
        {
            godSkillData.Cast(bubble);
        }
        else if (equipedWeapon.grade == ITEM_GRADE.EPIC)
        {
            arrEpicSkillData[(equipedWeapon.itemLevel - 1) / 6].Cast(bubble);
        }
        else if (equipedWeapon.swordSkill != SWORD_SKILL.NONE)
        {
            // Subtracting 1 turns the enum value into a zero-based array index.
            pauseTime = ((EffectSkillData)arrSwordSkillData[(int)equipedWeapon.swordSkill - 1]).pauseTime;
            arrSwordSkillData[(int)equipedWeapon.swordSkill - 1].Cast(bubble);
        }
        else if (equipedWeapon.spearSkill != SPEAR_SKILL.NONE)
        {
            pauseTime = ((EffectSkillData)arrSpearSkillData[(int)equipedWeapon.spearSkill - 1]).pauseTime;
            arrSpearSkillData[(int)equipedWeapon.spearSkill - 1].Cast(bubble);
        }
        else if (equipedWeapon.clawSkill != CLAW_SKILL.NONE)
        {
            pauseTime = ((EffectSkillData)arrClawSkillData[(int)equipedWeapon.clawSkill - 1]).pauseTime;
            arrClawSkillData[(int)equipedWeapon.clawSkill - 1].Cast(bubble);
        }

        return pauseTime;
    }

    /// <summary>
    /// The AI version has no God branch, so a God weapon falls through to the sword, spear and claw
    /// checks, and it casts through CastByAI.
    /// </summary>
    public float CastWeaponSkill(Weapon weapon, int bubble)
    {
        float pauseTime = 1.0f;

        if (weapon.grade == ITEM_GRADE.EPIC)
        {
            arrEpicSkillData[(weapon.itemLevel - 1) / 6].CastByAI(bubble);
        }
        else if (weapon.swordSkill != SWORD_SKILL.NONE)
        {
            pauseTime = ((EffectSkillData)arrSwordSkillData[(int)weapon.swordSkill - 1]).pauseTime;
            arrSwordSkillData[(int)weapon.swordSkill - 1].CastByAI(bubble);
        }
        else if (weapon.spearSkill != SPEAR_SKILL.NONE)
        {
            pauseTime = ((EffectSkillData)arrSpearSkillData[(int)weapon.spearSkill - 1]).pauseTime;
            arrSpearSkillData[(int)weapon.spearSkill - 1].CastByAI(bubble);
        }
        else if (weapon.clawSkill != CLAW_SKILL.NONE)
        {
            pauseTime = ((EffectSkillData)arrClawSkillData[(int)weapon.clawSkill - 1]).pauseTime;
            arrClawSkillData[(int)weapon.clawSkill - 1].CastByAI(bubble);
        }

        return pauseTime;
    }

    /// <summary>
    /// While the shield is at level 0, the count argument is not used. A HELL shield unlocks when
    /// its saved piece count reaches exactly 3, and any other grade unlocks on the first card.
    /// </summary>
    public void AddShieldAndArmorCard(Shield shield, int count)
    {
        if (shield.level == 0)
        {
            if (shield.grade == ITEM_GRADE.HELL)
            {
                int hellPieceCount = ObscuredPrefs.GetInt(string.Format("ShieldPieceCount{0}", shield.num), 0);
                hellPieceCount++;
                ObscuredPrefs.SetInt(string.Format("ShieldPieceCount{0}", shield.num), hellPieceCount);

                if (hellPieceCount == 3)
                {
                    shield.level = 1;
                }
            }
            else
            {
                shield.level = 1;
            }
        }
        else
        {
            if (shield.grade == ITEM_GRADE.HELL)
            {
                int hellPieceCount = ObscuredPrefs.GetInt(string.Format("ShieldPieceCount{0}", shield.num), 0);

                // Once the shield has a level, the HELL piece count is raised to 4, so it stays
                // past the unlock value.
                if (hellPieceCount <= 3)
                {
                    hellPieceCount = 4;
                    ObscuredPrefs.SetInt(string.Format("ShieldPieceCount{0}", shield.num), hellPieceCount);
                }
            }

            shield.count += count;

            // Spends needCount per level and reads it again on each pass. For example, count 3
            // plus 5 with needCount 4 gives 8, then 4, then 0, which is two levels if needCount
            // stays 4.
            while (shield.count >= shield.needCount)
            {
                shield.count -= shield.needCount;
                shield.level++;
            }
        }

        SendDevilPowerAnalytics();

        Save();
    }

    /// <summary>
    /// Walks 0.1-wide steps below the total and rounds each one to a whole percent. Only
    /// percentages above the stored SendDevilPower are sent. For example, 0.35 reports 10, 20 and
    /// 30.
    /// </summary>
    public void SendDevilPowerAnalytics()
    {
        float devilPower = instance.devilPower;

        if (devilPower >= 0.1f)
        {
            for (float i = 0.1f; i < devilPower; i += 0.1f)
            {
                int rounded = Mathf.RoundToInt(i * 100);
                if (rounded > ObscuredPrefs.GetInt("SendDevilPower", 0))
                {
                    GoogleAnalyticsV3.instance.LogEvent("Game", "_Devil", string.Format("_Power{0}%", rounded), 1);
                    ObscuredPrefs.SetInt("SendDevilPower", rounded);
                }
            }
        }
    }

    public void AddShieldAndArmorCard(Armor armor, int count)
    {
        if (armor.level == 0)
        {
            if (armor.grade == ITEM_GRADE.HELL)
            {
                int hellPieceCount = ObscuredPrefs.GetInt(string.Format("ArmorPieceCount{0}", armor.num), 0);
                hellPieceCount++;
                ObscuredPrefs.SetInt(string.Format("ArmorPieceCount{0}", armor.num), hellPieceCount);

                if (hellPieceCount == 3)
                {
                    armor.level = 1;
                }
            }
            else
            {
                armor.level = 1;
            }
        }
        else
        {
            if (armor.grade == ITEM_GRADE.HELL)
            {
                int hellPieceCount = ObscuredPrefs.GetInt(string.Format("ArmorPieceCount{0}", armor.num), 0);
                if (hellPieceCount <= 3)
                {
                    hellPieceCount = 4;
                    ObscuredPrefs.SetInt(string.Format("ArmorPieceCount{0}", armor.num), hellPieceCount);
                }
            }

            armor.count += count;

            while (armor.count >= armor.needCount)
            {
                armor.count -= armor.needCount;
                armor.level++;
            }
        }

        SendDevilPowerAnalytics();

        Save();
    }

    public int GetGradeTotalCount(ITEM_TYPE type, ITEM_GRADE grade)
    {
        int totalCount = 0;

        switch (type)
        {
            case ITEM_TYPE.WEAPON:
                for (int i = 0; i < listItem.Count; ++i)
                {
                    if (listItem[i].grade == grade) totalCount++;
                }
                break;
            case ITEM_TYPE.SHIELD:
                for (int i = 0; i < listShield.Count; ++i)
                {
                    if (listShield[i].grade == grade) totalCount++;
                }
                break;
            case ITEM_TYPE.ARMOR:
                for (int i = 0; i < listArmor.Count; ++i)
                {
                    if (listArmor[i].grade == grade) totalCount++;
                }
                break;
        }

        return totalCount;
    }

    /// <summary>
    /// Keeps drawing random shields until one matches the grade, so at least one shield of that
    /// grade must exist for the loop to end.
    /// </summary>
    public Shield GetRandomShield(ITEM_GRADE grade)
    {
        Shield randomItem = null;

        do
        {
            randomItem = listShield[Random.Range(0, listShield.Count)] as Shield;

        } while (randomItem.grade != grade);

        return randomItem;
    }

    public Armor GetRandomArmor(ITEM_GRADE grade)
    {
        Armor randomItem = null;

        do
        {
            randomItem = listArmor[Random.Range(0, listArmor.Count)] as Armor;

        } while (randomItem.grade != grade);

        return randomItem;
    }

    /// <summary>
    /// Appends "num|" to the saved chest string, the format GameManager.chestCount counts.
    /// isRefresh false skips the label update.
    /// </summary>
    public void AddChest(int chestNum, bool isRefresh = true)
    {
        string chestList = ObscuredPrefs.GetString("Chest", string.Empty);
        chestList += string.Format("{0}|", chestNum);

        ObscuredPrefs.SetString("Chest", chestList);

        if (isRefresh) UIManager.instance.SetChestText(true);
    }
}
