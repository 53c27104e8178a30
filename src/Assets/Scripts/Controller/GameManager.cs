/*
 * Runs one play session and keeps the player's currencies in ObscuredPrefs. Start fits the camera
 * size to the screen shape, credits pending ad skulls, signs in to Google Play Games and grants
 * keys for floor milestones already reached. GameStart, PvPGameStart, Continue and Debug_GameStart
 * turn a combined floor number or PvP score into towerCount and floorCount, open the first floor
 * and raise their start event. During a climb, SetEndBattle and NextFloor hand control to the next
 * floor or the result screen. isFloorClimbing sits between those two steps so each floor ends only
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;



public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this only when it is still null, so a second GameManager never replaces the
    /// first.
    /// </summary>
    public static GameManager instance;

    public PlayerController playerController;
    public AIController aiController;
    public CameraController cameraController;

    public bool isPvPMode;
    public bool isAttack;

    public Tower currentTower;
    public Floor currentFloor;

    public Floor pvpPlayerFloor;
    public Floor pvpAIFloor;

    public int towerCount;
    public int floorCount;
    public int pvpLevel;
    /// <summary>
    /// SetEndBattle sets this and ClimbingEnd clears it 1.2 seconds after NextFloor finds a floor;
    /// while it is true, further SetEndBattle calls do nothing.
    /// </summary>
    public bool isFloorClimbing;

    [Header("Opening Fall")]
    public GameObject obj_MainHero;
    public GameObject obj_FallHero;

    public delegate void EventCallback();
    /// <summary>
    /// Each event starts with an empty delegate, so Invoke can be called with no subscribers and no
    /// null check.
    /// </summary>
    public event EventCallback event_GameStart = delegate { };
    public event EventCallback event_PvPGameStart = delegate { };
    public event EventCallback event_AttackTurn = delegate { };
    public event EventCallback event_DeffenseTurn = delegate { };
    public event EventCallback event_EndBattle = delegate { };
    public event EventCallback event_EndGage = delegate { };

    public bool isAuto;
    public DateTime autoTime;
    public InputField input_Floor;

    /// <summary>
    /// The getter repairs a negative stored value by writing 0 back. The setter clamps negatives to
    /// 0 and refreshes the skull label.
    /// </summary>
    public int skullCount
    {
        get
        {
            int count = ObscuredPrefs.GetInt("Skull", 0);
            if (count < 0)
            {
                count = 0;
                ObscuredPrefs.SetInt("Skull", count);
            }

            return count;
        }
        set
        {
            ObscuredPrefs.SetInt("Skull", value >= 0 ? value : 0);
            UIManager.instance.SetSkullText(true);
        }
    }
    public int goldSkullCount
    {
        get
        {
            int count = ObscuredPrefs.GetInt("GoldSkull", 0);
            if (count < 0)
            {
                count = 0;
                ObscuredPrefs.SetInt("GoldSkull", count);
            }

            return count;
        }
        set
        {
            ObscuredPrefs.SetInt("GoldSkull", value >= 0 ? value : 0);
            UIManager.instance.SetGoldSkullText(true);
        }
    }

    public int weaponLevelUpScrollCount
    {
        get
        {
            int count = ObscuredPrefs.GetInt("WeaponLevelUpScroll", 0);
            if (count < 0)
            {
                count = 0;
                ObscuredPrefs.SetInt("WeaponLevelUpScroll", count);
            }

            return count;
        }
        set
        {
            ObscuredPrefs.SetInt("WeaponLevelUpScroll", value >= 0 ? value : 0);
        }
    }

    public int soulCount
    {
        get
        {
            // When the key is absent, the count starts at 25 rather than 0.
            int count = ObscuredPrefs.GetInt("Soul", 25);
            if (count < 0)
            {
                count = 0;
                ObscuredPrefs.SetInt("Soul", count);
            }

            return count;
        }
        set
        {
            ObscuredPrefs.SetInt("Soul", value >= 0 ? value : 0);
            UIManager.instance.SetSoulText(true);
        }
    }

    /// <summary>
    /// Chest entries are stored as "num|" pieces, so Split always gives one empty trailing element:
    /// "3|5|" gives three pieces and a count of 2, and an empty string gives one piece and 0.
    /// </summary>
    public int chestCount
    {
        get
        {
            string chestList = ObscuredPrefs.GetString("Chest", string.Empty);
            string[] arrChestList = chestList.Split('|');

            return arrChestList.Length - 1;
        }
    }
    /// <summary>
    /// Unlike the other counters, the getter does not repair a negative stored value; only the
    /// setter clamps it.
    /// </summary>
    public int key
    {
        get
        {
            return ObscuredPrefs.GetInt("Key", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("Key", value < 0 ? 0 : value);
        }
    }
    public bool isBossFirstKill;

    public int maxTowerCount = 2;
    public float iPhoneXCameraOrthoSize = 6;
    public float iPadCameraOrthoSize = 4;
    public bool isBossEnable = true;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        Application.targetFrameRate = 60;

        StartCoroutine(ActivateMainHero());


    }

    /// <summary>
    /// Hides the main hero, shows the falling hero after 1.5 seconds, then shows the main hero
    /// again 0.5 seconds later.
    /// </summary>
    IEnumerator ActivateMainHero()
    {
        ObscuredPrefs.SetBool("Opening", true);
        obj_MainHero.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        obj_FallHero.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        obj_MainHero.SetActive(true);
    }

    void Start()
    {
        UIManager.instance.SetSkullText(false);
        UIManager.instance.SetGoldSkullText(false);
        UIManager.instance.SetSoulText(false);
        UIManager.instance.SetChestText(false);

        // The default is DateTime.MinValue written as text, so DateTime.Parse always receives a
        // string even on first launch.
        autoTime = DateTime.Parse(ObscuredPrefs.GetString("Auto", DateTime.MinValue.ToString()));

        // Height divided by width picks the camera size. A 2436x1125 screen (about 2.17) takes
        // iPhoneXCameraOrthoSize, and 2048x1536 (about 1.33) takes iPadCameraOrthoSize. Ratios
        // from 1.5 to 2.0 keep their scene value, and cameras tagged UI are always skipped.
        if ((float)Screen.height / (float)Screen.width > 2.0f)
        {
            Camera[] allCameras = FindObjectsOfType<Camera>();

            for (int i = 0; i < allCameras.Length; ++i)
            {
                if (allCameras[i].gameObject.CompareTag("UI"))
                {
                    continue;
                }

                allCameras[i].orthographicSize = iPhoneXCameraOrthoSize;
            }
        }
        else if ((float)Screen.height / (float)Screen.width < 1.5f)
        {
            Camera[] allCameras = FindObjectsOfType<Camera>();

            for (int i = 0; i < allCameras.Length; ++i)
            {
                if (allCameras[i].gameObject.CompareTag("UI")) continue;
                allCameras[i].orthographicSize = iPadCameraOrthoSize;
            }
        }

        // Stays off until one of the start methods turns it back on.
        cameraController.gameObject.SetActive(false);

        // The PleaseRate flag makes the rating prompt trigger only once after floor 40 is reached.
        if (ObscuredPrefs.GetInt("LastFloorCount", 0) >= 40 && !ObscuredPrefs.GetBool("PleaseRate", false))
        {
            UIManager.instance.isPleaseRate = true;
            ObscuredPrefs.SetBool("PleaseRate", true);
        }

        // Skulls earned from an ad are credited through the setter and the quest counter. The
        // stored amount is then reset to 0 so it is not granted again on the next launch.
        int adSkullCount = ObscuredPrefs.GetInt("AD_Result_SkullCount", 0);
        if (adSkullCount > 0)
        {
            skullCount += adSkullCount;
            QuestManager.instance.arrCurrentCount[(int)TYPE.SKULL] += adSkullCount;
            UIManager.instance.ShowGoldSkullEffect(MONEY.SKULL, adSkullCount);

            ObscuredPrefs.SetInt("AD_Result_SkullCount", 0);
        }

        GooglePlayGames.PlayGamesPlatform.Activate();

        if (!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) => {
                if (success)
                {
                    Debug.Log("GPGS login success!");
                    ReportScore(ObscuredPrefs.GetInt("PvPScore", 50));
                }
                else
                {
                    Debug.Log("GPGS login fail!");
                }
            });
        }

        // Milestones for tower i are floors 111*i+20, +40, +60, +80, +100 and then 111*(i+1).
        // Counting stops at the first one not reached. For example, LastFloorCount 130 passes 20
        // through 100 and 111, then fails at 131, giving rewardCount 6.
        int rewardCount = 0;
        int rewardedCount = ObscuredPrefs.GetInt("RewardKeyByFloor", 0);
        for (int i = 0; i < 5; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                if (ObscuredPrefs.GetInt("LastFloorCount") >= (111 * i) + 20 * (j + 1))
                {
                    ObscuredPrefs.SetInt("RewardKeyByFloor", Mathf.Max(rewardedCount, ++rewardCount));
                }
                else break;
            }

            if (ObscuredPrefs.GetInt("LastFloorCount") >= 111 * (i + 1))
            {
                ObscuredPrefs.SetInt("RewardKeyByFloor", Mathf.Max(rewardedCount, ++rewardCount));
            }
            else break;
        }

        // Only milestones beyond the stored RewardKeyByFloor earn keys, so each one pays out once.
        if (rewardCount > rewardedCount)
        {
            key += rewardCount - rewardedCount;
            UIManager.instance.obj_Popup_Update_Notice_Talent.SetActive(true);
        }
    }

    /// <summary>
    /// A combined count of 230 gives tower 2 and floor 8. The player still starts on arrFloor[0]
    /// whatever floorCount is, with both walls of that floor disabled.
    /// </summary>
    public void GameStart(int count = 0)
    {
        cameraController.gameObject.SetActive(true);

        towerCount = count / 111;
        floorCount = count % 111;

        currentFloor = currentTower.arrFloor[0];
        currentFloor.col_Wall.enabled = false;
        currentFloor.col_RightWall.enabled = false;

        currentFloor.SetBackground();
        UIManager.instance.ShowTopGradation(true);
        event_GameStart.Invoke();


        SoundManager.instance.PlayBGM(string.Format("bgm_T{0}", towerCount + 1));
    }

    public void PvPGameStart()
    {
        QuestManager.instance.arrCurrentCount[(int)QuestType.PvPScore]++;

        int pvpScore = ObscuredPrefs.GetInt("PvPScore", 50);

        // A score of 700 with maxTowerCount 2 gives tower 1 and floor (100/5)=20. The floor is
        // clamped to 100.
        towerCount = Mathf.Clamp(pvpScore / 600, 0, maxTowerCount - 1);
        floorCount = Mathf.Clamp((pvpScore % 600) / 5, 0, 100);

        // For any tower above 0, a lower tower is picked at random; on a lower tower the floor is
        // set to 100.
        if (towerCount > 0)
        {
            int scoreTowerCount = towerCount;

            towerCount = UnityEngine.Random.Range(0, towerCount + 1);

            if (towerCount < scoreTowerCount)
            {
                floorCount = 100;
            }
        }

        // At score 300 or below, the chances are 70% level 0 and 30% level 1. Above 300, they are
        // 10% level 3, 10% level 0, 30% level 1 and 50% level 2.
        float rand = UnityEngine.Random.value;
        if (pvpScore <= 300)
        {
            pvpLevel = rand < 0.7f ? 0 : 1;
        }
        else
        {
            if (rand < 0.1f)
            {
                pvpLevel = 3;
            }
            else if (rand < 0.2f)
            {
                pvpLevel = 0;
            }
            else if (rand < 0.5f)
            {
                pvpLevel = 1;
            }
            else pvpLevel = 2;
        }

        // At or above the PvP panel's maxScore, the level is overridden with 70% level 2 and 30%
        // level 3.
        if (pvpScore >= UIManager.instance.ui_PvP.maxScore)
        {
            pvpLevel = UnityEngine.Random.value < 0.7f ? 2 : 3;
        }

        isPvPMode = true;

        cameraController.gameObject.SetActive(true);

        // The player uses floor 0 of the tower and the AI uses floor 1; currentFloor follows the
        // player's floor.
        pvpPlayerFloor = currentTower.arrFloor[0];
        currentFloor = pvpPlayerFloor;
        pvpAIFloor = currentTower.arrFloor[1];

        pvpPlayerFloor.col_Wall.enabled = false;
        pvpPlayerFloor.col_RightWall.enabled = false;

        pvpAIFloor.col_Wall.enabled = false;
        pvpAIFloor.col_RightWall.enabled = false;

        aiController.gameObject.SetActive(true);

        pvpPlayerFloor.SetBackground();
        pvpAIFloor.SetBackground();

        UIManager.instance.ShowTopGradation(true);

        event_PvPGameStart.Invoke();

        SoundManager.instance.PlayBGM(string.Format("bgm_T{0}", towerCount + 1));
    }

    public void Debug_GameStart()
    {
        cameraController.gameObject.SetActive(true);

        // The typed number is 1-based: entering 111 gives 110, which is tower 0, floor 110, the
        // last floor of that tower. int.Parse throws on text that is not a number.
        floorCount = int.Parse(input_Floor.text) - 1;

        towerCount = floorCount / 111;
        floorCount %= 111;

        if (floorCount == 110)
        {
            currentFloor = currentTower.arrFloor[currentTower.arrFloor.Length - 1];            
        }
        else
        {
            currentFloor = currentTower.arrFloor[0];
        }
        currentFloor.col_Wall.enabled = false;
        currentFloor.col_RightWall.enabled = false;

        currentFloor.SetBackground();
        UIManager.instance.ShowTopGradation(true);
        event_GameStart.Invoke();
    }

    /// <summary>
    /// Resumes from the best floor, rounded down to a multiple of 20 within its tower. For example,
    /// 175 gives tower 1 and (175-111)=64, rounded to 60. The tower is clamped, so 300 with
    /// maxTowerCount 2 gives tower 1 and floor 180.
    /// </summary>
    public void Continue()
    {
        cameraController.gameObject.SetActive(true);

        floorCount = ObscuredPrefs.GetInt("LastFloorCount", 0);

        towerCount = Mathf.Clamp(floorCount / 111, 0, maxTowerCount - 1);
        floorCount = ((floorCount - (towerCount * 111)) / 20) * 20;

        currentFloor = currentTower.arrFloor[0];
        currentFloor.col_Wall.enabled = false;
        currentFloor.col_RightWall.enabled = false;

        currentFloor.SetBackground();
        UIManager.instance.ShowTopGradation(true);
        event_GameStart.Invoke();


        SoundManager.instance.PlayBGM(string.Format("bgm_T{0}", towerCount + 1));
    }

    public void SetEndBattle()
    {
        if (!isFloorClimbing)
        {
            isFloorClimbing = true;
            event_EndBattle.Invoke();
        }
    }

    /// <summary>
    /// Returns true while climbing continues. It returns false when the tower has no next floor and
    /// the result screen is shown instead.
    /// </summary>
    public bool NextFloor()
    {
        // The stage-clear event is sent on floor indices 0, 10, 20 and so on. SendFloorClear keeps
        // each combined index from being reported twice, and the labels are 1-based.
        if (floorCount % 10 == 0)
        {
            if (towerCount * 111 + floorCount > ObscuredPrefs.GetInt("SendFloorClear", 0))
            {
                GoogleAnalyticsV3.instance.LogEvent("Game", "_Stage", string.Format("_Clear{0}_{1:D3}", towerCount + 1, floorCount + 1), 1);
                AppsFlyer.trackRichEvent(string.Format("TowerBreaker_Stage_Clear{0}_{1:D3}", towerCount + 1, floorCount + 1), new Dictionary<string, string>());

                ObscuredPrefs.SetInt("SendFloorClear", towerCount * 111 + floorCount);
            }
        }

        floorCount++;

        // LastFloorCount only grows; it stores the highest combined floor ever reached.
        int LastFloorCount = ObscuredPrefs.GetInt("LastFloorCount", 0);
        if (LastFloorCount < towerCount * 111 + floorCount)
        {
            ObscuredPrefs.SetInt("LastFloorCount", towerCount * 111 + floorCount);
        }

        currentFloor = currentTower.SetNextFloor();
        if (currentFloor != null)
        {
            // Runs SetBackground after a 0.1 second delay rather than immediately.
            currentFloor.Invoke("SetBackground", 0.1f);

            // The top floor swaps to the boss music and hides the top gradation.
            if (currentFloor.isTop)
            {
                UIManager.instance.ShowTopGradation(false);
                SoundManager.instance.PlayBGM("bgm_boss");
            }

            StartCoroutine(ClimbingEnd());
            return true;
        }
        else
        {
            if (isBossFirstKill)
            {
                // The second argument to ShowResult is 1 after a first boss kill and 0 otherwise.
                UIManager.instance.ShowResult(true, 1);
            }
            else UIManager.instance.ShowResult(true, 0);

            return false;
        }
    }

    IEnumerator ClimbingEnd()
    {
        yield return new WaitForSeconds(1.2f);

        isFloorClimbing = false;
    }

    /// <summary>
    /// Writes to the key directly, so the label is not refreshed and the sum is not clamped; the
    /// getter repairs a negative value on the next read.
    /// </summary>
    public void AddSkull(int count)
    {
        ObscuredPrefs.SetInt("Skull", skullCount + count);
    }

    public void AddGoldSkull(int count)
    {
        ObscuredPrefs.SetInt("GoldSkull", goldSkullCount + count);
    }

    public void AddSoul(int count)
    {
        // The text animation reads the old and new soul totals before the setter changes the
        // stored value, so these two lines must stay in this order.
        UIManager.instance.StartCoroutine(UIManager.instance.TextCountCoroutine(UIManager.instance.text_SoulCount, soulCount, soulCount + count));
        soulCount += count;
    }

    public void SetTower(int num)
    {
        towerCount = num;
    }

    /// <summary>
    /// Sends the score to the Play Games leaderboard; the callback does nothing with the result.
    /// </summary>
    public void ReportScore(int score)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score,
            "YOUR_PVP_LEADERBOARD_ID", (bool success) => {
                if (success)
                {
                }
                else
                {
                }
            });
    }
}
