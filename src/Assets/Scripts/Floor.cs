/*
 * Builds and runs one floor of a tower. Initialize chooses sprites, spawns a line of pooled
 * minions, and adds named enemies, a chest or, on a top floor, a boss into listNamed. Outside
 * callers drive combat through SetMonsterAttack, StopMonsterAttack, PushMonster, PauseMonster and
 * ResumeMonster, which walk arrMonster and listNamed and act only on members whose currentHP is
 * above zero. The GetTarget methods pick the living enemy with the smallest world x, and IsClear
 * reports when both lines are dead. In PvP two floors run side by side: kills on one fill a gauge
 * that spawns a named on the other, and dead minions are recycled behind the line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Initialize and most other methods reach GameManager, PoolManager, DataManager, UIManager and
/// SoundManager through their instance fields, so those must exist before this component is used.
/// </summary>
public class Floor : MonoBehaviour
{
    /// <summary>
    /// When set, Initialize spawns a boss or a chest instead of a minion line, and SetParts picks
    /// sprites by tower alone instead of by tower and floor band.
    /// </summary>
    public bool isTop = false;

    /// <summary>
    /// Initialize and the constructor state leave both colliders off; only SetMonsterAttack
    /// switches them on.
    /// </summary>
    public BoxCollider2D col_Wall;
    public BoxCollider2D col_RightWall;

    /// <summary>
    /// Slid between the min and max target positions built in Start by SetBackgroundCoroutine,
    /// following the controller's x.
    /// </summary>
    public Transform ts_Wall;
    public Transform ts_Pillar;
    /// <summary>
    /// Parked at local x 4 with its collider off; MoveBarrierCoroutine activates it and drags it
    /// toward x -5.
    /// </summary>
    public Transform ts_Barrier;
    public SpriteRenderer sr_Barrier;
    /// <summary>
    /// Spawned in place of the barrier when BarrierBreak was called during a pass; the copy carries
    /// on moving and is destroyed 3 seconds later.
    /// </summary>
    public GameObject pref_BarrierBreak = null;

    public int[] arrNum;

    /// <summary>
    /// Indexed by the ids stored in the arrNamedNum tables, not by table position; the switch in
    /// AddNamed maps the same ids 0 to 6 to HP factors.
    /// </summary>
    [Header("Named Prefabs")]
    public GameObject[] arrPref_Named = null;
    /// <summary>
    /// One boss prefab per tower, indexed by towerCount.
    /// </summary>
    [Header("Boss")]
    public GameObject[] arrPref_Boss = null;
    public Transform ts_BossParent = null;

    /// <summary>
    /// Renderers that SetParts fills from the matching Sprite arrays below.
    /// </summary>
    [Header("Parts")]
    public SpriteRenderer[] arrSR_Bottom = null;
    public SpriteRenderer[] arrSR_Wall = null;
    public SpriteRenderer[] arrSR_WallTop = null;
    public SpriteRenderer[] arrSR_Pillar = null;
    public SpriteRenderer[] arrSR_Sky1 = null;
    public SpriteRenderer[] arrSR_Sky2 = null;
    public SpriteRenderer[] arrSR_Sky3 = null;
    public SpriteRenderer[] arrSR_Cloud = null;
    /// <summary>
    /// On a boss top floor only the entry whose index equals towerCount stays active; null entries
    /// are skipped.
    /// </summary>
    public GameObject[] arrObj_Ext = null;

    /// <summary>
    /// For ordinary floors each array holds three variants per tower, indexed towerCount * 3 +
    /// floor / 40; for example tower 1, floor 85 uses index 1 * 3 + 2 = 5. Clouds hold two per
    /// tower, and barriers one.
    /// </summary>
    [Header("Sprite")]
    public Sprite[] arrSprite_Bottom = null;
    public Sprite[] arrSprite_Wall = null;
    public Sprite[] arrSprite_WallTop = null;
    public Sprite[] arrSprite_Pillar = null;
    public Sprite[] arrSprite_Sky1 = null;
    public Sprite[] arrSprite_Sky2 = null;
    public Sprite[] arrSprite_Sky3 = null;
    public Sprite[] arrSprite_Cloud = null;
    public Sprite[] arrSprite_Barrier = null;

    /// <summary>
    /// Per-tower lists of named prefab ids allowed to spawn; listNamedNum[towerCount] picks one, so
    /// towerCount must be 0 to 4. Tower 2, for example, may spawn ids 0, 1, 2 and 4.
    /// </summary>
    private readonly int[] arrNamedNum_T1 = new int[3] { 0, 1, 2 };
    private readonly int[] arrNamedNum_T2 = new int[4] { 0, 1, 2, 3 };
    private readonly int[] arrNamedNum_T3 = new int[4] { 0, 1, 2, 4 };
    private readonly int[] arrNamedNum_T4 = new int[5] { 0, 1, 2, 4, 5 };
    private readonly int[] arrNamedNum_T5 = new int[5] { 0, 1, 2, 3, 6 };

    /// <summary>
    /// Filled in tower order by Start; AddNamed and AddNamedOutScreen read it.
    /// </summary>
    private List<int[]> listNamedNum = null;

    /// <summary>
    /// Zero-based floor index within the tower, so floorNum 19 is the twentieth floor.
    /// </summary>
    private int floorNum = 0;

    /// <summary>
    /// The minion line. Initialize reallocates it with monsterCount slots, DeleteMonster sets it to
    /// null, and in PvP RemoveMonsterCount replaces dead entries in place.
    /// </summary>
    public CharacterController[] arrMonster = null;
    /// <summary>
    /// Named enemies, chests and the boss together; chests go back to the "Chest" pool on teardown
    /// and the others are destroyed.
    /// </summary>
    public List<CharacterController> listNamed = null;

    private List<CharacterController> listDeadNamed = new List<CharacterController>();

    /// <summary>
    /// Both are derived from floorNum in Initialize and steer monster count, HP and what extras
    /// spawn.
    /// </summary>
    public bool isMiddleFloor = false;
    public bool isSaveFloor = false;

    private bool isAddedNamed = false;

    /// <summary>
    /// Set by SetMonsterAttack and cleared by StopMonsterAttack; while true Update ramps
    /// monsterMoveSpeed, and MoveBarrier only fires when it is true.
    /// </summary>
    public bool isEnemyAttacking = false;

    /// <summary>
    /// HP given to spawned minions. It restarts at monsterHP on each Initialize and in PvP grows by
    /// 2% per spawned minion; the other PvP floor also reads it to size its out-of-screen named.
    /// </summary>
    public float finalHP = 0f;

    /// <summary>
    /// 1 normally and 0 while PauseMonster is in effect; the barrier coroutine scales its progress
    /// by it.
    /// </summary>
    public float timeFactor = 1f;

    /// <summary>
    /// Grows by addMonsterMoveSpeed per second from 0 while attacking; with the defaults 1.08 per
    /// second it reaches 2 after about 1.85 seconds.
    /// </summary>
    public float monsterMoveSpeed = 0f;
    public float maxMonsterMoveSpeed = 2f;
    public float addMonsterMoveSpeed = 1.08f;

    /// <summary>
    /// Overwritten by Initialize: 50 in PvP, 54 on save floors, 36 on middle floors, 18 otherwise.
    /// </summary>
    public int monsterCount = 40;

    /// <summary>
    /// Initialize multiplies this by 1.5 on middle and save floors without resetting it first, so
    /// repeated calls on the same component compound it: 1 becomes 1.5, then 2.25.
    /// </summary>
    public float monsterHP = 1f;
    /// <summary>
    /// Spacing along x between consecutive minions in the line.
    /// </summary>
    public float monsterInterval = 0;

    /// <summary>
    /// Length of one barrier pass, measured in deltaTime scaled by timeFactor.
    /// </summary>
    public float barrierMoveTime = 0.2f;

    /// <summary>
    /// True on a save floor when the reached floor is at or beyond the stored "LastFloorCount";
    /// named on that floor get Upgrade and the extra chest is skipped.
    /// </summary>
    [HideInInspector]
    public bool isUpgradeNamed = false;

    /// <summary>
    /// Alive minions derived from the kill counter; 18 minions with 5 kills gives 13.
    /// </summary>
    public int currentMonsterCount
    {
        get { return arrMonster.Length - currentMonsterKillCount; }
    }
    /// <summary>
    /// Same derivation for listNamed, which also counts chests and the boss.
    /// </summary>
    public int currentNamedCount
    {
        get { return listNamed.Count - currentNamedKillCount; }
    }

    /// <summary>
    /// Passives rolled for Priest named on this floor. AddNamed resets it, and AddNamedOutScreen
    /// appends while avoiding duplicates.
    /// </summary>
    private List<NAMED_PASSIVE_SKILL> listNamedPassive = null;

    /// <summary>
    /// Built in Start by copying the current local positions and overriding only x.
    /// </summary>
    private Vector3 minWallTargetPos = Vector3.zero;
    private Vector3 maxWallTargetPos = Vector3.zero;
    private Vector3 minPillarTargetPos = Vector3.zero;
    private Vector3 maxPillarTargetPos = Vector3.zero;
    private Vector3 barrierOriginalPosition = Vector3.zero;

    /// <summary>
    /// Kept so a new SetMonsterAttack call can stop the previous coroutine before starting another.
    /// </summary>
    private IEnumerator iEnumeratorSetMonsterAttack = null;
    private Coroutine coroutine_Background = null;

    /// <summary>
    /// Cumulative PvP kill count that drives the gauge and the recycling threshold in
    /// RemoveMonsterCount.
    /// </summary>
    private int monsterKillCount = 0;

    /// <summary>
    /// Rearmost minion; PvP replacements are placed behind it and copy its velocity.
    /// </summary>
    private CharacterController lastMonster = null;
    /// <summary>
    /// Created only in PvP Initialize; holds dead minions waiting to be recycled, oldest first.
    /// </summary>
    private Queue<Monster> queue_DeadMonster = null;

    /// <summary>
    /// z offset for each out-of-screen named, incremented per spawn so each one gets its own depth.
    /// </summary>
    private float addNamedCount = 2;

    /// <summary>
    /// Must run before Initialize: AddNamed reads listNamedNum, and Initialize and
    /// SetBackgroundCoroutine read the wall and pillar targets set here.
    /// </summary>
    private void Start()
    {
        listNamedNum = new List<int[]>();
        listNamedNum.Add(arrNamedNum_T1);
        listNamedNum.Add(arrNamedNum_T2);
        listNamedNum.Add(arrNamedNum_T3);
        listNamedNum.Add(arrNamedNum_T4);
        listNamedNum.Add(arrNamedNum_T5);

        listDeadNamed = new List<CharacterController>();

        minWallTargetPos = ts_Wall.localPosition;
        maxWallTargetPos = ts_Wall.localPosition;
        minPillarTargetPos = ts_Pillar.localPosition;
        maxPillarTargetPos = ts_Pillar.localPosition;

        // The wall moves from x 0.52 to -0.44 and the pillar from 0.95 to -0.95 as the controller
        // moves right.
        minWallTargetPos.x = -0.44f;
        minPillarTargetPos.x = -0.95f;

        maxWallTargetPos.x = 0.52f;
        maxPillarTargetPos.x = 0.95f;

        dic_Monster = new Dictionary<string, GameObject>();

        // The barrier is hidden until a pass and its starting local position is recorded.
        ts_Barrier.gameObject.SetActive(false);
        barrierOriginalPosition = ts_Barrier.localPosition;
    }

    /// <summary>
    /// The ramp checks before adding, so the last step can overshoot: a speed of 1.99 plus a step
    /// of 0.02 ends at 2.01.
    /// </summary>
    private void Update()
    {
        if (isEnemyAttacking)
        {
            if (monsterMoveSpeed < maxMonsterMoveSpeed)
            {
                monsterMoveSpeed += addMonsterMoveSpeed * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// floorNum is stored first because SetParts indexes sprites by it.
    /// </summary>
    public void Initialize(bool isPossibleChest, int floorNum)
    {
        this.floorNum = floorNum;

        SetParts();

        // Both tests use the one-based floor: floorNum 19 gives 20, making it both a save and a
        // middle floor, while floorNum 9 gives 10, making it a middle floor only.
        isSaveFloor = (floorNum + 1) % 20 == 0;
        isMiddleFloor = (floorNum + 1) % 10 == 0;
        isUpgradeNamed = false;

        // PvP uses a fixed 50-minion line and needs the dead-monster queue used by
        // RemoveMonsterCount.
        if (GameManager.instance.isPvPMode)
        {
            monsterCount = 50;
            queue_DeadMonster = new Queue<Monster>();
        }
        else
        {
            if (isSaveFloor)
            {
                monsterCount = 54;
                monsterHP *= 1.5f;
                // Compares towerCount * 111 + floorNum with the stored "LastFloorCount", which
                // defaults to 0; at or beyond it, this save floor's named are upgraded.
                if (GameManager.instance.towerCount * 111 + floorNum >= ObscuredPrefs.GetInt("LastFloorCount", 0))
                {
                    isUpgradeNamed = true;
                }
            }
            else if (isMiddleFloor)
            {
                monsterCount = 36;
                // Inside this branch isMiddleFloor is true, so HP always grows by half here; in
                // the plain branch below both flags are false and the factor is 1.
                monsterHP *= isMiddleFloor || isSaveFloor ? 1.5f : 1f;
            }
            else
            {
                monsterCount = 18;
                monsterHP *= isMiddleFloor || isSaveFloor ? 1.5f : 1f;
            }
        }

        // The boss is created under ts_BossParent at local zero and put in listNamed so targeting,
        // attack and clear checks include it.
        if (isTop)
        {
            if (GameManager.instance.isBossEnable)
            {
                GameObject go = Instantiate(arrPref_Boss[GameManager.instance.towerCount], Vector3.up * 3000, Quaternion.identity, ts_BossParent);
                go.transform.localPosition = Vector3.zero;
                listNamed.Add(go.GetComponent<CharacterController>());

                for (int i = 0; i < arrObj_Ext.Length; i++)
                {
                    if (arrObj_Ext[i] != null)
                        arrObj_Ext[i].SetActive(i == GameManager.instance.towerCount);
                }
            }
        }
        else
        {
            // Ordinary floor: tear down the previous line, then spawn a fresh one.
            currentMonsterKillCount = 0;
            currentNamedKillCount = 0;

            // On the first call there is nothing to return. Otherwise each minion goes back to the
            // pool named by the part of its object name before the first '[', so a name like X[3]
            // returns to pool X.
            if (arrMonster == null)
            {
                arrMonster = new CharacterController[monsterCount];
                listNamed = new List<CharacterController>();
            }
            else
            {
                for (int i = 0; i < arrMonster.Length; i++)
                {
                    PoolManager.instance.DeactivateObject(
                        arrMonster[i].gameObject.name.Split('[')[0],
                        arrMonster[i].gameObject.name
                    );
                }
                arrMonster = new CharacterController[monsterCount];

                // Walks backwards; chests return to the "Chest" pool and every other entry is
                // destroyed.
                for (int i = listNamed.Count - 1; i >= 0; i--)
                {
                    if (listNamed[i].GetType() == typeof(Chest))
                    {
                        PoolManager.instance.DeactivateObject(
                            "Chest",
                            listNamed[i].gameObject.name
                        );
                    }
                    else
                    {
                        Destroy(listNamed[i].gameObject);
                    }
                }
                listNamed.Clear();
            }

            finalHP = monsterHP;

            for (int i = 0; i < monsterCount; i++)
            {
                Transform ts = null;
                // A 10% roll selects the "Monster2" pool and doubles that minion's HP.
                bool isCreateHighMonster = Random.value < 0.1f;
                if (isCreateHighMonster)
                {
                    ts = PoolManager.instance.ActivateObject("Monster2", transform);
                }
                else
                {
                    ts = PoolManager.instance.ActivateObject("Monster", transform);
                }
                ts.localPosition = new Vector3(3.5f + monsterInterval * i, 0f, 0f);

                CharacterController monster = ts.GetComponent<CharacterController>();

                ((Monster)monster).isHighMonster = isCreateHighMonster;
                ((Monster)monster).myFloorNum = floorNum;

                if (GameManager.instance.isPvPMode)
                {
                    // In PvP each minion gets 2% more than the previous one: starting from 100 the
                    // first has 102 and the second 104.04.
                    finalHP += finalHP * 0.02f;
                }
                monster.hp = finalHP * (isCreateHighMonster ? 2 : 1);
                arrMonster[i] = monster;

                // In PvP, floorNum 1 marks this floor's minions as belonging to the AI side.
                if (GameManager.instance.isPvPMode && floorNum == 1)
                {
                    arrMonster[i].isInAIFloor = true;
                }
                monster.currentFloor = this;

                lastMonster = monster;
            }
        }

        // The barrier is reset to its parked spot with collider off so it cannot hit anything
        // before a pass.
        ts_Barrier.localPosition = new Vector3(4, 0, 0);
        ts_Barrier.GetComponent<Collider2D>().enabled = false;

        currentMonsterKillCount = 0;
        currentNamedKillCount = 0;

        // Walls stay passable until SetMonsterAttack enables them.
        col_Wall.enabled = false;
        col_RightWall.enabled = false;

        ts_Wall.localPosition = maxWallTargetPos;
        ts_Pillar.localPosition = maxPillarTargetPos;

        // On tower 0's first ten floors the threshold is 1 plus boxBonus; elsewhere it is 0.3 plus
        // boxBonus, so a bonus of 0.1 gives roughly a 40% chance.
        if (isPossibleChest)
        {
            if (GameManager.instance.towerCount == 0 && floorNum < 10)
            {
                isChestFloor = Random.value < 1f + GameManager.instance.playerController.boxBonus;
            }
            else
            {
                isChestFloor = Random.value < 0.3f + GameManager.instance.playerController.boxBonus;
            }
        }
        else
        {
            isChestFloor = false;
        }

        // A chest left from the previous layout goes back to the pool before new extras are added.
        if (chest != null)
        {
            PoolManager.instance.DeactivateObject(
                "Chest",
                chest.gameObject.name
            );
            chest = null;
        }

        // On a top floor every listNamed entry gets monsterHP and is initialized; when bosses are
        // disabled the list is empty here and AddChest sets up its own chest HP afterwards.
        if (isTop)
        {
            for (int i = 0; i < listNamed.Count; i++)
            {
                listNamed[i].hp = monsterHP;

                listNamed[i].Initialize();
            }
            if (!GameManager.instance.isBossEnable)
            {
                AddChest();
            }
        }
        else
        {
            for (int i = 0; i < monsterCount; i++)
            {
                // Final line positions start at x 1.5 and step by monsterInterval; Initialize on
                // each minion runs after placement.
                arrMonster[i].transform.localPosition = new Vector3(1.5f + monsterInterval * i, 0, 0);

                arrMonster[i].Initialize();
            }

            for (int i = listNamed.Count - 1; i >= 0; i--)
            {
                if (listNamed[i].GetType() == typeof(Chest))
                {
                    PoolManager.instance.DeactivateObject(
                        "Chest",
                        listNamed[i].gameObject.name
                    );
                }
                else
                {
                    Destroy(listNamed[i].gameObject);
                }
            }
            listNamed.Clear();
        }

        // Extras for ordinary non-PvP floors: a plain floor with the chest flag gets only a chest;
        // every other floor gets named enemies. For tower 1, floorNum 19 without upgrade, that is
        // AddNamed, out-of-screen named at delays 3 and 6, then a chest.
        if (!isTop && !GameManager.instance.isPvPMode)
        {
            if (!isMiddleFloor && !isSaveFloor && isChestFloor)
            {
                AddChest();
            }
            else
            {
                chest = null;
                AddNamed();
                if (isMiddleFloor || isSaveFloor)
                {
                    // Tower 0's first middle floor gets no extra out-of-screen named.
                    if (GameManager.instance.towerCount == 0 && floorNum == 9)
                    {

                    }
                    else
                    {
                        StartCoroutine(AddNamedOutScreen(3));
                    }
                }
                if (isSaveFloor)
                {
                    // Tower 0's first save floor gets no second extra named.
                    if (GameManager.instance.towerCount == 0 && floorNum == 19)
                    {

                    }
                    else
                    {
                        StartCoroutine(AddNamedOutScreen(6));
                    }
                }

                isAddedNamed = true;

                // Upgraded save floors get no chest.
                if ((isMiddleFloor || isSaveFloor) && !isUpgradeNamed)
                {
                    AddChest();
                }
            }
        }

        isAddedNamed = false;
    }

    /// <summary>
    /// Same teardown as Initialize, but leaves arrMonster null so the next Initialize allocates a
    /// fresh line; methods that loop over arrMonster need Initialize to run first.
    /// </summary>
    public void DeleteMonster()
    {
        for (int i = 0; i < arrMonster.Length; i++)
        {
            PoolManager.instance.DeactivateObject(
                arrMonster[i].gameObject.name.Split('[')[0],
                arrMonster[i].gameObject.name
            );
        }
        arrMonster = null;

        for (int i = listNamed.Count - 1; i >= 0; i--)
        {
            if (listNamed[i].GetType() == typeof(Chest))
            {
                PoolManager.instance.DeactivateObject(
                    "Chest",
                    listNamed[i].gameObject.name
                );
            }
            else
            {
                Destroy(listNamed[i].gameObject);
            }
        }
        listNamed.Clear();

        chest = null;
    }

    /// <summary>
    /// Top floors index sprites by towerCount; clouds use two sprites per tower, so tower 2 gets
    /// clouds 4 and 5, and tower 4 sets only the first cloud.
    /// </summary>
    public void SetParts()
    {
        if (isTop)
        {
            for (int i = 0; i < arrSR_Bottom.Length; i++)
            {
                arrSR_Bottom[i].sprite = arrSprite_Bottom[GameManager.instance.towerCount];
            }

            for (int i = 0; i < arrSR_Wall.Length; i++)
            {
                arrSR_Wall[i].sprite = arrSprite_Wall[GameManager.instance.towerCount];
            }

            for (int i = 0; i < arrSR_Sky1.Length; i++)
            {
                arrSR_Sky1[i].sprite = arrSprite_Sky1[GameManager.instance.towerCount];
            }

            for (int i = 0; i < arrSR_Sky2.Length; i++)
            {
                arrSR_Sky2[i].sprite = arrSprite_Sky2[GameManager.instance.towerCount];
            }

            for (int i = 0; i < arrSR_Sky3.Length; i++)
            {
                arrSR_Sky3[i].sprite = arrSprite_Sky3[GameManager.instance.towerCount];
            }

            arrSR_Cloud[0].sprite = arrSprite_Cloud[GameManager.instance.towerCount * 2];
            if (GameManager.instance.towerCount != 4)
            {
                arrSR_Cloud[1].sprite = arrSprite_Cloud[GameManager.instance.towerCount * 2 + 1];
            }
        }
        else
        {
            // PvP takes the floor band from GameManager's floorCount instead of floorNum, so the
            // visuals follow the match's progress.
            if (GameManager.instance.isPvPMode)
            {
                for (int i = 0; i < arrSR_Bottom.Length; i++)
                {
                    arrSR_Bottom[i].sprite = arrSprite_Bottom[GameManager.instance.towerCount * 3 + (GameManager.instance.floorCount / 40)];
                }

                for (int i = 0; i < arrSR_Wall.Length; i++)
                {
                    arrSR_Wall[i].sprite = arrSprite_Wall[GameManager.instance.towerCount * 3 + (GameManager.instance.floorCount / 40)];
                }

                for (int i = 0; i < arrSR_Pillar.Length; i++)
                {
                    arrSR_Pillar[i].sprite = arrSprite_Pillar[GameManager.instance.towerCount * 3 + (GameManager.instance.floorCount / 40)];
                }

                for (int i = 0; i < arrSR_WallTop.Length; i++)
                {
                    arrSR_WallTop[i].sprite = arrSprite_WallTop[GameManager.instance.towerCount * 3 + (GameManager.instance.floorCount / 40)];
                }

                sr_Barrier.sprite = arrSprite_Barrier[GameManager.instance.towerCount];
            }
            else
            {
                for (int i = 0; i < arrSR_Bottom.Length; i++)
                {
                    arrSR_Bottom[i].sprite = arrSprite_Bottom[GameManager.instance.towerCount * 3 + (floorNum / 40)];
                }

                for (int i = 0; i < arrSR_Wall.Length; i++)
                {
                    arrSR_Wall[i].sprite = arrSprite_Wall[GameManager.instance.towerCount * 3 + (floorNum / 40)];
                }

                for (int i = 0; i < arrSR_Pillar.Length; i++)
                {
                    arrSR_Pillar[i].sprite = arrSprite_Pillar[GameManager.instance.towerCount * 3 + (floorNum / 40)];
                }

                for (int i = 0; i < arrSR_WallTop.Length; i++)
                {
                    arrSR_WallTop[i].sprite = arrSprite_WallTop[GameManager.instance.towerCount * 3 + (floorNum / 40)];
                }

                sr_Barrier.sprite = arrSprite_Barrier[GameManager.instance.towerCount];
            }
        }
    }

    /// <summary>
    /// In PvP the attack is skipped once either side has no HP; otherwise it is skipped when the
    /// floor is clear or the player is dead.
    /// </summary>
    public void SetMonsterAttack(float delayTime = 0)
    {
        if (GameManager.instance.isPvPMode)
        {
            if (GameManager.instance.aiController.currentHP <= 0f)
            {
                return;
            }
            if (GameManager.instance.playerController.currentHP <= 0f)
            {
                return;
            }
        }
        else
        {
            if (IsClear())
            {
                return;
            }
            if (GameManager.instance.playerController.currentHP <= 0)
            {
                return;
            }
        }

        isEnemyAttacking = true;
        col_RightWall.enabled = true;
        col_Wall.enabled = true;

        // Stopping the running coroutine keeps two coroutines from issuing SetAttack to the same
        // line.
        if (iEnumeratorSetMonsterAttack != null)
        {
            StopCoroutine(iEnumeratorSetMonsterAttack);
        }
        iEnumeratorSetMonsterAttack = SetMonsterAttackCoroutine(delayTime);
        StartCoroutine(iEnumeratorSetMonsterAttack);

        // Pets at indexes 3 and 4 of both controllers are enabled, so each arrPet needs at least
        // five entries.
        GameManager.instance.playerController.arrPet[3].isAttackEnable = true;
        GameManager.instance.playerController.arrPet[4].isAttackEnable = true;
        GameManager.instance.aiController.arrPet[3].isAttackEnable = true;
        GameManager.instance.aiController.arrPet[4].isAttackEnable = true;
    }

    /// <summary>
    /// Tower 0 floors below 10 get no named. Below floor 20 in tower 0, index 2 of the id table is
    /// rerolled away; in tower 0 that is id 2. The named is spawned at local (2.5, 0, 1).
    /// </summary>
    public void AddNamed()
    {
        if (GameManager.instance.towerCount == 0 && floorNum < 10)
        {
            return;
        }

        int nextNamedNum = Random.Range(0, listNamedNum[GameManager.instance.towerCount].Length);
        if ((GameManager.instance.towerCount == 0 && floorNum < 20))
        {
            while (nextNamedNum == 2)
            {
                nextNamedNum = Random.Range(0, listNamedNum[GameManager.instance.towerCount].Length);
            }
        }

        Transform namedTF = Instantiate(arrPref_Named[listNamedNum[GameManager.instance.towerCount][nextNamedNum]], Vector3.zero, Quaternion.identity, transform).transform;
        namedTF.localPosition = new Vector3(2.5f, 0, 1);

        CharacterController named = namedTF.GetComponent<CharacterController>();
        named.currentFloor = this;

        listNamed.Add(named);

        float hpFactor = 0;
        // HP factor is chosen by prefab id; an id outside 0 to 6 leaves the factor at 0.
        switch (listNamedNum[GameManager.instance.towerCount][nextNamedNum])
        {
            case 0:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_GOLAM;
                break;
            case 1:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_PRIEST;
                break;
            case 2:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_ASSASSIN;
                break;
            case 3:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_ARCHER;
                break;
            case 4:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_BOMBER;
                break;
            case 5:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_ARTLLERY;
                break;
            case 6:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_CHARGER;
                break;
        }
        listNamed[listNamed.Count - 1].hp = monsterHP * hpFactor;

        // Upgrade applies only on upgraded save floors and needs the named to be a Monster.
        if (isSaveFloor && isUpgradeNamed)
        {
            ((Monster)named).Upgrade();
        }

        // Sends Initialize to the named and all its children; components without the method are
        // ignored.
        listNamed[listNamed.Count - 1].BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);

        // Passives restart with each AddNamed. A Priest, detected by its object name, gets a
        // random value 1, 2 or 3, because the upper bound of the integer Random.Range is
        // exclusive.
        listNamedPassive = new List<NAMED_PASSIVE_SKILL>();
        if (namedTF.gameObject.name.Contains("Priest"))
        {
            int roll = Random.Range(1, 4);
            ((Named)named).passive.Add((NAMED_PASSIVE_SKILL)roll);
            listNamedPassive.Add((NAMED_PASSIVE_SKILL)roll);
        }
    }

    private Dictionary<string, GameObject> dic_Monster = null;

    private int currentMonsterKillCount = 0;
    private int currentNamedKillCount = 0;

    public bool isChestFloor = false;

    [HideInInspector]
    public Chest chest = null;

    /// <summary>
    /// There is no yield before the final yield break, so the whole spawn runs at once inside
    /// StartCoroutine; delayTime only shifts the spawn x. In PvP it is called with 0 from
    /// RemoveMonsterCount on the opposite floor.
    /// </summary>
    private IEnumerator AddNamedOutScreen(float delayTime)
    {
        int nextNamedNum = Random.Range(0, listNamedNum[GameManager.instance.towerCount].Length);
        if (!GameManager.instance.isPvPMode && (GameManager.instance.towerCount == 0 && floorNum < 20))
        {
            while (nextNamedNum == 2)
            {
                nextNamedNum = Random.Range(0, listNamedNum[GameManager.instance.towerCount].Length);
            }
        }

        if (listNamedPassive == null)
        {
            listNamedPassive = new List<NAMED_PASSIVE_SKILL>();
        }

        // With more than two passives recorded, index 1 is rerolled away; the distinct-roll loop
        // at the end draws from only three values.
        if (listNamedPassive.Count > 2)
        {
            while (nextNamedNum == 1)
            {
                nextNamedNum = Random.Range(0, listNamedNum[GameManager.instance.towerCount].Length);
            }
        }

        Transform namedTF = Instantiate(arrPref_Named[listNamedNum[GameManager.instance.towerCount][nextNamedNum]], Vector3.zero, Quaternion.identity, transform).transform;
        // x is 4 plus 0.3 per unit of delay, so a delay of 6 places it at 5.8; z takes the counter
        // and then increments it.
        namedTF.localPosition = new Vector3(4 + delayTime * 0.3f, 0, addNamedCount++);

        CharacterController named = namedTF.GetComponent<CharacterController>();
        named.currentFloor = this;

        listNamed.Add(named);

        float hpFactor = 0;
        switch (listNamedNum[GameManager.instance.towerCount][nextNamedNum])
        {
            case 0:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_GOLAM;
                break;
            case 1:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_PRIEST;
                break;
            case 2:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_ASSASSIN;
                break;
            case 3:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_ARCHER;
                break;
            case 4:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_BOMBER;
                break;
            case 5:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_ARTLLERY;
                break;
            case 6:
                hpFactor = DataManager.instance.NAMED_HP_FACTOR_CHARGER;
                break;
        }

        // In PvP, HP comes from the opposite floor's finalHP, so a named sent by the AI side
        // scales with the player floor's minion HP and the reverse.
        if (GameManager.instance.isPvPMode)
        {
            float hp = finalHP;
            if (this == GameManager.instance.pvpPlayerFloor)
            {
                hp = GameManager.instance.pvpAIFloor.finalHP;
            }
            else if (this == GameManager.instance.pvpAIFloor)
            {
                hp = GameManager.instance.pvpPlayerFloor.finalHP;
            }
            listNamed[listNamed.Count - 1].hp = hp * hpFactor;
        }
        else
        {
            listNamed[listNamed.Count - 1].hp = monsterHP * hpFactor;
        }
        listNamed[listNamed.Count - 1].currentFloor = this;

        listNamed[listNamed.Count - 1].BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);

        // The roll is retried until it differs from every passive already recorded on this floor.
        if (namedTF.gameObject.name.Contains("Priest"))
        {
            int roll = Random.Range(1, 4);
            while (listNamedPassive.Contains((NAMED_PASSIVE_SKILL)roll))
            {
                roll = Random.Range(1, 4);
            }
            ((Named)named).passive.Add((NAMED_PASSIVE_SKILL)roll);
            listNamedPassive.Add((NAMED_PASSIVE_SKILL)roll);
        }
        // PvP named join the fight at once instead of waiting for SetMonsterAttack.
        if (GameManager.instance.isPvPMode)
        {
            named.SetAttack();
            yield break;
        }
    }

    /// <summary>
    /// Pooled chest at local (2, -0.02, 5) with monsterHP times the chest factor. It is added to
    /// listNamed so clear checks wait for it, and it is also stored in chest for teardown.
    /// </summary>
    public void AddChest()
    {
        Transform chestTF = PoolManager.instance.ActivateObject("Chest", transform);
        chestTF.localPosition = new Vector3(2, -0.02f, 5);
        listNamed.Add(chestTF.GetComponent<CharacterController>());

        listNamed[listNamed.Count - 1].hp = monsterHP * DataManager.instance.NAMED_HP_FACTOR_CHEST;
        listNamed[listNamed.Count - 1].Initialize();

        chest = chestTF.GetComponent<Chest>();
        chest.Initialize();
    }

    #region 몬스터 컨트롤

    /// <summary>
    /// After the optional delay, alive minions then alive named receive SetAttack once.
    /// </summary>
    private IEnumerator SetMonsterAttackCoroutine(float delayTime = 0)
    {
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }

        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i].currentHP > 0)
            {
                arrMonster[i].SetAttack();
            }
        }

        for (int i = 0; i < listNamed.Count; i++)
        {
            if (listNamed[i].currentHP > 0)
            {
                listNamed[i].SetAttack();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Alive minions are lined up in array order from half a unit right of the player, or of the AI
    /// on the PvP AI floor: with the player at x 0 they stop at 0.5, 1.0, 1.5, skipping dead ones.
    /// Named keep their x unless they are left of that anchor.
    /// </summary>
    public void StopMonsterAttack()
    {
        isEnemyAttacking = false;
        int count = 0;
        monsterMoveSpeed = 0;

        Vector3 firstStopPos = Vector3.zero;

        if (GameManager.instance.isPvPMode && GameManager.instance.pvpAIFloor == this)
        {
            firstStopPos = GameManager.instance.aiController.transform.position + Vector3.right * 0.5f;
        }
        else
        {
            firstStopPos = GameManager.instance.playerController.transform.position + Vector3.right * 0.5f;
        }

        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i].currentHP > 0)
            {
                float dx = 0.5f * count;
                arrMonster[i].Stop(firstStopPos + Vector3.right * dx);
                count++;
            }
        }

        for (int i = 0; i < listNamed.Count; i++)
        {
            if (listNamed[i].currentHP > 0)
            {
                Vector3 stopPos = listNamed[i].transform.position;
                if (stopPos.x < firstStopPos.x)
                {
                    stopPos.x = firstStopPos.x;
                }
                listNamed[i].Stop(stopPos);
            }
        }
    }

    /// <summary>
    /// Picks the active, living enemy with the smallest world x. Named are scanned first and the
    /// comparison is strict, so a named wins a tie. Returns null when nothing qualifies.
    /// </summary>
    public CharacterController GetTarget()
    {
        CharacterController controller = null;
        float dist = float.MaxValue;

        for (int i = 0; i < listNamed.Count; i++)
        {
            if (listNamed[i].gameObject.activeSelf && listNamed[i].currentHP > 0)
            {
                if (listNamed[i].transform.position.x < dist)
                {
                    dist = listNamed[i].transform.position.x;
                    controller = listNamed[i];
                }
            }
        }

        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i].gameObject.activeSelf && arrMonster[i].currentHP > 0)
            {
                if (arrMonster[i].transform.position.x < dist)
                {
                    dist = arrMonster[i].transform.position.x;
                    controller = arrMonster[i];
                }
            }
        }
        return controller;
    }

    /// <summary>
    /// Same scan excluding GetTarget's result; returns null when fewer than two enemies qualify.
    /// </summary>
    public CharacterController GetSecondTarget()
    {
        CharacterController controller = null;
        CharacterController first = GetTarget();
        float dist = float.MaxValue;

        for (int i = 0; i < listNamed.Count; i++)
        {
            if (listNamed[i] != first && listNamed[i].gameObject.activeSelf && listNamed[i].currentHP > 0)
            {
                if (listNamed[i].transform.position.x < dist)
                {
                    dist = listNamed[i].transform.position.x;
                    controller = listNamed[i];
                }
            }
        }

        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i] != first && arrMonster[i].gameObject.activeSelf && arrMonster[i].currentHP > 0)
            {
                if (arrMonster[i].transform.position.x < dist)
                {
                    dist = arrMonster[i].transform.position.x;
                    controller = arrMonster[i];
                }
            }
        }
        return controller;
    }

    /// <summary>
    /// Empty lines count as dead, so a floor with no enemies is clear.
    /// </summary>
    public bool IsClear()
    {
        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i].currentHP > 0) return false;
        }

        for (int i = 0; i < listNamed.Count; i++)
        {
            if (listNamed[i].currentHP > 0) return false;
        }
        return true;
    }

    public bool IsClearMonsterLine()
    {
        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i].currentHP > 0) return false;
        }
        return true;
    }

    public bool IsClearNamedLine()
    {
        for (int i = 0; i < listNamed.Count; i++)
        {
            if (listNamed[i].currentHP > 0) return false;
        }
        return true;
    }

    /// <summary>
    /// Minions only; null when no active minion is alive.
    /// </summary>
    public CharacterController GetTargetMonster()
    {
        CharacterController controller = null;
        float dist = float.MaxValue;

        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i].gameObject.activeSelf && arrMonster[i].currentHP > 0)
            {
                if (arrMonster[i].transform.position.x < dist)
                {
                    dist = arrMonster[i].transform.position.x;
                    controller = arrMonster[i];
                }
            }
        }
        return controller;
    }

    /// <summary>
    /// StartCoroutine on an inactive object fails in Unity, so the restart is only attempted when
    /// the floor is active in the hierarchy.
    /// </summary>
    public void SetBackground()
    {
        if (coroutine_Background != null)
        {
            StopCoroutine(coroutine_Background);
        }

        if (gameObject.activeInHierarchy)
            coroutine_Background = StartCoroutine(SetBackgroundCoroutine());
    }

    /// <summary>
    /// The lerp factor is (x + 4) / 8 and Lerp clamps it: x -4 leaves the max positions and x 4
    /// reaches the min. At x 0 the wall sits at 0.04 and the pillar at 0.
    /// </summary>
    private IEnumerator SetBackgroundCoroutine()
    {
        ts_Wall.localPosition = maxWallTargetPos;
        ts_Pillar.localPosition = maxPillarTargetPos;

        // A barrier pass is attempted every 8 to 15 seconds, drawn again after each pass, and only
        // while the floor is not clear.
        float barrierWaitTime = Random.Range(8f, 15f);
        float t = 0f;

        // Runs while this floor is GameManager's current floor or the PvP AI floor; the AI floor
        // follows the AI controller instead of the player.
        while (GameManager.instance.currentFloor == this || (GameManager.instance.pvpAIFloor == this))
        {
            if (GameManager.instance.pvpAIFloor == this)
            {
                ts_Wall.localPosition = Vector3.Lerp(maxWallTargetPos, minWallTargetPos, (GameManager.instance.aiController.transform.position.x + 4) / 8f);
                ts_Pillar.localPosition = Vector3.Lerp(maxPillarTargetPos, minPillarTargetPos, (GameManager.instance.aiController.transform.position.x + 4) / 8f);
            }
            else
            {
                ts_Wall.localPosition = Vector3.Lerp(maxWallTargetPos, minWallTargetPos, (GameManager.instance.playerController.transform.position.x + 4) / 8f);
                ts_Pillar.localPosition = Vector3.Lerp(maxPillarTargetPos, minPillarTargetPos, (GameManager.instance.playerController.transform.position.x + 4) / 8f);
            }

            t += Time.deltaTime;
            if (t >= barrierWaitTime && !IsClear())
            {
                t = 0f;
                barrierWaitTime = Random.Range(8f, 15f);

                MoveBarrier();
            }
            yield return null;
        }
    }

    private IEnumerator iEnumeratorBarrierMove = null;

    /// <summary>
    /// Named within 1.2 units in x of the relevant controller are pushed. The minion line is pushed
    /// as a whole when its front minion is that close, or when isDirectAttackNamed, which holds the
    /// last named checked, is true. A front minion at x 1.0 with the player at 0 gives 1.0, so the
    /// line is pushed.
    /// </summary>
    public void PushMonster(bool isAttackAgain = true, bool isHitPvP = false, float pushDistanceFactor = 1)
    {
        bool isDirectAttackNamed = false;
        for (int i = 0; i < listNamed.Count; i++)
        {
            if (GameManager.instance.pvpAIFloor != null && GameManager.instance.pvpAIFloor == this)
            {
                isDirectAttackNamed = (listNamed[i].transform.position.x - GameManager.instance.aiController.transform.position.x) < 1.2f;
            }
            else
            {
                isDirectAttackNamed = (listNamed[i].transform.position.x - GameManager.instance.playerController.transform.position.x) < 1.2f;
            }
            if (listNamed[i].currentHP > 0 && isDirectAttackNamed)
            {
                listNamed[i].Push(isAttackAgain, isHitPvP, pushDistanceFactor);
            }
        }

        if (!IsClearMonsterLine())
        {
            bool isDirectAttackMinion = false;

            if (GameManager.instance.pvpAIFloor != null && GameManager.instance.pvpAIFloor == this)
            {
                isDirectAttackMinion = (GetTargetMonster().transform.position.x - GameManager.instance.aiController.transform.position.x) < 1.2f;
            }
            else
            {
                isDirectAttackMinion = (GetTargetMonster().transform.position.x - GameManager.instance.playerController.transform.position.x) < 1.2f;
            }

            if (isDirectAttackMinion || isDirectAttackNamed)
                for (int i = 0; i < arrMonster.Length; i++)
                {
                    if (arrMonster[i].currentHP > 0)
                    {
                        arrMonster[i].Push(isAttackAgain, isHitPvP, pushDistanceFactor);
                    }
                }
        }
    }

    /// <summary>
    /// In PvP the gauge shows kills modulo 10, and every tenth kill spawns an out-of-screen named
    /// on the other floor: the 20th kill gives Repeat(20, 10) = 0. Kills on the AI floor feed the
    /// player floor's spawn and the reverse.
    /// </summary>
    public void RemoveMonsterCount(bool isNamed = false)
    {
        if (GameManager.instance.isPvPMode)
        {
            monsterKillCount++;
            float PvPMonsterKillCount = Mathf.Repeat(monsterKillCount, 10);
            if (GameManager.instance.pvpAIFloor == this)
            {
                UIManager.instance.ingame_PvP.SetGuage(true, PvPMonsterKillCount, 10f);
                if (PvPMonsterKillCount == 0)
                {
                    UIManager.instance.ingame_PvP.ani_Spawn_PlayerFloor.SetTrigger("Spawn");
                    UIManager.instance.ingame_PvP.ani_Icon_Named.SetTrigger("BBoing");
                    GameManager.instance.pvpPlayerFloor.StartCoroutine(GameManager.instance.pvpPlayerFloor.AddNamedOutScreen(0));
                    SoundManager.instance.Play("ui_pvp_fullguage");
                }
            }
            else
            {
                UIManager.instance.ingame_PvP.SetGuage(false, PvPMonsterKillCount, 10f);
                if (PvPMonsterKillCount == 0)
                {
                    UIManager.instance.ingame_PvP.ani_Spawn_AIFloor.SetTrigger("Spawn");
                    UIManager.instance.ingame_PvP.ani_Icon_Named.SetTrigger("BBoing");
                    GameManager.instance.pvpAIFloor.StartCoroutine(GameManager.instance.pvpAIFloor.AddNamedOutScreen(0));
                    SoundManager.instance.Play("ui_pvp_fullguage");
                }
            }

            // One dead minion not already queued is enqueued per call.
            for (int i = 0; i < arrMonster.Length; i++)
            {
                if (arrMonster[i].currentHP <= 0 && !queue_DeadMonster.Contains((Monster)arrMonster[i]))
                {
                    queue_DeadMonster.Enqueue((Monster)arrMonster[i]);
                    break;
                }
            }

            // From the 30th kill on, each call recycles the oldest dead minion into its slot. The
            // new minion is rolled like in Initialize, placed behind lastMonster using its world x
            // as a local x, given 2% more HP, handed lastMonster's velocity, and set attacking.
            if (monsterKillCount >= 30 && queue_DeadMonster.Count > 0)
            {
                Monster deadMonster = queue_DeadMonster.Dequeue();

                for (int i = 0; i < arrMonster.Length; i++)
                {
                    if (deadMonster == arrMonster[i])
                    {
                        if (deadMonster.isHighMonster)
                        {
                            PoolManager.instance.DeactivateObject(
                                "Monster2",
                                deadMonster.gameObject.name
                            );
                        }
                        else
                        {
                            PoolManager.instance.DeactivateObject(
                                "Monster",
                                deadMonster.gameObject.name
                            );
                        }

                        Transform ts = null;
                        bool isCreateHighMonster = Random.value < 0.1f;
                        if (isCreateHighMonster)
                        {
                            ts = PoolManager.instance.ActivateObject("Monster2", transform);
                        }
                        else
                        {
                            ts = PoolManager.instance.ActivateObject("Monster", transform);
                        }

                        ts.localPosition = new Vector3(lastMonster.transform.position.x + monsterInterval, 0f, 0f);

                        CharacterController monster = ts.GetComponent<CharacterController>();

                        finalHP += finalHP * 0.02f;
                        monster.hp = finalHP * (isCreateHighMonster ? 2 : 1);
                        arrMonster[i] = monster;

                        if (GameManager.instance.isPvPMode && floorNum == 1)
                        {
                            arrMonster[i].isInAIFloor = true;
                        }

                        monster.currentFloor = this;
                        monster.Initialize();
                        monster.rb.velocity = lastMonster.rb.velocity;
                        monster.SetAttack();
                        lastMonster = arrMonster[i];
                        break;
                    }
                }
            }
        }
        else
        {
            // Outside PvP the kill counter is also the UI icon index. The coroutine gets the value
            // before the post-increment, so the icon arrays need at least as many entries as there
            // are minions or named.
            if (isNamed)
            {
                StartCoroutine(RemoveMonsterCountCoroutine(isNamed, currentNamedKillCount));
                UIManager.instance.arrObj_InGameNamed[currentNamedKillCount++].SetTrigger("Kill");
            }
            else
            {
                StartCoroutine(RemoveMonsterCountCoroutine(isNamed, currentMonsterKillCount));
                UIManager.instance.arrObj_InGameMinion[currentMonsterKillCount++].SetTrigger("Kill");
            }
        }
    }

    /// <summary>
    /// The icon animates "Kill", then "Reverse" 0.3 seconds later, and is hidden 0.25 seconds after
    /// that.
    /// </summary>
    private IEnumerator RemoveMonsterCountCoroutine(bool isNamed, int num)
    {
        yield return new WaitForSeconds(0.3f);
        if (isNamed)
        {
            UIManager.instance.arrObj_InGameNamed[num].SetTrigger("Reverse");
            yield return new WaitForSeconds(0.25f);
            UIManager.instance.arrObj_InGameNamed[num].gameObject.SetActive(false);
        }
        else
        {
            UIManager.instance.arrObj_InGameMinion[num].SetTrigger("Reverse");
            yield return new WaitForSeconds(0.25f);
            UIManager.instance.arrObj_InGameMinion[num].gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Sets timeFactor to 0 and shows the white or dark overlay unless isShowBlind is false; dead
    /// enemies are not paused.
    /// </summary>
    public void PauseMonster(bool isWhite = false, bool isShowBlind = true)
    {
        timeFactor = 0f;
        if (isShowBlind)
        {
            if (isWhite)
            {
                GameManager.instance.currentTower.obj_BlindWhite.SetActive(true);
            }
            else
            {
                GameManager.instance.currentTower.obj_Blind.SetActive(true);
            }
        }
        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i].currentHP > 0)
            {
                arrMonster[i].Pause();
            }
        }
        for (int i = 0; i < listNamed.Count; i++)
        {
            if (listNamed[i].currentHP > 0)
            {
                listNamed[i].Pause();
            }
        }
    }

    /// <summary>
    /// Both overlays are hidden whichever one PauseMonster showed.
    /// </summary>
    public void ResumeMonster()
    {
        timeFactor = 1f;
        GameManager.instance.currentTower.obj_Blind.SetActive(false);
        GameManager.instance.currentTower.obj_BlindWhite.SetActive(false);
        for (int i = 0; i < arrMonster.Length; i++)
        {
            if (arrMonster[i].currentHP > 0)
            {
                arrMonster[i].Resume();
            }
        }
        for (int i = 0; i < listNamed.Count; i++)
        {
            if (listNamed[i].currentHP > 0)
            {
                listNamed[i].Resume();
            }
        }
    }

    /// <summary>
    /// Requires the "Tutorial2" preference to be set and PvP to be off, then minions alive, the
    /// floor unpaused and attacking; any running pass is restarted.
    /// </summary>
    public void MoveBarrier()
    {
        if (!ObscuredPrefs.GetBool("Tutorial2", false) || GameManager.instance.isPvPMode) return;

        if (!IsClearMonsterLine() && timeFactor > 0f && isEnemyAttacking)
        {
            if (iEnumeratorBarrierMove != null)
            {
                StopCoroutine(iEnumeratorBarrierMove);
            }
            iEnumeratorBarrierMove = MoveBarrierCoroutine();
            StartCoroutine(iEnumeratorBarrierMove);
        }
    }

    /// <summary>
    /// Lerp with a factor of deltaTime moves the barrier a fraction of the remaining distance per
    /// frame, so it slows down as it nears x -5. The loop ends when scaled time reaches
    /// barrierMoveTime, when GameManager's current floor is clear, or when the player is dead.
    /// While paused it only yields and t does not advance.
    /// </summary>
    private IEnumerator MoveBarrierCoroutine()
    {
        Transform targetTs = ts_Barrier;

        ts_Barrier.gameObject.SetActive(true);
        ts_Barrier.GetComponent<Collider2D>().enabled = true;

        Vector3 startPos = ts_Barrier.localPosition;
        startPos.x = 4f;
        Vector3 targetPos = ts_Barrier.localPosition;
        targetPos.x = -5f;

        float t = 0;

        SoundManager.instance.Play("tower_barrier");

        while (t < barrierMoveTime)
        {
            if (GameManager.instance.currentFloor.IsClear() || GameManager.instance.playerController.currentHP <= 0f)
            {
                break;
            }
            else if (timeFactor == 0f)
            {
                yield return null;
            }
            else
            {
                // On a break the barrier is swapped for the break prefab at the same spot, which
                // keeps moving, while the real barrier is reset and hidden. Once the copy is
                // destroyed after 3 seconds the null check ends the pass.
                if (isBarrierBreaked)
                {
                    isBarrierBreaked = false;
                    targetTs = Instantiate(pref_BarrierBreak, ts_Barrier.position, ts_Barrier.rotation, ts_Barrier.parent).transform;
                    Destroy(targetTs.gameObject, 3);
                    targetTs.localPosition = ts_Barrier.localPosition;
                    ts_Barrier.localPosition = startPos;
                    ts_Barrier.gameObject.SetActive(false);
                    ts_Barrier.GetComponent<Collider2D>().enabled = false;
                }

                if (targetTs == null)
                {
                    break;
                }
                targetTs.localPosition = Vector3.Lerp(targetTs.localPosition, targetPos, Time.deltaTime);
                t += Time.deltaTime * timeFactor;

                yield return null;
            }
        }

        // Whatever ends the loop, the barrier is parked, hidden and harmless again.
        ts_Barrier.localPosition = startPos;
        ts_Barrier.GetComponent<Collider2D>().enabled = false;
        ts_Barrier.gameObject.SetActive(false);
    }

    private bool isBarrierBreaked = false;

    /// <summary>
    /// The flag is consumed by MoveBarrierCoroutine on its next unpaused frame; with no pass
    /// running it stays set until the next one.
    /// </summary>
    public void BarrierBreak()
    {
        isBarrierBreaked = true;
    }
    #endregion

    /// <summary>
    /// On the PvP AI floor a negative factor restores the defaults 2 and 1.08; otherwise both
    /// values are multiplied and compound across calls, so 0.5 gives a cap of 1 and a rate of 0.54.
    /// The current speed is then clamped into range.
    /// </summary>
    public void SetMonsterMoveSpeedFactor(float factor)
    {
        if (GameManager.instance.isPvPMode && GameManager.instance.pvpAIFloor == this)
        {
            if (factor < 0)
            {
                maxMonsterMoveSpeed = 2f;
                addMonsterMoveSpeed = 1.08f;
            }
            else
            {
                maxMonsterMoveSpeed *= factor;
                addMonsterMoveSpeed *= factor;
            }

            if (monsterMoveSpeed > maxMonsterMoveSpeed)
            {
                monsterMoveSpeed = maxMonsterMoveSpeed;
            }
            else if (monsterMoveSpeed < 0)
            {
                monsterMoveSpeed = 0;
            }
        }
        else
        {
            // Other floors pass the factor to each minion, and to named whose exact runtime type
            // is Monster; subclasses fail the GetType equality and are skipped.
            for (int i = 0; i < arrMonster.Length; i++)
            {
                ((Monster)arrMonster[i]).SetMultiflyMoveSpeed(factor);
            }

            for (int i = 0; i < listNamed.Count; i++)
            {
                if (listNamed[i].GetType() != typeof(Chest))
                {
                    if (listNamed[i].GetType() == typeof(Monster))
                    {
                        ((Monster)listNamed[i]).SetMultiflyMoveSpeed(factor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the bottom sprites to the "Floor" layer when shown and back to "Default" otherwise.
    /// </summary>
    public void SetFloorBottomLayer(bool isShow)
    {
        string layerName = isShow ? "Floor" : "Default";
        int layerNum = LayerMask.NameToLayer(layerName);

        for (int i = 0; i < arrSR_Bottom.Length; i++)
        {
            arrSR_Bottom[i].gameObject.layer = layerNum;
        }
    }
}
