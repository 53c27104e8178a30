/*
 * Runs the whole screen layer of the game as a single scene component: the main menu and its
 * sub-panels, the in-game and PvP HUD, two scripted first-run tutorials, the shop's drag-and-snap
 * camera, boss package purchases and PvP scoring. Start subscribes to GameManager's start and turn
 * events, and other classes push state in through the public setters for hearts, boss HP, currency
 * counters and skill gauges. Running coroutines are kept in IEnumerator fields that are stopped
 * before a restart and set to null when they finish. Other coroutines test those fields for null
 * to learn whether a cooldown, button lock or camera move is still active. Persistent flags,
 * counters and timestamps are read from and written to ObscuredPrefs keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake only while still null, so the first UIManager to wake keeps the slot and
    /// later copies never replace it. Several methods in this class also go through this reference
    /// instead of using this.
    /// </summary>
    public static UIManager instance;

    public Camera cam_UI;
    public Camera cam_BG;
    public Camera cam_Popup;

    public Animator ani_Main;

    /// <summary>
    /// When left unassigned, Awake skips the drag-threshold setup and the EventSystem keeps its own
    /// pixel threshold.
    /// </summary>
    [Header("EventSystem")]
    [SerializeField]
    private UnityEngine.EventSystems.EventSystem eventSystem;

    // 1 inch is 2.54 centimeters.
    private const float inchToCm = 2.54f;

    /// <summary>
    /// Kept in centimetres so the drag distance is the same physical length on any screen; Awake
    /// converts it to pixels using the screen DPI.
    /// </summary>
    [SerializeField]
    // 0.5 centimeters distance for drag threshold.
    private float dragThresholdCM = 0.5f;

    [Header("Panel")]
    public GameObject panel_Background;
    public GameObject panel_Menu;
    public GameObject panel_Worldmap;
    public UI_WorldMap ui_Worldmap;
    public GameObject panel_Inventory;
    public GameObject panel_InventoryInfo;
    public UI_Inventory uI_Inventory;
    public GameObject panel_Chest;
    public UI_Chest ui_Chest;
    public GameObject panel_Collection;
    public GameObject panel_Shop;
    public GameObject panel_ActionButtons;
    public GameObject panel_SkillButtons;
    public GameObject panel_Option;
    public GameObject panel_PvP;
    public GameObject panel_Talent;
    public UI_PvP ui_PvP;
    public UI_Option ui_Option;
    public GameObject panel_Quest;
    public UI_Quest ui_Quest;
    public UI_Collection ui_Collection;
    public UI_Talent ui_Talent;

    [Header("Main")]
    public Button button_Main_World;
    public Button button_Main_Continue;
    public Button button_Main_Inventory;
    public Button button_Main_Chest;
    public GameObject obj_Main_Chest_Badge;
    public Text text_BadgeCount;
    public Button button_Main_Shop;
    public Button button_Main_PvP;

    [Header("Text")]
    public Text text_Turn;
    public Text text_Auto;

    [Header("GO")]
    public GameObject obj_GO;
    public GameObject obj_BossCutScene;

    [Header("HP")]
    public GameObject[] arrObj_Heart;
    public GameObject obj_BossHP;
    public Image image_BossHP;
    public Text text_BossHP;
    public Image image_BossTime;
    public Text text_BossCountDown;
    public Text text_BossCountDownEffect;

    [Header("Gradation")]
    public Image image_GradationTop;
    public Image image_GradationBottom;

    [Header("Skill Buttons")]
    public UI_SkillButton[] arrSkillButton;
    public float dashSkillMaxGage;
    public float deffenseSkillMaxGage;
    public float attackSkillMaxGage;
    [HideInInspector]
    public int dashSkillBubbleCount;
    [HideInInspector]
    public int deffenseSkillBubbleCount;
    [HideInInspector]
    public int attackSkillBubbleCount;

    [Header("Basic Buttons")]
    public Button button_Dash;
    public Button button_Deffense;
    public Button button_Attack;
    public Image image_DashButton;
    public Image image_DeffenseButton;
    public Image image_AttackButton;
    public Image image_CooltimeDashButton;
    public Image image_CooltimeDeffenseButton;
    public Button_Deffense sc_Button_Deffense;
    public Sprite sprite_Attack_Normal;
    public Sprite sprite_Attack_Normal_Prs;
    public Sprite sprite_Attack_Auto;
    public Sprite sprite_Attack_Auto_Prs;

    [Header("Skull")]
    public Image image_SkullIcon;
    public Text text_SkullCount;
    public Image image_GoldSkullIcon;
    public Text text_GoldSkullCount;
    public Image image_SoulIcon;
    public Text text_SoulCount;
    public Image image_ChestIcon;
    public Text text_ChestCount;
    public Animator ani_Soul;
    public Animator ani_GoldSkull;
    public Animator ani_Skull;
    public Animator ani_chest;
    public Sprite sprite_Skull;
    public Sprite sprite_GoldSkull;
    public Sprite sprite_Soul;
    public Sprite sprite_RedSoul;
    public Text text_SkullGet;
    public Text text_GoldSkullGet;
    public Text text_SoulGet;

    [Header("Popup")]
    public GameObject panel_Popup;
    public Text text_Popup;
    public Button button_PopupYes;
    public GameObject obj_Popup_YesOrNo;
    public GameObject obj_Popup_Ok;
    public GameObject obj_Popup_Update_Notice_Talent;

    [Header("InGame UI")]
    public UI_InGame ingame;
    public GameObject obj_InGameUI;
    public Text text_InGameTitle;
    public Text text_InGameFloorCount;
    public Animator ani_InGameChest;
    public Animator ani_InGameSkull;
    public Text text_InGameChestCount;
    public Text text_InGameSkullCount;
    public Image image_InGameChestIcon;
    public Image image_InGameSkullIcon;
    public Animator[] arrObj_InGameNamed;
    public Animator[] arrObj_InGameMinion;

    [Header("InGame UI PvP")]
    public UI_InGame_PvP ingame_PvP;
    public GameObject obj_InGameUI_PvP;

    /// <summary>
    /// Receives the final numbers from SetPvPScore through ShowPvPResult: the score before the
    /// match and the points gained or lost.
    /// </summary>
    public UI_PvP_Result pvp_Result;
    [Space]
    public int resultSkullCount;
    /// <summary>
    /// Passed as an array to ingame.ShowResult at the end of a normal run. Awake replaces any
    /// serialized contents with an empty list.
    /// </summary>
    public List<int> listResultChestNum;

    public Animator ani_Character;
    public GameObject[] arrObj_Trophy;
    public ParticleSystem ps_WeaponAura;

    [Header("Shop")]
    public UI_Shop uI_Shop;
    public Transform ts_Background_Camera;
    public GameObject obj_Background_Shop;
    public GameObject obj_UI_Shop;
    public GameObject obj_Shop_BackButton;
    public Transform ts_Character;
    public GameObject obj_InApp_Loading;
    public GameObject obj_PvP_Loading;

    [Header("Tutorial")]
    public Transform ts_Tutorial;
    public RectTransform rtts_TutorialFinger;
    public TextMeshProUGUI text_Tutorial;

    [Header("Boss Package")]
    public GameObject[] arrObj_BossPackageButton;
    public GameObject obj_BossPackage;
    public GameObject[] arrObj_TopIcon;
    public TextMeshProUGUI text_BossPackageTitle;
    public GameObject[] arrObj_WeaponIcon;
    public TextMeshProUGUI text_BossPackageWeaponName;
    public TextMeshProUGUI text_BossPackageWeaponLevel;
    public TextMeshProUGUI text_BossPackageWeaponMaxDmg;
    public TextMeshProUGUI text_BossPackageWeaponMaxCri;
    public TextMeshProUGUI text_BossPackageWeaponSkillName;
    public GameObject[] arrObj_BossPackageReward;
    public TextMeshProUGUI text_BossPackagePrice;

    [Header("Rate")]
    public GameObject obj_Rate;
    /// <summary>
    /// One-shot request: the next SetMainMenu call that shows the menu clears it, stores
    /// "PleaseRate" and opens the rating object.
    /// </summary>
    public bool isPleaseRate = false;

    public GameObject obj_Gift;

    [Header("Weapon Aura Color")]
    public Color[] arrWeaponAuraColor;

    /// <summary>
    /// When true, Update skips the auto-timer countdown entirely, so isAuto stays at the value
    /// GameStart gave it for the whole run.
    /// </summary>
    public bool isAutoPetActive;
    /// <summary>
    /// While set, Escape is ignored in Update, so a back press cannot close a panel the tutorial is
    /// waiting on.
    /// </summary>
    public bool isTutorial = false;

    /// <summary>
    /// Converts the in-game skull icon's world position to screen pixels through the UI camera; the
    /// Vector3-to-Vector2 conversion drops the depth component.
    /// </summary>
    public Vector2 skullScreenPos
    {
        get
        {
            return cam_UI.WorldToScreenPoint(image_InGameSkullIcon.transform.position);
        }
    }

    public Vector2 chestScreenPos
    {
        get
        {
            return cam_UI.WorldToScreenPoint(image_InGameChestIcon.transform.position);
        }
    }

    [Header("Red Soul")]
    public GameObject obj_GetRedSoul;
    public TextMeshProUGUI text_GetRedSoul;
    public Sprite[] arrSprite_RedSoulIcon;

    [Header("악마화")]
    public Image image_DemonizationFrame;
    public Button button_Demonization;
    public Sprite[] arrSprite_DemonizationFrame;
    public Image image_DemonizationGuage;
    public SpriteToParticlesAsset.SpriteToParticles stp_Demonization;

    /// <summary>
    /// The cooldown coroutines read these two fields for their length; the time argument passed to
    /// SetCooltimeDashButton and SetCooltimeDeffenseButton does not change it.
    /// </summary>
    public float dashCooltime = 0.5f;
    public float deffenseCooltime = 1.5f;
    /// <summary>
    /// Handshake flag for the tutorials. NextTutorial, or an input check, sets it to true; the
    /// waiting loop sees it on its next frame and resets it to false before moving on.
    /// </summary>
    public bool isNextTutorial = false;
    /// <summary>
    /// Suffix for the localized tutorial text keys, incremented after each use. Tutorial1 reads
    /// TUTORIAL1_0 to TUTORIAL1_6 and Tutorial2 reads TUTORIAL2_0 to TUTORIAL2_12. Start launches
    /// at most one of the two tutorials, so the counter starts at 0 either way.
    /// </summary>
    int tutorialMessageCount = 0;

    /// <summary>
    /// Remaining auto-play time. GameStart sets it, and Update recalculates it every frame while no
    /// auto pet is active.
    /// </summary>
    private TimeSpan autoTimeSpan;

    /// <summary>
    /// Sets up the singleton and the drag threshold before any Start runs, so other components can
    /// reach UIManager.instance from their own Start.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        
        // set eventsystems drag threshold in pixels for mobile
        if (eventSystem != null)
        {
            // Pixels = cm × dots per inch ÷ 2.54. At 326 dpi this gives 0.5 × 326 / 2.54 ≈ 64.2,
            // truncated to 64 px. If Screen.dpi reports 0, the threshold becomes 0.
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
        
        listResultChestNum = new List<int>();
    }

	/// <summary>
	/// Startup order: subscribe to game events, build the inventory, play the intro and schedule
	/// the menu, set up the aura and pets, pick a tutorial, handle the ads and privacy prompts,
	/// then reset the daily PvP try counter when it is due.
	/// </summary>
	void Start ()
    {
        // Normal and PvP starts both go to GameStart, which picks the matching HUD itself by
        // checking isPvPMode.
        GameManager.instance.event_GameStart += new GameManager.EventCallback(GameStart);
        GameManager.instance.event_PvPGameStart += new GameManager.EventCallback(GameStart);
        GameManager.instance.event_AttackTurn += new GameManager.EventCallback(SetAttack);
        GameManager.instance.event_DeffenseTurn += new GameManager.EventCallback(SetDeffense);

        // 인벤토리 미리 생성
        uI_Inventory.Initialize();

        // The intro trigger and ShowMenuCoroutine run together; the coroutine keeps the action and
        // skill panels hidden and brings up the menu after 1.5 seconds.
        ani_Main.SetTrigger("Intro");
        StartCoroutine(ShowMenuCoroutine());

        // 플레이어 무기 오라 설정
        SetUICharacterWeaponAura();

        // Change Pet Target
        for ( int i = 0; i < GameManager.instance.playerController.arrPet.Length; i++ )
        {
            // Points every pet at the menu character's transform so pets follow it on the main
            // screen.
            GameManager.instance.playerController.arrPet[i].ChangeTarget(ani_Character.transform);
        }

        //튜토리얼 유무 확인.
        if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Tutorial1", false))
        {
            // Tutorial2 is only considered once "Tutorial1" is stored as done, so a new player
            // gets the combat tutorial first and the inventory tutorial on a later launch.
            StartCoroutine(Tutorial1Coroutine());
        }
        else if(!CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Tutorial2", false))
        {
            StartCoroutine(Tutorial2Coroutine());
        }

        // Ads are requested unless the "NoAds" flag has been stored.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("NoAds", false) == false)
            Percent.CrossPromotion.showAds(true);

        // 개인정보 제공 동의창 출력.
        Percent.CrossPromotion.showPrivacyWindow(true);

        // Takes the time elapsed since the stored "PvP_LASTTIME" using the invariant culture. If
        // nothing is stored, the default is DateTime.MinValue, so the first launch always resets.
        // Because the stored value is forced to midnight, a value saved as midnight of day D
        // resets on the first launch after midnight of day D+1, when more than 24 hours have
        // passed.
        if( DateTime.Now.Subtract(DateTime.Parse(ObscuredPrefs.GetString("PvP_LASTTIME", DateTime.MinValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture)).TotalDays > 1 )
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvP_TRY_COUNT", 0);

            // Saves today's date with the time set to 00:00:00 and the same invariant format, so
            // the next parse gives the same midnight on any device locale.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("PvP_LASTTIME", DateTime.Now.ToString("MM/dd/yyyy 00:00:00", CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Puts the pointing finger over a target button. The target's position is read as a screen
    /// point, turned into a world point, raised by 0.003 world units and turned back into a screen
    /// position.
    /// </summary>
    void SetPositionTutorialFinger(Transform ts)
    {
        Vector3 targetPos = cam_UI.ScreenToWorldPoint(ts.transform.position);
        targetPos += Vector3.up * 0.003f;
        rtts_TutorialFinger.position = cam_UI.WorldToScreenPoint(targetPos);
        // Moves the finger to the end of its siblings so it draws over any button the tutorial has
        // just reparented into the same overlay.
        rtts_TutorialFinger.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Scripted first-run walkthrough from the world map to the first fight. Each step lifts one
    /// control into the ts_Tutorial overlay, waits until isNextTutorial is set, then returns the
    /// control to its parent and removes the listener. Any control left reparented would stay stuck
    /// in the overlay.
    /// </summary>
    IEnumerator Tutorial1Coroutine()
    {
        isTutorial = true;

        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("TowerBreaker_Tutorial_Start", eventValue);

        // Same 1.5-second delay ShowMenuCoroutine uses, so the menu buttons are on screen before
        // the overlay points at one of them.
        yield return new WaitForSeconds(1.5f);

        // Tutorial Element
        ts_Tutorial.gameObject.SetActive(true);
        // Holds the original parent of whichever control the current step has lifted; it is
        // reassigned at the start of every step.
        Transform oldParent;

        // Step1
        oldParent = button_Main_World.transform.parent;
        // Reparenting under the overlay places the button above the blocking layer, so only this
        // button is reachable during the step.
        button_Main_World.transform.parent = ts_Tutorial;
        button_Main_World.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(button_Main_World.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL1_{0}", tutorialMessageCount++) );
        // Checks the flag once per frame; the button's click listener calls NextTutorial to end
        // the wait.
        while( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        // Putting the original parent back is required, or the button would stay inside the
        // overlay after the step.
        button_Main_World.transform.parent = oldParent;
        button_Main_World.onClick.RemoveListener(NextTutorial);

        // Step2
        oldParent = ui_Worldmap.arrButton_Tower[0].transform.parent;
        ui_Worldmap.arrButton_Tower[0].transform.parent = ts_Tutorial;
        ui_Worldmap.arrButton_Tower[0].onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(ui_Worldmap.arrButton_Tower[0].transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL1_{0}", tutorialMessageCount++) );
        while( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        ui_Worldmap.arrButton_Tower[0].transform.parent = oldParent;
        ui_Worldmap.arrButton_Tower[0].onClick.RemoveListener(NextTutorial);

        // Step3
        ui_Worldmap.arrButton_Floor[0].GetComponentInParent<GridLayoutGroup>().enabled = false;
        // The parent GridLayoutGroup was just disabled so that pulling one floor button out does
        // not make the grid rearrange the remaining buttons.
        oldParent = ui_Worldmap.arrButton_Floor[0].transform.parent;
        ui_Worldmap.arrButton_Floor[0].transform.parent = ts_Tutorial;
        ui_Worldmap.arrButton_Floor[0].onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(ui_Worldmap.arrButton_Floor[0].transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL1_{0}", tutorialMessageCount++) );

        AppsFlyer.trackRichEvent("TowerBreaker_Fraud_StageStart", eventValue);

        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        ui_Worldmap.arrButton_Floor[0].transform.parent = oldParent;
        ui_Worldmap.arrButton_Floor[0].onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);

        // The overlay stays hidden for 1.3 seconds between choosing the floor and the first combat
        // prompt, while the floor loads.
        yield return new WaitForSeconds(1.3f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step4
        button_Dash.GetComponentInParent<GridLayoutGroup>().enabled = false;
        // Combat steps follow the same pattern, but the hook is the UI_Button press-down event,
        // which fires when the touch begins rather than on release.
        oldParent = button_Dash.transform.parent;
        button_Dash.transform.parent = ts_Tutorial;
        button_Dash.GetComponent<UI_Button>().OnPressDown.AddListener(NextTutorial);
        // Monsters are paused while the prompt is shown and resumed as soon as the step finishes.
        GameManager.instance.currentFloor.PauseMonster(false, true);
        SetPositionTutorialFinger(button_Dash.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL1_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        GameManager.instance.currentFloor.ResumeMonster();
        button_Dash.transform.parent = oldParent;
        button_Dash.GetComponent<UI_Button>().OnPressDown.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step5
        button_Deffense.GetComponentInParent<GridLayoutGroup>().enabled = false;
        oldParent = button_Deffense.transform.parent;
        // No listener is added for the defense step, so this wait ends only when other code calls
        // NextTutorial or sets isNextTutorial.
        button_Deffense.transform.parent = ts_Tutorial;
        GameManager.instance.currentFloor.PauseMonster(false, true);
        SetPositionTutorialFinger(button_Deffense.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL1_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        GameManager.instance.currentFloor.ResumeMonster();
        button_Deffense.transform.parent = oldParent;
        ts_Tutorial.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step6
        button_Dash.GetComponentInParent<GridLayoutGroup>().enabled = false;
        oldParent = button_Dash.transform.parent;
        button_Dash.transform.parent = ts_Tutorial;
        button_Dash.GetComponent<UI_Button>().OnPressDown.AddListener(NextTutorial);
        GameManager.instance.currentFloor.PauseMonster(false, true);
        SetPositionTutorialFinger(button_Dash.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL1_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        GameManager.instance.currentFloor.ResumeMonster();
        button_Dash.transform.parent = oldParent;
        button_Dash.GetComponent<UI_Button>().OnPressDown.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step7
        button_Attack.GetComponentInParent<GridLayoutGroup>().enabled = false;
        oldParent = button_Attack.transform.parent;
        button_Attack.transform.parent = ts_Tutorial;
        button_Attack.GetComponent<UI_Button>().OnPressDown.AddListener(NextTutorial);
        GameManager.instance.currentFloor.PauseMonster(false, true);
        SetPositionTutorialFinger(button_Attack.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL1_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        GameManager.instance.currentFloor.ResumeMonster();
        button_Attack.transform.parent = oldParent;
        button_Attack.GetComponent<UI_Button>().OnPressDown.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);

        // The completion flag is written only after the last step, so quitting partway through
        // runs the whole tutorial again on the next launch.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Tutorial1", true);
        isTutorial = false;
    }

    /// <summary>
    /// Scripted walkthrough of opening a chest, equipping, disassembling, reinforcing, enchanting
    /// and the armor tab. The chest is granted and the flag is stored right at the start, before
    /// any step runs.
    /// </summary>
    IEnumerator Tutorial2Coroutine()
    {
        // Shared across all steps; each step stores its control's parent here and restores it
        // afterwards.
        Transform oldParent = null;
        isTutorial = true;
        // give chest
            string chestList = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Chest", string.Empty);
        // Adds a fixed entry at the front of the pipe-separated "Chest" list, so the chest screen
        // has one chest to open in this tutorial.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Chest", "10000000|-2|" + chestList);
        // Stored before any step runs, so quitting midway neither repeats the tutorial nor grants
        // the chest a second time.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Tutorial2", true);
        // The gift object must end this first wait by setting isNextTutorial before the overlay
        // appears.
        obj_Gift.SetActive(true);

        while (!isNextTutorial)
            yield return null;
        // Cleared straight away so the next wait does not end because of the gift click.
        isNextTutorial = false;
        // Tutorial Element
        ts_Tutorial.gameObject.SetActive(true);

        // Step1
        oldParent = button_Main_Chest.transform.parent;
        button_Main_Chest.transform.parent = ts_Tutorial;
        button_Main_Chest.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(button_Main_Chest.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        button_Main_Chest.transform.parent = oldParent;
        button_Main_Chest.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step2
        SetPositionTutorialFinger(button_Main_Chest.transform);
        // This step has no reparented target: any mouse or touch release ends the wait, and the
        // chest's open button is then pressed from code.
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++));
        while ( !isNextTutorial)
        {
            // Checked every frame inside the wait, so a tap anywhere on screen counts.
            if(Input.GetMouseButtonUp(0))
                isNextTutorial = true;
            yield return null;
        }
        // Calls every onClick listener of the open button from code. NextTutorial is not attached
        // yet, so this call does not count toward the next wait.
        ui_Chest.button_Open.onClick.Invoke();
        isNextTutorial = false;
        ts_Tutorial.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);
        // From here each real press of the open button sets the flag; the next three waits each
        // use up one press.
        ui_Chest.button_Open.onClick.AddListener(NextTutorial);

        // Step3
        while ( !isNextTutorial)
        {
            // Waits for the first open press that the player makes.
            yield return null;
        }
        isNextTutorial = false;
        // The chest screen's back button is set non-interactable after that first counted press.
        ui_Chest.button_Back.interactable = false;

        // Step4
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;

        // Step5
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        // After the third counted press the listener comes off, so further opens no longer move
        // the tutorial forward.
        ui_Chest.button_Open.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(true);

        // Step6
        oldParent = ui_Chest.button_Back.transform.parent;
        ui_Chest.button_Back.transform.parent = ts_Tutorial;
        ui_Chest.button_Back.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(ui_Chest.button_Back.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        ui_Chest.button_Back.transform.parent = oldParent;
        ui_Chest.button_Back.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step7
        oldParent = button_Main_Inventory.transform.parent;
        button_Main_Inventory.transform.parent = ts_Tutorial;
        button_Main_Inventory.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(button_Main_Inventory.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        button_Main_Inventory.transform.parent = oldParent;
        button_Main_Inventory.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step8
        oldParent = uI_Inventory.arrWeaponSlot[1].transform.parent;
        // Weapon slot 1 is pointed at twice. Its click listener stays attached through both waits
        // and is only removed after the second click.
        uI_Inventory.arrWeaponSlot[1].transform.parent = ts_Tutorial;
        uI_Inventory.arrWeaponSlot[1].button.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(uI_Inventory.arrWeaponSlot[1].transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        uI_Inventory.arrWeaponSlot[1].transform.parent = oldParent;

        // Between the two clicks the slot briefly returns to its parent while the overlay is
        // hidden for 0.1 seconds.
        ts_Tutorial.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        ts_Tutorial.gameObject.SetActive(true);
        // oldParent still holds the slot's original parent from the first half, so the restore
        // after the second click works.
        uI_Inventory.arrWeaponSlot[1].transform.parent = ts_Tutorial;

        SetPositionTutorialFinger(uI_Inventory.arrWeaponSlot[1].transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        uI_Inventory.arrWeaponSlot[1].transform.parent = oldParent;
        // This is where the listener added for the first slot-1 click is finally removed.
        uI_Inventory.arrWeaponSlot[1].button.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step9
        oldParent = uI_Inventory.arrWeaponSlot[0].transform.parent;
        uI_Inventory.arrWeaponSlot[0].transform.parent = ts_Tutorial;
        uI_Inventory.arrWeaponSlot[0].button.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(uI_Inventory.arrWeaponSlot[0].transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        uI_Inventory.arrWeaponSlot[0].transform.parent = oldParent;
        uI_Inventory.arrWeaponSlot[0].button.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step10
        oldParent = uI_Inventory.button_Disassemble.transform.parent;
        uI_Inventory.button_Disassemble.transform.parent = ts_Tutorial;
        uI_Inventory.button_Disassemble.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(uI_Inventory.button_Disassemble.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++));
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        uI_Inventory.button_Disassemble.transform.parent = oldParent;
        uI_Inventory.button_Disassemble.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step11
        oldParent = uI_Inventory.button_Destroy_Popup.transform.parent;
        uI_Inventory.button_Destroy_Popup.transform.parent = ts_Tutorial;
        uI_Inventory.button_Destroy_Popup.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(uI_Inventory.button_Destroy_Popup.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        uI_Inventory.button_Destroy_Popup.transform.parent = oldParent;
        uI_Inventory.button_Destroy_Popup.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step12
        oldParent = uI_Inventory.button_Reinforcement.transform.parent;
        uI_Inventory.button_Reinforcement.transform.parent = ts_Tutorial;
        uI_Inventory.button_Reinforcement.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(uI_Inventory.button_Reinforcement.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++));
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        uI_Inventory.button_Reinforcement.transform.parent = oldParent;
        uI_Inventory.button_Reinforcement.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step13
        oldParent = uI_Inventory.button_Enchant_Popup.transform.parent;
        uI_Inventory.button_Enchant_Popup.transform.parent = ts_Tutorial;
        uI_Inventory.button_Enchant_Popup.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(uI_Inventory.button_Enchant_Popup.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++));
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        uI_Inventory.button_Enchant_Popup.transform.parent = oldParent;
        uI_Inventory.button_Enchant_Popup.onClick.RemoveListener(NextTutorial);
        ts_Tutorial.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step14
        Button btn_ArmorTab = uI_Inventory.arrImage_Tab[(int)INVENTORY_STATE.ARMOR].GetComponent<Button>();
        // The armor tab is found by casting INVENTORY_STATE.ARMOR to an index into arrImage_Tab
        // and taking that tab's Button component.
        oldParent = btn_ArmorTab.transform.parent;
        btn_ArmorTab.transform.parent = ts_Tutorial;
        btn_ArmorTab.onClick.AddListener(NextTutorial);
        SetPositionTutorialFinger(btn_ArmorTab.transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            yield return null;
        }
        isNextTutorial = false;
        btn_ArmorTab.transform.parent = oldParent;
        btn_ArmorTab.onClick.RemoveListener(NextTutorial);

        ts_Tutorial.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        ts_Tutorial.gameObject.SetActive(true);

        // Step15
        var image_Blind = ts_Tutorial.GetChild(0).GetComponent<Image>();
        // The first child of the overlay is the blocking image. Disabling it leaves the whole
        // inventory visible and clickable for the last message, which any tap dismisses.
        image_Blind.enabled = false;
        // Points at the armor tier frame at index 1 without reparenting it.
        SetPositionTutorialFinger(uI_Inventory.arrImage_ArmorTierFrame[1].transform);
        text_Tutorial.text = JsonManager.instance.GetLanguageText(string.Format("TUTORIAL2_{0}", tutorialMessageCount++) );
        while ( !isNextTutorial)
        {
            if(Input.GetMouseButtonUp(0))
                isNextTutorial = true;
            yield return null;
        }
        isNextTutorial = false;
        ts_Tutorial.gameObject.SetActive(false);

        // Analytics event sent once all steps have completed.
        AppsFlyer.trackRichEvent("TowerBreaker_Tutorial_End", new Dictionary<string, string>());
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Tutorial2", true);
        isTutorial = false;
    }

    /// <summary>
    /// Hooked as a listener on tutorial buttons; it only sets the flag, and the waiting coroutine
    /// resets it.
    /// </summary>
    public void NextTutorial()
    {
        isNextTutorial = true;
    }

    /// <summary>
    /// Refreshes the menu character's weapon aura from the equipped weapon's enchant level, and
    /// shows the selected PvP trophy.
    /// </summary>
    public void SetUICharacterWeaponAura()
    {
        int enchant = InventoryManager.instance.equipedWeapon.enchant;

        // Below enchant 10 the sprite particle emitter is switched off, and colour and rate are
        // left as they were.
        if( enchant < 10 )
            ps_WeaponAura.GetComponent<SpriteToParticlesAsset.SpriteToParticles>().enabled = false;
        else
        {
            SpriteToParticlesAsset.SpriteToParticles stp = ps_WeaponAura.GetComponent<SpriteToParticlesAsset.SpriteToParticles>();
            stp.enabled = true;
            // Each 10 enchant levels selects the next colour, starting at index 0 for levels 10 to
            // 19. Enchant 25 gives 25/10 − 1 = 1, and anything from 130 up is clamped to index 12,
            // so the array needs at least 13 colours.
            ps_WeaponAura.startColor = arrWeaponAuraColor[Mathf.Clamp(enchant / 10 - 1, 0, 12)];
            // Emission goes from 100 at enchant 10 to 1000 at enchant 40 and above, because
            // Mathf.Lerp clamps its factor. Enchant 25 gives t = 0.5, so a rate of 550.
            stp.EmissionRate = Mathf.Lerp(100, 1000, (enchant - 10) / 30f);
        }

        // Only the trophy whose index equals "PvP_Equip_Num" is shown. The default −1 matches no
        // index, so every trophy is hidden.
        for( int i = 0; i < arrObj_Trophy.Length; i++ )
        {
            if( i == CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PvP_Equip_Num", -1) )
                arrObj_Trophy[i].SetActive(true);
            else
                arrObj_Trophy[i].SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the combat buttons hidden during the menu intro, then shows the main menu after 1.5
    /// seconds.
    /// </summary>
    private IEnumerator ShowMenuCoroutine()
    {
        panel_ActionButtons.SetActive(false);
        panel_SkillButtons.SetActive(false);

        yield return new WaitForSeconds(1.5f);
        SetMainMenu(true);
    }

    /// <summary>
    /// Closing the inventory plays its closing animation, and the menu comes back straight away
    /// rather than after a delay.
    /// </summary>
    public void Click_Inventory_Back()
    {
        SetMainAnimator_Inventory(false);
        SetMainMenu(true);
        SoundManager.instance.Play("ui_btn_click");
    }

    public void Click_Chest_Back()
    {
        SetMainAnimator_Chest(false);
        SoundManager.instance.Play("ui_btn_click");
    }

    public void Click_PvP_Back()
    {
        SetMainAnimator_PvP(false);
        SoundManager.instance.Play("ui_btn_click");
    }

    public void EXIT()
    {
        Application.Quit();
    }

	// Update is called once per frame
	void Update ()
    {
        // Escape closes only the topmost open layer, because the branches are checked in order:
        // popup, inventory sub-dialogs, inventory, shop, tower pick, world map, chest, PvP,
        // talent, credits, collection, options, quest, main menu (quit prompt), and finally
        // in-game (pause). Moving a branch changes which panel one press closes.
        if (Input.GetKeyDown(KeyCode.Escape) && !isTutorial)
        {
            // An open popup always closes first, whatever is open beneath it.
            if (instance.panel_Popup.activeSelf) instance.HidePopup();
            else if (uI_Inventory.obj_Reroll.activeSelf || uI_Inventory.obj_Destroy.activeSelf || uI_Inventory.obj_Enchant.activeSelf)
            {
                uI_Inventory.DisableBlind();
                GameManager.instance.playerController.PPController.SetBlur(false);
            }
            else if (uI_Inventory.gameObject.activeSelf) instance.Click_Inventory_Back();
            else if (isShopping) Click_Shop_Back();
            else if (ui_Worldmap.obj_Tower.activeSelf)
            {
                ui_Worldmap.obj_Tower.SetActive(false);
                GameManager.instance.playerController.PPController.SetBlur(false);
                GameManager.instance.cameraController.cam_Boss.enabled = false;

                SoundManager.instance.Play("ui_btn_click");
            }
            else if (ui_Worldmap.gameObject.activeSelf)
            {
                instance.SetMainMenu();
                SoundManager.instance.Play("ui_btn_click");
                ui_Worldmap.gameObject.SetActive(false);
            }
            else if (panel_Chest.activeSelf) Click_Chest_Back();
            else if (panel_PvP.activeSelf) Click_PvP_Back();
            else if (ui_Talent.gameObject.activeSelf) Click_Talent_Back();
            else if (ui_Option.obj_Credits.activeSelf) ui_Option.obj_Credits.SetActive(false);
            else if (ui_Collection.isShowing) Click_Shop_Back();
            else if (ui_Option.gameObject.activeSelf)
            {
                ui_Option.Close();
                ui_Option.GetComponent<Animator>().SetTrigger("Close");

                GameManager.instance.playerController.PPController.SetBlur(false);
            }
            else if (panel_Quest.activeSelf)
            {
                ui_Quest.Close();
                ui_Quest.GetComponent<Animator>().SetTrigger("Close");

                GameManager.instance.playerController.PPController.SetBlur(false);
            }
            else if (panel_Menu.activeSelf)
            {
                // From the bare main menu, Escape asks for quit confirmation; EXIT runs after the
                // popup has been hidden.
                ShowPopup(JsonManager.instance.GetLanguageText("QUIT"), EXIT);
            }
            else if (ingame.gameObject.activeSelf)
            {
                // During a run, Escape opens options and pauses; Click_Pause sets the time scale
                // to 0.
                panel_Option.SetActive(true);
                ui_Option.Show(true);
                Click_Pause();

                GameManager.instance.playerController.PPController.SetBlur(true);
            }
        }

        // Auto-play countdown. It does not run while an auto pet is active, because that auto mode
        // has no expiry here.
        if (!isAutoPetActive)
        {
            // A positive span means auto time is still left. Going back to zero or below turns
            // auto off once.
            autoTimeSpan = GameManager.instance.autoTime.Subtract(DateTime.Now);
            if (autoTimeSpan.TotalSeconds > 0)
            {
                // Times of an hour or more show H:MM:SS, otherwise MM:SS. For example 1 h 5 min 3
                // s shows as "1:05:03", and 4 min 9 s as "04:09".
                if( autoTimeSpan.Hours > 0 )
                    text_Auto.text = string.Format("{0}:{1:D2}:{2:D2}", autoTimeSpan.Hours, autoTimeSpan.Minutes, autoTimeSpan.Seconds);
                else
                    text_Auto.text = string.Format("{0:D2}:{1:D2}", autoTimeSpan.Minutes, autoTimeSpan.Seconds);
                
                // Set on every frame while time remains, so auto mode comes back even if something
                // else cleared the flag.
                GameManager.instance.isAuto = true;
            }
            else if (GameManager.instance.isAuto)
            {
                // Runs only on the first frame after expiry, because isAuto is set to false below.
                // It puts back the normal attack button sprites in every state.
                button_Attack.GetComponent<Image>().sprite = sprite_Attack_Normal;
                SpriteState spriteState = button_Attack.spriteState;
                spriteState.highlightedSprite = sprite_Attack_Normal;
                spriteState.pressedSprite = sprite_Attack_Normal_Prs;
                spriteState.disabledSprite = sprite_Attack_Normal_Prs;

                button_Attack.spriteState = spriteState;

                text_Auto.text = string.Empty;
                GameManager.instance.isAuto = false;
            }
        }

        // 상점
        if( isShopping && !uI_Shop.popup_Shop.gameObject.activeSelf )
        {
            // Shop dragging is handled only after the camera has reached a stop (isShopping) and
            // while no purchase popup is open.
            if( !isScrolling )
            {
                // A new press records where the finger and the camera started, and cancels any
                // snap animation still running.
                if( Input.GetMouseButtonDown(0) )
                {
                    isScrolling = true;
                    scrollStartHeight = Input.mousePosition.y;
                    camShopStartHeight = ts_Background_Camera.position.y;
                    // The snap coroutine is stopped so it does not pull the camera against the
                    // drag.
                    if( iEnumeratorBackgroundCameraMovePosition != null )
                    {
                        StopCoroutine(iEnumeratorBackgroundCameraMovePosition);
                        iEnumeratorBackgroundCameraMovePosition = null;
                    }

                    // isOut tracks whether this drag has already sent the character walking off,
                    // so the walk-out starts only once per drag.
                    isOut = false;
                }
            }
            if( isScrolling )
            {
                if( !isOut )
                {
                    if( Input.GetMouseButton(0) )
                    {
                        // A vertical move of 5 pixels or more either way counts as a real scroll
                        // and starts the walk-out.
                        if( scrollStartHeight >= Input.mousePosition.y + 5f ||
                            scrollStartHeight <= Input.mousePosition.y - 5f )
                        {
                            if( iEnumeratorMoveCharacterInShop != null ) StopCoroutine(iEnumeratorMoveCharacterInShop);
                            iEnumeratorMoveCharacterInShop = MoveCharacterInShop(false, 0f);
                            StartCoroutine(iEnumeratorMoveCharacterInShop);

                            isOut = true;
                        }
                    }
                }

                // On release the camera snaps to one of the two stops around it, then the
                // character walks back in at that height if it had walked out.
                if( Input.GetMouseButtonUp(0) )
                {
                    isScrolling = false;
                    float target = 0f;
                    Vector3 moveTarget = ts_Background_Camera.position;
                    // arrShopHeight is in descending order, so each branch checks the band between
                    // one stop and the next lower one. The drag clamp keeps the camera between
                    // stop 0 and stop 4, so one band always matches, and an exact boundary value
                    // goes to the earlier branch.
                    if( ts_Background_Camera.position.y <= arrShopHeight[0] &&
                        ts_Background_Camera.position.y >= arrShopHeight[1] )
                    {
                        // Snaps up when the camera is less than 2 units below the upper stop. At
                        // −41.5, −41.5 − (−39.89) = −1.61 > −2, so it returns to −39.89; at −42.5
                        // the offset is −2.61, so it goes on to −44.
                        target = moveTarget.y - arrShopHeight[0] > -2f ? arrShopHeight[0] : arrShopHeight[1];
                        moveTarget.y = target;
                    }
                    else if( ts_Background_Camera.position.y <= arrShopHeight[1] &&
                             ts_Background_Camera.position.y >= arrShopHeight[2] )
                    {
                        target = moveTarget.y - arrShopHeight[1] > -2f ? arrShopHeight[1] : arrShopHeight[2];
                        moveTarget.y = target;
                    }
                    else if( ts_Background_Camera.position.y <= arrShopHeight[2] &&
                             ts_Background_Camera.position.y >= arrShopHeight[3] )
                    {
                        target = moveTarget.y - arrShopHeight[2] > -2f ? arrShopHeight[2] : arrShopHeight[3];
                        moveTarget.y = target;
                    }
                    else if( ts_Background_Camera.position.y <= arrShopHeight[3] &&
                             ts_Background_Camera.position.y >= arrShopHeight[4] )
                    {
                        target = moveTarget.y - arrShopHeight[3] > -2f ? arrShopHeight[3] : arrShopHeight[4];
                        moveTarget.y = target;
                    }

                    // The handle is stored so that the next press can stop this snap before it
                    // finishes.
                    iEnumeratorBackgroundCameraMovePosition = BackgroundCameraMovePositionCoroutine(moveTarget);
                    StartCoroutine(iEnumeratorBackgroundCameraMovePosition);

                    // The character walks in only if this drag made it walk out.
                    if( isOut )
                    {
                        if( iEnumeratorMoveCharacterInShop != null ) StopCoroutine(iEnumeratorMoveCharacterInShop);
                        iEnumeratorMoveCharacterInShop = MoveCharacterInShop(true, target);
                        StartCoroutine(iEnumeratorMoveCharacterInShop);
                    }
                }
            }

            // Runs after the release check, so the camera does not follow the finger on the frame
            // it lifts.
            if( isScrolling )
            {
                Vector3 target = ts_Background_Camera.position;
                // Moving the finger 100 px up gives (start − current) = −100, × 0.005 = −0.5, so
                // the camera moves half a unit down toward the lower stops. The result is kept
                // between arrShopHeight[4] and arrShopHeight[0].
                target.y = Mathf.Clamp(camShopStartHeight + ( scrollStartHeight - Input.mousePosition.y ) * 0.005f, arrShopHeight[4], arrShopHeight[0]);
                ts_Background_Camera.position = target;
            }
        }
    }
    /// <summary>
    /// Non-null while a release snap is running; the next press uses it to cancel that snap.
    /// </summary>
    IEnumerator iEnumeratorBackgroundCameraMovePosition;
    /// <summary>
    /// Over about half a second, each frame moves the camera from where it is now toward the target
    /// by the fraction t × 2. The steps grow as t gets close to 0.5, giving an ease-in snap.
    /// </summary>
    private IEnumerator BackgroundCameraMovePositionCoroutine(Vector3 targetPos)
    {
        float t = 0f;
        while(t < 0.5f)
        {
            ts_Background_Camera.position = Vector3.Lerp(ts_Background_Camera.position, targetPos, t * 2f);
            t += Time.deltaTime;

            yield return null;
        }

        iEnumeratorBackgroundCameraMovePosition = null;
    }

    /// <summary>
    /// Runs for both normal and PvP starts. It swaps the menu for the combat HUD, locks the buttons
    /// briefly and chooses auto mode.
    /// </summary>
    void GameStart()
    {
        // The demonization frame appears only in normal runs, and only once the DEVIL talent has
        // at least one level.
        if (TalentManager.instance.GetLevel(TALENT.DEVIL) > 0 && !GameManager.instance.isPvPMode) image_DemonizationFrame.gameObject.SetActive(true);
        panel_Background.SetActive(false);
        SetMainMenu(false);
        obj_BossHP.SetActive(false);
        // Disables the buttons now and, 2 real seconds later, enables them again through the
        // inverse step in SkillButtonsEnableCoroutine.
        SetSkillButtonsEnable(false, 2);
        panel_ActionButtons.SetActive(true);
        panel_SkillButtons.SetActive(true);

        // Reads the "Pet0" flag; a stored value switches auto on for the whole run and stops
        // Update's countdown.
        isAutoPetActive = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Pet0", false);
        autoTimeSpan = GameManager.instance.autoTime.Subtract(DateTime.Now);
        // Auto mode is on if timed auto is still running or the pet flag is set.
        GameManager.instance.isAuto = (autoTimeSpan.TotalSeconds > 0f || isAutoPetActive);

        if( GameManager.instance.isAuto )
        {
            button_Attack.GetComponent<Image>().sprite = sprite_Attack_Auto;
            SpriteState spriteState = button_Attack.spriteState;
            spriteState.highlightedSprite = sprite_Attack_Auto;
            spriteState.pressedSprite = sprite_Attack_Auto_Prs;
            spriteState.disabledSprite = sprite_Attack_Auto_Prs;

            button_Attack.spriteState = spriteState;
        }

        SetInGameUI(true);
        DisableSkillButton(SKILL.DASH);
        DisableSkillButton(SKILL.DEFFENSE);
        DisableSkillButton(SKILL.ATTACK);
    }

    /// <summary>
    /// Exactly one of the two HUDs is active at a time. The menu skull counter is hidden while
    /// either HUD is shown and appears again when the HUD is hidden.
    /// </summary>
    public void SetInGameUI(bool isShow)
    {
        if( GameManager.instance.isPvPMode )
        {
            obj_InGameUI_PvP.SetActive(isShow);
            obj_InGameUI.SetActive(!isShow);
            // The PvP branch leaves the tower title and counters as they are; only the normal
            // branch fills them in.
            text_SkullCount.gameObject.SetActive(!isShow);
        }
        else
        {
            obj_InGameUI.SetActive(isShow);
            obj_InGameUI_PvP.SetActive(!isShow);
            text_SkullCount.gameObject.SetActive(!isShow);

            // The tower title is looked up as a localized key made from the tower number, for
            // example "TOWER_NAME_2".
            text_InGameTitle.text = JsonManager.instance.GetLanguageText("TOWER_NAME_" + GameManager.instance.towerCount);
            SetFloorCount();
            text_InGameChestCount.text = GameManager.instance.chestCount.ToString();
            text_InGameSkullCount.text = GameManager.instance.skullCount.ToString();
        }
    }

    /// <summary>
    /// Shows the turn banner for the attack phase in red; GameManager calls it through the event
    /// subscribed in Start.
    /// </summary>
    public void SetAttack()
    {
        text_Turn.text = "Attack";
        text_Turn.color = Color.red;

        text_Turn.gameObject.SetActive(true);
    }

    public void SetDeffense()
    {
        text_Turn.text = "Deffense";
        text_Turn.color = new Color(0f, 0.74f, 1f);

        text_Turn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows or hides the main menu. Every call also refreshes the PvP lock, the chest badge, the
    /// boss package buttons and the pending rating prompt.
    /// </summary>
    public void SetMainMenu(bool isShow = true)
    {
        panel_Menu.SetActive(isShow);
        // PvP unlocks once the stored "LastFloorCount" is 40 or more.
        button_Main_PvP.interactable = ( CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("LastFloorCount", 0) >= 40 );
        if( !button_Main_PvP.interactable )
        {
            // Child 1 of the PvP button is switched on while it is locked; nothing in this method
            // switches it off again.
            button_Main_PvP.transform.GetChild(1).gameObject.SetActive(true);
        }

        // The badge counts entries in the stored pipe-separated chest list, not
        // GameManager.chestCount.
        string chestList = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Chest", string.Empty);
        if ( string.IsNullOrEmpty(chestList) )
        {
            obj_Main_Chest_Badge.SetActive(false);
            button_Main_Chest.interactable = false;
        }
        else
        {
            obj_Main_Chest_Badge.SetActive(true);
            string[] arrChest = chestList.Split('|');
            // Shows the number of split pieces minus one: a list that splits into 3 pieces shows
            // 2. More than 100 pieces shows "99+", and exactly 100 pieces shows 99.
            text_BadgeCount.text = arrChest.Length > 100 ? "99+" : (arrChest.Length - 1).ToString();
            button_Main_Chest.interactable = true;
        }

        // A disabled chest button is also tinted gray so it looks unavailable.
        button_Main_Chest.GetComponent<Image>().color = button_Main_Chest.interactable ? Color.white : Color.gray;

        SetBossPackageButtons(isShow);

        // The rating prompt appears only when the menu is being shown, and the flag is cleared so
        // it appears once.
        if( isShow && isPleaseRate )
        {
            isPleaseRate = false;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("PleaseRate", true);
            obj_Rate.SetActive(true);
        }
    }

    /// <summary>
    /// Shows at most one boss package offer, or hides them all when isShow is false.
    /// </summary>
    public void SetBossPackageButtons(bool isShow)
    {
        if( isShow )
        {
            bool possibleToOppenNext = false;
            // Scanning from the highest index down means the highest eligible package is the one
            // shown, and possibleToOppenNext hides every lower one.
            for( int i = arrObj_BossPackageButton.Length - 1; i >= 0; i-- )
            {
                string keyTime = string.Format("BossPackageTime{0}", i);
                // Reads the stored open time, parsed with the current culture. With nothing stored
                // the default is DateTime.MinValue, which counts as expired.
                DateTime time = DateTime.Parse(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(keyTime, DateTime.MinValue.ToString()));
                // tSpan = now − (open time + 24 h), so a negative value means fewer than 24 hours
                // have passed. Opened 10 hours ago gives −14 h, and the offer stays available.
                TimeSpan tSpan = DateTime.Now.Subtract(time.AddHours(24));

                // Eligible means: no higher package already shown, still inside its 24 hours, and
                // "BossPackageBuyed{i}" not stored.
                if( (!possibleToOppenNext) && tSpan.TotalSeconds < 0 && 
                    !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(string.Format("BossPackageBuyed{0}", i), false) )
                {
                    possibleToOppenNext = true;
                    arrObj_BossPackageButton[i].SetActive(true);
                }
                else
                    arrObj_BossPackageButton[i].SetActive(false);
            }
        }
        else
        {
            // Hiding the menu hides every offer without checking the stored timers.
            for( int i = 0; i < arrObj_BossPackageButton.Length; i++ )
            {
                arrObj_BossPackageButton[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Set when the popup opens and read by both the purchase request and its completion callback,
    /// so the callback uses whichever package was opened last.
    /// </summary>
    int selectedBossPackageNum = 0;
    /// <summary>
    /// Indexed by the epic number in AddEpicWeapon; it must have an entry for each package that can
    /// grant a weapon.
    /// </summary>
    public WeaponData[] epicData;
    /// <summary>
    /// Fills the boss package popup from fixed per-package tables, so bossPackageNum must be from 0
    /// to 4.
    /// </summary>
    public void ShowBossPackagePopup(int bossPackageNum)
    {
        selectedBossPackageNum = bossPackageNum;

        // Five parallel tables, all indexed by the package number: weapon name key, max damage,
        // max crit and the price label.
        string[] keyName = new string[] { "SWORD_NAME_EPIC_T0", "SPEAR_NAME_EPIC_T1", "CLAW_NAME_EPIC_T2", "SWORD_NAME_EPIC_T3", "SPEAR_NAME_EPIC_T4" };
        int[] weaponMaxDmg = new int[] { 86, 181, 194, 947, 1749 };
        float[] weaponMaxChnc = new float[] { 12.4f, 14.2f, 16f, 17.8f, 19.6f };
        string[] weaponPrice = new string[] { "$8.99", "$9.99", "$10.99", "$9.99", "$9.99" };

        for( int i = 0; i < arrObj_TopIcon.Length; i++ )
        {
            arrObj_TopIcon[i].SetActive(i == bossPackageNum);
        }

        for( int i = 0; i < arrObj_BossPackageReward.Length; i++ )
        {
            arrObj_BossPackageReward[i].SetActive(i == bossPackageNum);
        }

        for( int i = 0; i < arrObj_WeaponIcon.Length; i++ )
        {
            arrObj_WeaponIcon[i].SetActive(i == bossPackageNum);
        }

        text_BossPackageTitle.text = JsonManager.instance.GetLanguageText( string.Format("BOSS_PACKAGE{0}", bossPackageNum) );
        text_BossPackageWeaponName.text = JsonManager.instance.GetLanguageText( keyName[bossPackageNum] );

        // The level shown is (package + 1) × 6, so package 2 shows "Lv.18".
        text_BossPackageWeaponLevel.text = string.Format("<color=white>Lv.{0}</color> {1}", (bossPackageNum + 1) * 6, JsonManager.instance.GetLanguageText("EPIC") );
        text_BossPackageWeaponMaxDmg.text = string.Format( string.Format("<color=white>MAX DMG</color> {0}", weaponMaxDmg[bossPackageNum]));
        text_BossPackageWeaponMaxCri.text = string.Format( string.Format("<color=white>MAX CRI</color> {0:F1}%", weaponMaxChnc[bossPackageNum]));

        text_BossPackageWeaponSkillName.text = JsonManager.instance.GetLanguageText(string.Format("EPIC_SKILL_{0}", bossPackageNum + 1) );

        text_BossPackagePrice.text = weaponPrice[bossPackageNum];

        obj_BossPackage.SetActive(true);
    }

    /// <summary>
    /// Starts the store purchase for the selected package, with the loading overlay shown until the
    /// callback hides it.
    /// </summary>
    public void Click_BuyBossPakcage()
    {
        obj_InApp_Loading.SetActive(true);

        // The listeners are called with the purchase result: the matching restore handler first,
        // then this class's callback. A value outside 0 to 4 adds only the callback.
        Percent.BoolEvent eventValue = new Percent.BoolEvent();
        switch( selectedBossPackageNum )
        {
            case 0: eventValue.AddListener(RestoreManager.instance.Restore_Boss_Pack_0); break;
            case 1: eventValue.AddListener(RestoreManager.instance.Restore_Boss_Pack_1); break;
            case 2: eventValue.AddListener(RestoreManager.instance.Restore_Boss_Pack_2); break;
            case 3: eventValue.AddListener(RestoreManager.instance.Restore_Boss_Pack_3); break;
            case 4: eventValue.AddListener(RestoreManager.instance.Restore_Boss_Pack_4); break;
        }
        eventValue.AddListener(Callback_BuyBossPackage);

        // The product id is built from the package index, for example "boss_package_3".
        IapManager.Instance.buy(string.Format("boss_package_{0}", selectedBossPackageNum), eventValue, true);
    }

    /// <summary>
    /// Result handler for a boss package purchase. On success it plays the currency effect, sends
    /// tracking events and refreshes the menu.
    /// </summary>
    public void Callback_BuyBossPackage(bool isComplete)
    {
        // The loading overlay is hidden whether or not the purchase succeeded.
        obj_InApp_Loading.SetActive(false);

        if( isComplete )
        {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();

            SoundManager.instance.Play("ui_inapp_buy");
            switch (selectedBossPackageNum)
            {
                case 0:
                    {
                        // Only the gold-skull animation is started here; its amount rises by
                        // package from 600 to 1100.
                        instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 600);
                        Percent.Event.PercentTracker tracker = gameObject.AddComponent<Percent.Event.PercentTracker>();
                        tracker.triggerInAppPurchase("boss_package_0");
                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_1 Boss Pack", "8.99", string.Empty);

                        AppsFlyer.trackRichEvent("TowerBreaker_buy_1 Boss Pack", new Dictionary<string, string>());
                    }
                    break;
                case 1:
                    {
                        instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 700);
                        Percent.Event.PercentTracker tracker = gameObject.AddComponent<Percent.Event.PercentTracker>();
                        tracker.triggerInAppPurchase("boss_package_1");
                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_2 Boss Pack", "9.99", string.Empty);

                        AppsFlyer.trackRichEvent("TowerBreaker_buy_2 Boss Pack", new Dictionary<string, string>());
                    }
                    break;
                case 2:
                    {
                        instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 800);
                        Percent.Event.PercentTracker tracker = gameObject.AddComponent<Percent.Event.PercentTracker>();
                        tracker.triggerInAppPurchase("boss_package_2");
                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_3 Boss Pack", "10.99", string.Empty);

                        AppsFlyer.trackRichEvent("TowerBreaker_buy_3 Boss Pack", new Dictionary<string, string>());
                    }
                    break;
                case 3:
                    {
                        instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 1000);
                        Percent.Event.PercentTracker tracker = gameObject.AddComponent<Percent.Event.PercentTracker>();
                        tracker.triggerInAppPurchase("boss_package_3");
                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_4 Boss Pack", "9.99", string.Empty);

                        AppsFlyer.trackRichEvent("TowerBreaker_buy_4 Boss Pack", new Dictionary<string, string>());
                    }
                    break;
                case 4:
                    {
                        instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, 1100);
                        Percent.Event.PercentTracker tracker = gameObject.AddComponent<Percent.Event.PercentTracker>();
                        tracker.triggerInAppPurchase("boss_package_4");
                        M_AppsFlyer.Instance.ValidateReceipt("TowerBreaker_buy_5 Boss Pack", "9.99", string.Empty);

                        AppsFlyer.trackRichEvent("TowerBreaker_buy_5 Boss Pack", new Dictionary<string, string>());
                    }
                    break;
            }

            // Sent for every successful package purchase, on top of the per-package event.
            AppsFlyer.trackRichEvent("TowerBreaker_buy_PurchaseCount", eventValue);
            // Checks the offers again so the next eligible package, if any, is shown in place of
            // the one just bought.
            SetBossPackageButtons(true);
            SetMainMenu(true);
        }
    }

    /// <summary>
    /// Builds an epic weapon whose tier and stats follow the package number, adds it to the
    /// inventory and marks that package as bought.
    /// </summary>
    public void AddEpicWeapon(int epicNum)
    {
        // Only index 3 of each table is used below, giving a base crit range of 0.05 to 0.1.
        float[] minCriticals = { 0f, 0.01f,  0.03f,  0.05f };
        float[] maxCriticals = { 0.02f, 0.04f,  0.07f,  0.1f };

        Weapon item = new Weapon();
        item.type = ITEM_TYPE.WEAPON;
        item.grade = ITEM_GRADE.EPIC;
        WeaponData selectedEpicData = epicData[epicNum];
        item.weapon_type = selectedEpicData.type;
        // Epic number n gives item level (n + 1) × 6, so 0 → 6 and 4 → 30.
        item.itemLevel = (epicNum + 1) * 6;

        // The tier suffix is (level − 1) / 6 with integer division, which gives back the epic
        // number. Level 18 gives 17/6 = 2, so the key ends in "_T2".
        item.name = string.Format("{0}_NAME_{1}_T{2}", item.weapon_type, item.grade, (item.itemLevel - 1) / 6);

        switch( selectedEpicData.type )
        {
            case WEAPON_TYPE.SWORD:
                selectedEpicData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SWORD;
                selectedEpicData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SWORD;
                break;
            case WEAPON_TYPE.CLAW:
                selectedEpicData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_CLAW;
                selectedEpicData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_CLAW;
                break;
            case WEAPON_TYPE.SPEAR:
                selectedEpicData.minDamage = DataManager.instance.WEAPON_MIN_DAMAGE_SPEAR;
                selectedEpicData.maxDamage = DataManager.instance.WEAPON_MAX_DAMAGE_SPEAR;
                break;
        }

        // Damage = base × (level + 2) × grade factor[3] × tower factor^((level + 1) / 6), rounded
        // to one decimal. The exponent uses integer division, so level 18 uses 19/6 = 3.
        item.minDamage = (float)System.Math.Round(selectedEpicData.minDamage * (item.itemLevel + 2) * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[3] *
            Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, (item.itemLevel + 1) / 6), 1);
        item.maxDamage = (float)System.Math.Round(selectedEpicData.maxDamage * (item.itemLevel + 2) * DataManager.instance.WEAPON_DAMAGE_GRADE_FACTOR[3] *
            Mathf.Pow(DataManager.instance.WEAPON_TOWER_FACTOR, (item.itemLevel + 1) / 6), 1);
        // The rolled damage lies between the computed min and max and is rounded to one decimal.
        item.damage = (float)System.Math.Round(UnityEngine.Random.Range(item.minDamage, item.maxDamage), 1);

        // Crit grows with level: at level 18 the minimum is 0.05 + 20 × 0.0015 = 0.08 and the
        // maximum is 0.1 + 20 × 0.003 = 0.16.
        item.minCritical = minCriticals[3] + ((item.itemLevel + 2) * 0.0015f);
        item.maxCritical = maxCriticals[3] + ((item.itemLevel + 2) * 0.0030f);
        item.critical = UnityEngine.Random.Range(item.minCritical, item.maxCritical);

        InventoryManager.instance.AddItem(item);
        // Marks the package as bought, which SetBossPackageButtons checks.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(string.Format("BossPackageBuyed{0}", epicNum), true);
    }

    /// <summary>
    /// Only currentHP decides which hearts show: hearts with an index below it are on. With 2 HP
    /// the first two hearts are active and every later one is hidden.
    /// </summary>
    public void SetHP(int currentHP, int maxHP)
    {
        for (int i = 0; i < arrObj_Heart.Length; i++)
        {
            if (i < currentHP) arrObj_Heart[i].SetActive(true);
            else arrObj_Heart[i].SetActive(false);
        }
    }

    /// <summary>
    /// Fades the top and bottom gradients in or out together.
    /// </summary>
    public void ShowTopGradation(bool isShow)
    {
        // Returns early when the top gradient already has exactly the target alpha; the bottom
        // image is assumed to match.
        if (isShow && image_GradationTop.color.a == 1 || !isShow && image_GradationTop.color.a == 0) return;

        StartCoroutine(ShowTopGradationCoroutine(isShow));
    }

    /// <summary>
    /// The fade always starts from fully transparent or fully opaque, whatever the current alpha,
    /// and takes about one second of scaled time.
    /// </summary>
    private IEnumerator ShowTopGradationCoroutine(bool isShow)
    {
        float t = 0f;
        Color color = Color.white;
        color.a = isShow ? 0f : 1f;
        
        // t is used directly as the lerp factor, so the fade lasts one second; the final alpha is
        // set after the loop.
        while( t < 1f )
        {
            color.a = Mathf.Lerp(isShow ? 0f : 1f, isShow ? 1f : 0f, t);
            image_GradationTop.color = color;
            image_GradationBottom.color = color;

            t += Time.deltaTime;
            
            yield return null;
        }

        color.a = isShow ? 1f : 0f;
        image_GradationTop.color = color;
        image_GradationBottom.color = color;
    }

    /// <summary>
    /// Null means no cooldown is running for that button. SkillButtonsEnableCoroutine and the
    /// cooldown routines check these before changing a button's state.
    /// </summary>
    public IEnumerator iEnumeratorDashCooltime, iEnumeratorDeffenseCooltime;
    /// <summary>
    /// Restarts the dash cooldown; a cooldown already running is stopped and starts over from
    /// empty.
    /// </summary>
    public void SetCooltimeDashButton(float time)
    {
        if (iEnumeratorDashCooltime != null) StopCoroutine(iEnumeratorDashCooltime);
        iEnumeratorDashCooltime = CooltimeDashButtonCoroutine(time);

        StartCoroutine(iEnumeratorDashCooltime);
    }

    /// <summary>
    /// Restarts the defense cooldown. When one was already running, its fill image is hidden, and
    /// the dash fill is also hidden, but only if no dash cooldown is running.
    /// </summary>
    public void SetCooltimeDeffenseButton(float time)
    {
        if (iEnumeratorDeffenseCooltime != null)
        {
            StopCoroutine(iEnumeratorDeffenseCooltime);
            // The dash fill stays visible if a dash cooldown is still running.
            if (iEnumeratorDashCooltime == null) image_CooltimeDashButton.enabled = false;
            image_CooltimeDeffenseButton.enabled = false;
        }
        iEnumeratorDeffenseCooltime = CooltimeDeffenseButtonCoroutine(time);

        StartCoroutine(iEnumeratorDeffenseCooltime);
    }

    /// <summary>
    /// Greys out the dash button and fills its overlay from 0 to 1 over dashCooltime, measured in
    /// the floor's scaled time.
    /// </summary>
    private IEnumerator CooltimeDashButtonCoroutine(float time)
    {
        float t = 0f;
        button_Dash.interactable = false;
        image_DashButton.color = Color.gray;
        image_CooltimeDashButton.enabled = true;
        image_CooltimeDashButton.fillAmount = 0f;

        // Runs for dashCooltime; the time argument is not used for the length.
        while (t < dashCooltime)
        {
            image_CooltimeDashButton.fillAmount = t / dashCooltime;
            // Time advances by currentFloor.timeFactor: with a factor of 0.5, a 0.5 s cooldown
            // takes 1 s of real frames.
            t += Time.deltaTime * GameManager.instance.currentFloor.timeFactor;

            yield return null;
        }
        image_CooltimeDashButton.fillAmount = 1f;
        // If a button lock is pending, the button is left disabled, because that lock's coroutine
        // will set the final state when it ends.
        if (iEnumeratorSkillButtonsEnable == null)
        {
            image_DashButton.color = Color.white;
            button_Dash.interactable = true;
            image_CooltimeDashButton.enabled = false;
        }

        iEnumeratorDashCooltime = null;
    }

    /// <summary>
    /// Same flow as the dash cooldown, using deffenseCooltime.
    /// </summary>
    private IEnumerator CooltimeDeffenseButtonCoroutine(float time)
    {
        float t = 0f;
        button_Deffense.interactable = false;
        image_DeffenseButton.color = Color.gray;
        image_CooltimeDeffenseButton.enabled = true;
        image_CooltimeDeffenseButton.fillAmount = 0f;

        while (t < deffenseCooltime)
        {
            image_CooltimeDeffenseButton.fillAmount = t / deffenseCooltime;
            t += Time.deltaTime * GameManager.instance.currentFloor.timeFactor;

            yield return null;
        }
        image_CooltimeDeffenseButton.fillAmount = 1f;
        if (iEnumeratorSkillButtonsEnable == null)
        {
            image_DeffenseButton.color = Color.white;
            button_Deffense.interactable = true;
            image_CooltimeDeffenseButton.enabled = false;
            // When the defense cooldown has fully ended, this also sets isClickInCooltime on the
            // defense button script.
            sc_Button_Deffense.isClickInCooltime = true;
        }

        iEnumeratorDeffenseCooltime = null;
    }

    /// <summary>
    /// Handle of the current button lock; null means no lock is pending. The cooldown routines
    /// check it before enabling their buttons.
    /// </summary>
    IEnumerator iEnumeratorSkillButtonsEnable;
    /// <summary>
    /// Only one lock can be pending. A new call cancels the old one, including its delayed inverse
    /// step.
    /// </summary>
    public void SetSkillButtonsEnable(bool enable, float time = 0, bool resetCooltime = false, bool isWallHit = false)
    {
        if (iEnumeratorSkillButtonsEnable != null) StopCoroutine(iEnumeratorSkillButtonsEnable);
        iEnumeratorSkillButtonsEnable = SkillButtonsEnableCoroutine(enable, time, resetCooltime, isWallHit);

        StartCoroutine(iEnumeratorSkillButtonsEnable);
    }

    /// <summary>
    /// Applies enable to all combat buttons at once. If time is greater than 0, it waits that many
    /// real seconds and then applies the opposite state, so (false, 2) means "disable for two
    /// seconds".
    /// </summary>
    private IEnumerator SkillButtonsEnableCoroutine(bool enable, float time = 0, bool resetCooltime = false, bool isWallHit = false)
    {
        // Enabling skips any button whose cooldown is still running, while disabling forces dash
        // and defense off whatever their cooldown state.
        if (enable)
        {
            if(iEnumeratorDashCooltime == null) button_Dash.interactable = enable;
            if(iEnumeratorDeffenseCooltime == null) button_Deffense.interactable = enable;
        }
        else
        {
            button_Dash.interactable = enable;
            button_Deffense.interactable = enable;
        }
        button_Attack.interactable = enable;

        // With resetCooltime, any running cooldowns are cancelled and their fill images hidden.
        // The button colours below are then set as if no cooldown were running.
        if (resetCooltime)
        {
            if (iEnumeratorDeffenseCooltime != null)
            {
                StopCoroutine(iEnumeratorDeffenseCooltime);
                iEnumeratorDeffenseCooltime = null;
                image_CooltimeDeffenseButton.enabled = false;
            }
            if (iEnumeratorDashCooltime != null)
            {
                StopCoroutine(iEnumeratorDashCooltime);
                iEnumeratorDashCooltime = null;
                image_CooltimeDashButton.enabled = false;
            }
        }

        // The tint follows the same rule: buttons still cooling keep their gray.
        if (enable)
        {
            if (iEnumeratorDashCooltime == null) image_DashButton.color = enable ? Color.white : Color.gray;
            if (iEnumeratorDeffenseCooltime == null) image_DeffenseButton.color = enable ? Color.white : Color.gray;
        }
        else
        {
            image_DashButton.color = enable ? Color.white : Color.gray;
            image_DeffenseButton.color = enable ? Color.white : Color.gray;
        }
        image_AttackButton.color = enable ? Color.white : Color.gray;

        arrSkillButton[0].SetEnable(enable);
        arrSkillButton[1].SetEnable(enable);
        arrSkillButton[2].SetEnable(enable);

        // A time of 0 applies the state once; the coroutine then clears its handle and ends.
        if (time > 0)
        {
            // Realtime waiting, so the inverse step still happens while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(time);

            // After a wall hit the lock ends with dash and defense usable and attack still
            // blocked, instead of the plain inverse.
            if(isWallHit)
            {
                SetOnlyDeffenseButton();
                iEnumeratorSkillButtonsEnable = null;
                yield break;
            }

            // Applies the opposite of enable, again skipping buttons whose cooldown is running.
            if (iEnumeratorDashCooltime == null) button_Dash.interactable = !enable;
            if (iEnumeratorDeffenseCooltime == null) button_Deffense.interactable = !enable;
            button_Attack.interactable = !enable;
            if(iEnumeratorDashCooltime == null)
            {
                image_DashButton.color = enable ? Color.gray : Color.white;
                image_CooltimeDashButton.enabled = enable;
            }
            if(iEnumeratorDeffenseCooltime == null)
            {
                image_DeffenseButton.color = enable ? Color.gray : Color.white;
                image_CooltimeDeffenseButton.enabled = enable;
            }
            image_AttackButton.color = enable ? Color.gray : Color.white;

            // All three skill buttons are enabled here, whatever enable was.
            arrSkillButton[0].SetEnable(true);
            arrSkillButton[1].SetEnable(true);
            arrSkillButton[2].SetEnable(true);
        }

        // Cleared so the cooldown routines know they may enable their buttons again.
        iEnumeratorSkillButtonsEnable = null;
    }

    /// <summary>
    /// Updates the boss HP and time bars and writes HP as "current/max" with thousands separators,
    /// for example "12,345/20,000".
    /// </summary>
    public void SetBossHP(float currentHP, float maxHP, float currentTime, float maxTime)
    {
        obj_BossHP.SetActive(true);
        image_BossHP.fillAmount = currentHP / maxHP;
        // The "#,###" format prints an empty string for 0, so the zero case writes a literal "0"
        // instead.
        if( currentHP > 0 )
            text_BossHP.text = string.Format( "{0:#,###}/{1:#,###}", (int)currentHP, (int)maxHP );
        else
            text_BossHP.text = string.Format( "0/{0:#,###}", (int)maxHP );
        image_BossTime.fillAmount = currentTime / maxTime;
    }

    /// <summary>
    /// Updates the boss countdown text; negative values are shown as 0.
    /// </summary>
    public void BossCountDownEffect(float leftTime)
    {
        if (leftTime < 0f) leftTime = 0f;
        // Whole seconds are shown at 5 and above (5.6 shows "6"), and two decimals below 5 (for
        // example "4.37").
        if (leftTime >= 5f) text_BossCountDown.text = string.Format("{0:F0}", leftTime);
        else text_BossCountDown.text = string.Format("{0:F2}", leftTime);
        // The text turns red at 5 seconds or less, so exactly 5 shows "5" in red.
        text_BossCountDown.color = leftTime > 5 ? Color.white : Color.red;
    }

    /// <summary>
    /// A 0.3-second pulse: alpha goes from 1 to about 0 (the factor t × 3.33 reaches about 1 at
    /// 0.3), and scale grows from 1 to about 1.9. Alpha is then set to 0.
    /// </summary>
    public IEnumerator BossCountDownEffectCoroutine()
    {
        float t = 0f;
        text_BossCountDownEffect.transform.localScale = Vector3.one;
        Color color = text_BossCountDownEffect.color;
        color.a = 1f;
        text_BossCountDownEffect.color = color;

        while (t < 0.3f)
        {
            color.a = Mathf.Lerp(1f, 0f, t * 3.33f);
            text_BossCountDownEffect.color = color;
            text_BossCountDownEffect.transform.localScale = Vector3.one * (t * 3f + 1f);

            t += Time.deltaTime;

            yield return null;
        }

        color.a = 0f;
        text_BossCountDownEffect.color = color;
    }
    /// <summary>
    /// Handle for the countdown flash; it is set to null when the flash coroutine ends.
    /// </summary>
    public IEnumerator iEnumeratorBossCountDownFlashEffect;

    /// <summary>
    /// Blinks the countdown text for up to 5 seconds, and blinks faster each time it toggles.
    /// </summary>
    IEnumerator BossCountDownFlashEffectCoroutine()
    {
        bool isEnable = true;
        float t = 5f, addTime = 0f, flashTime = 0.5f;
        // Stops early once the first named monster of the floor is paused, so that list must have
        // at least one entry.
        while (t >= 0f && !GameManager.instance.currentFloor.listNamed[0].isPause)
        {
            if(addTime >= flashTime)
            {
                isEnable = !isEnable;
                text_BossCountDown.gameObject.SetActive(isEnable);
                // Each toggle moves the blink interval toward 0.02 s. At 60 fps the factor is
                // about 0.167, so the first toggle cuts 0.5 to about 0.42.
                flashTime = Mathf.Lerp(flashTime, 0.02f, Time.deltaTime * 10f);
                addTime = 0f;
            }

            t -= Time.deltaTime;
            addTime += Time.deltaTime;
            yield return null;
        }

        text_BossCountDown.gameObject.SetActive(false);
        iEnumeratorBossCountDownFlashEffect = null;
    }

    /// <summary>
    /// floorCount starts at 0, so the shown floor is one higher; the total of 111 is fixed. Korean
    /// uses its own format string.
    /// </summary>
    public void SetFloorCount()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
            text_InGameFloorCount.text = string.Format("제 {0} / 111 층", GameManager.instance.floorCount + 1);
        else
            text_InGameFloorCount.text = string.Format("{0}F / 111F", GameManager.instance.floorCount + 1);
    }

    public void SetEnemyCount(bool isShow)
    {
        StartCoroutine(SetEnemyCountCoroutine(isShow));
    }

    /// <summary>
    /// Decides how many named-enemy and minion icons to show for the current floor, then turns them
    /// on one by one, 0.02 seconds apart.
    /// </summary>
    IEnumerator SetEnemyCountCoroutine(bool isShow)
    {
        int totalMinionCount = GameManager.instance.currentFloor.arrMonster.Length;
        int currentMinionCount = GameManager.instance.currentFloor.currentMonsterCount;
        int totalNamedCount = 0;

        // Named enemies per floor type: save floors 3, middle floors 2, chest floors 0, others 1.
        // The first tower (towerCount 0) has exceptions: 2 on floor index 19, 0 on floor index 9,
        // and 0 on normal floors below index 10.
        if (GameManager.instance.currentFloor.isSaveFloor)
        {
            totalNamedCount = 3;
            if (GameManager.instance.towerCount == 0 && GameManager.instance.floorCount == 19) totalNamedCount = 2;
        }
        else if (GameManager.instance.currentFloor.isMiddleFloor)
        {
            totalNamedCount = 2;
            if (GameManager.instance.towerCount == 0 && GameManager.instance.floorCount == 9) totalNamedCount = 0;
        }
        else if (GameManager.instance.currentFloor.isChestFloor)
        {
            totalNamedCount = 0;
        }
        else
        {
            totalNamedCount = 1;
            if (GameManager.instance.towerCount == 0 && GameManager.instance.floorCount < 10) totalNamedCount = 0;
        }
        int currentNamedCount = GameManager.instance.currentFloor.currentNamedCount;

        // One WaitForSeconds instance is reused for every wait, so no new wait object is created
        // per icon.
        WaitForSeconds wait = new WaitForSeconds(0.02f);
        for (int i = 0; i < arrObj_InGameNamed.Length; i++)
        {
            // With isShow false, the loops still wait 0.02 seconds per icon but do not change any
            // icon.
            if(isShow) arrObj_InGameNamed[i].gameObject.SetActive(i < totalNamedCount);
            yield return wait;
        }

        for (int i = 0; i < arrObj_InGameMinion.Length; i++)
        {
            if(isShow) arrObj_InGameMinion[i].gameObject.SetActive(i < totalMinionCount);
            yield return wait;
        }
    }

    /// <summary>
    /// Copies the current skull count into the menu counter and the in-game counter, and can play
    /// their bump animation.
    /// </summary>
    public void SetSkullText(bool isSkullAnimationTriggerOn = true)
    {
        text_SkullCount.text = string.Format("{0}", GameManager.instance.skullCount);
        text_InGameSkullCount.text = string.Format("{0}", GameManager.instance.skullCount);

        if (isSkullAnimationTriggerOn)
        {
            ani_Skull.SetTrigger("Skull");
            ani_InGameSkull.SetTrigger("Skull");
        }
    }

    public void SetGoldSkullText(bool isSkullAnimationTriggerOn = true)
    {
        text_GoldSkullCount.text = string.Format("{0}", GameManager.instance.goldSkullCount);

        if (isSkullAnimationTriggerOn)
            ani_GoldSkull.SetTrigger("Skull");
    }

    public void SetSoulText(bool isSkullAnimationTriggerOn = true)
    {
        text_SoulCount.text = string.Format("{0}", GameManager.instance.soulCount);

        if (isSkullAnimationTriggerOn)
            ani_Soul.SetTrigger("Skull");
    }

    /// <summary>
    /// Unlike SetMainMenu, the badge here shows GameManager.chestCount directly, with no "99+" cap.
    /// </summary>
    public void SetChestText(bool isAnimationTriggerOn = true)
    {
        text_ChestCount.text = string.Format("{0}", GameManager.instance.chestCount);
        // A count of zero or less hides the badge and disables and greys the chest button.
        if (GameManager.instance.chestCount <= 0)
        {
            obj_Main_Chest_Badge.SetActive(false);
            button_Main_Chest.interactable = false;
        }
        else
        {
            obj_Main_Chest_Badge.SetActive(true);
            text_BadgeCount.text = GameManager.instance.chestCount.ToString();
            button_Main_Chest.interactable = true;
        }
        button_Main_Chest.GetComponent<Image>().color = button_Main_Chest.interactable ? Color.white : Color.gray;

        text_InGameChestCount.text = string.Format("{0}", GameManager.instance.chestCount);

        if (isAnimationTriggerOn)
        {
            ani_chest.SetTrigger("Skull");
            ani_InGameChest.SetTrigger("Skull");
        }
    }

    /// <summary>
    /// Counts a text label from startCount up or down to endCount over 0.25 seconds of frame time,
    /// and sets the exact final value at the end.
    /// </summary>
    public IEnumerator TextCountCoroutine(Text text, int startCount, int endCount)
    {
        float t = 0f;
        bool isSkip = false;
        // The label only updates on every second frame, and t only grows on those frames, so the
        // count takes about twice as many frames as the 0.25 s suggests. The factor t × 4 reaches
        // 1 at 0.25: counting from 100 to 200 with t = 0.1 shows 140.
        while (t < 0.25f)
        {
            if (!isSkip)
            {
                text.text = Mathf.Round(Mathf.Lerp(startCount, endCount, t * 4f)).ToString();
                t += Time.deltaTime;

                // When counting up, the soul counter's animation is triggered on each updated
                // frame, whichever label is counting.
                if (startCount < endCount) ani_Soul.SetTrigger("Skull");
            }
            isSkip = !isSkip;
            yield return null;
        }
        text.text = endCount.ToString();
    }

    /// <summary>
    /// Skill buttons are indexed DASH 0, DEFFENSE 1, ATTACK 2, and the gauge is sent as a fraction:
    /// 30 of 60 becomes 0.5.
    /// </summary>
    public void AddSkillGage(SKILL skill, int bubbleCount, float gage, float maxGage)
    {
        switch (skill)
        {
            case SKILL.DASH:
                arrSkillButton[0].SetBubbleAndGage(bubbleCount, gage / maxGage);
                break;
            case SKILL.DEFFENSE:
                arrSkillButton[1].SetBubbleAndGage(bubbleCount, gage / maxGage);
                break;
            case SKILL.ATTACK:
                arrSkillButton[2].SetBubbleAndGage(bubbleCount, gage / maxGage);
                break;
        }
    }

    public void DisableSkillButton(SKILL skill)
    {
        switch (skill)
        {
            case SKILL.DASH:
                arrSkillButton[0].SetEnable(false);
                break;
            case SKILL.DEFFENSE:
                arrSkillButton[1].SetEnable(false);
                break;
            case SKILL.ATTACK:
                arrSkillButton[2].SetEnable(false);
                break;
        }
    }

    /// <summary>
    /// Pauses the run behind the options panel.
    /// </summary>
    public void Click_Pause()
    {
        // The panel's animator is turned off so it does not overwrite the fixed 0.8 scale set
        // next.
        panel_Option.GetComponent<Animator>().enabled = false;

        panel_Option.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 0f);
        // A time scale of 0 freezes everything driven by deltaTime, including the cooldown and
        // fade coroutines. Waits measured in real time keep running.
        Time.timeScale = 0;
    }

    public void Click_Resume()
    {
        panel_Option.GetComponent<Animator>().enabled = true;

        Time.timeScale = 1f;
    }

    /// <summary>
    /// Leaves the current run for the Main scene with the time scale restored to 1. Leaving a PvP
    /// match is scored as a loss first.
    /// </summary>
    public void Click_ExitTower()
    {
        Time.timeScale = 1f;

        // SetPvPScore applies only once per component, so this loss is not added on top of a score
        // that was already saved.
        if( GameManager.instance.isPvPMode )
        {
            int beforeScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PvPScore", 50);
            SetPvPScore(beforeScore, false);
        }

        QuestManager.instance.Save();

        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Opens the yes/no popup. Yes always hides the popup first, then calls callback_Yes when one
    /// is given; a null callback just closes it.
    /// </summary>
    public void ShowPopup(string text, UnityEngine.Events.UnityAction callback_Yes)
    {
        SoundManager.instance.Play("ui_popup_open");

        text_Popup.text = text;

        // Clearing all listeners first means callbacks from earlier popups never run again.
        button_PopupYes.onClick.RemoveAllListeners();
        button_PopupYes.onClick.AddListener(HidePopup);
        if (callback_Yes != null)
        {
            button_PopupYes.onClick.AddListener(callback_Yes);
        }

        obj_Popup_YesOrNo.SetActive(true);
        obj_Popup_Ok.SetActive(false);

        panel_Popup.SetActive(true);
    }

    public void ShowPopupMessage( string text )
    {
        SoundManager.instance.Play("ui_popup_open");

        text_Popup.text = text;

        obj_Popup_YesOrNo.SetActive(false);
        obj_Popup_Ok.SetActive(true);

        panel_Popup.SetActive(true);
    }

    public void HidePopup()
    {
        panel_Popup.SetActive(false);

        SoundManager.instance.Play("ui_popup_close");
    }

    /// <summary>
    /// Opening the inventory hides the menu at once and shows the panels after 0.5 seconds; closing
    /// hides the panels at once and shows the menu.
    /// </summary>
    public void SetMainAnimator_Inventory(bool isShow)
    {
        ani_Main.SetBool("Inventory", isShow);

        StartCoroutine(InventoryCoroutine(isShow));

        SetMainMenu(!isShow);
    }

    /// <summary>
    /// The 0.5 s delay on opening lets the menu animation play before the panels appear.
    /// </summary>
    IEnumerator InventoryCoroutine(bool isShow)
    {
        yield return new WaitForSeconds( isShow ? 0.5f : 0f );

        panel_Inventory.SetActive(isShow);
        panel_InventoryInfo.SetActive(isShow);
    }

    /// <summary>
    /// Shows the menu only when opening; on closing, ChestCoroutine brings the menu back after the
    /// panel is gone.
    /// </summary>
    public void SetMainAnimator_Chest(bool isShow)
    {
        ani_Main.SetBool("Chest", isShow);

        StartCoroutine(ChestCoroutine(isShow));

        if (isShow) SetMainMenu(false);
    }

    public void ShowMainMenu(bool isShow = true)
    {
        SetMainMenu(isShow);
    }

    /// <summary>
    /// PvP uses the same "Chest" animator parameter as the chest screen.
    /// </summary>
    public void SetMainAnimator_PvP(bool isShow)
    {
        SoundManager.instance.Play("ui_btn_click");

        // The PvP screen uses the "Chest" animator flag for its transition.
        ani_Main.SetBool("Chest", isShow);

        StartCoroutine(PvPCoroutine(isShow));

        if (isShow) SetMainMenu(false);
    }


    /// <summary>
    /// Sets up the PvP panel, shows it after 0.5 seconds or hides it at once, and when closing
    /// shows the menu half a second later.
    /// </summary>
    IEnumerator PvPCoroutine(bool isShow)
    {
        // Initialize runs on both opening and closing, before the delay.
        ui_PvP.Initialize();

        yield return new WaitForSeconds( isShow ? 0.5f : 0f );

        panel_PvP.SetActive(isShow);

        if (!isShow)
        {
            yield return new WaitForSeconds(0.5f);
            SetMainMenu();
        }
    }

    public void SetMainAnimator_Shop(bool isShow)
    {
    }

    /// <summary>
    /// Shows or hides the chest panel. On closing it recounts the badge from the stored chest list
    /// before bringing back the menu.
    /// </summary>
    IEnumerator ChestCoroutine(bool isShow)
    {
        yield return new WaitForSeconds( isShow ? 0.5f : 0f );

        panel_Chest.SetActive(isShow);

        if (!isShow)
        {
            yield return new WaitForSeconds(0.5f);
            string chestList = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Chest", string.Empty);
            if (string.IsNullOrEmpty(chestList))
            {
                obj_Main_Chest_Badge.SetActive(false);
                button_Main_Chest.interactable = false;
            }
            else
            {
                obj_Main_Chest_Badge.SetActive(true);
                string[] arrChest = chestList.Split('|');
                // This recount has no "99+" cap, unlike SetMainMenu; the SetMainMenu call just
                // below applies the capped rule again anyway.
                text_BadgeCount.text = (arrChest.Length - 1).ToString();
                button_Main_Chest.interactable = true;
            }
            button_Main_Chest.GetComponent<Image>().color = button_Main_Chest.interactable ? Color.white : Color.gray;

            SetMainMenu();
        }
    }

    /// <summary>
    /// Adds ten minutes of auto play. If the stored "Auto" time has already passed, the ten minutes
    /// start from now. Otherwise they are added to GameManager.autoTime, so 3 minutes left becomes
    /// 13.
    /// </summary>
    public void Click_Auto()
    {
        GameManager.instance.isAuto = true;

        DateTime t = DateTime.Parse(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Auto", DateTime.MinValue.ToString()));
        // The expiry check reads the stored "Auto" value, parsed with the current culture. The
        // extension adds to the in-memory autoTime.
        if (t.Subtract(DateTime.Now).TotalSeconds < 0)
        {
            GameManager.instance.autoTime = DateTime.Now.AddMinutes(10);
        }
        else
        {
            GameManager.instance.autoTime = GameManager.instance.autoTime.AddMinutes(10);
        }
        // Saved with the current culture, matching the DateTime.Parse above.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Auto", GameManager.instance.autoTime.ToString());
    }

    /// <summary>
    /// Opens the shop from the menu: the character walks out, the camera glides to the top stop,
    /// and on arrival isShopping turns on and the character walks back in.
    /// </summary>
    public void Click_Shop()
    {
        SetMainMenu(false);

        obj_Background_Shop.SetActive(true);
        obj_UI_Shop.SetActive(true);
        uI_Shop.Initialize();

        camShopStartHeight = 0f;
        isScrolling = false;
        if( iEnumeratorMoveBackgroundPosition != null )
        {
            StopCoroutine(iEnumeratorMoveBackgroundPosition);
            iEnumeratorMoveBackgroundPosition = null;
        }
        // Any earlier camera move is stopped first so two moves never fight over the camera.
        iEnumeratorMoveBackgroundPosition = MoveBackgroundCamPosition(arrShopHeight[0]);
        StartCoroutine(iEnumeratorMoveBackgroundPosition);

        if( iEnumeratorMoveCharacterInShop != null ) StopCoroutine(iEnumeratorMoveCharacterInShop);
        iEnumeratorMoveCharacterInShop = MoveCharacterInShop(false, 0f);
        StartCoroutine(iEnumeratorMoveCharacterInShop);
    }

    /// <summary>
    /// Opens the shop straight at stop 2, or at stop 1 when the inventory is on the pet tab.
    /// </summary>
    public void Click_Shop_In_Inventory()
    {
        SetMainMenu(false);

        obj_Background_Shop.SetActive(true);
        obj_UI_Shop.SetActive(true);
        uI_Shop.Initialize();

        camShopStartHeight = 0f;
        isScrolling = false;
        float target = arrShopHeight[2];
        // Stop 1 is used for the pet tab and stop 2 for every other inventory tab.
        if( uI_Inventory.state == INVENTORY_STATE.PET ) target = arrShopHeight[1];

        if( iEnumeratorMoveBackgroundPosition != null )
        {
            StopCoroutine(iEnumeratorMoveBackgroundPosition);
            iEnumeratorMoveBackgroundPosition = null;
        }
        iEnumeratorMoveBackgroundPosition = MoveBackgroundCamPosition(target);
        StartCoroutine(iEnumeratorMoveBackgroundPosition);

        if( iEnumeratorMoveCharacterInShop != null ) StopCoroutine(iEnumeratorMoveCharacterInShop);
        iEnumeratorMoveCharacterInShop = MoveCharacterInShop(false, target);
        StartCoroutine(iEnumeratorMoveCharacterInShop);
    }

    /// <summary>
    /// Hides the back button. While shopping, it glides the camera back to height 0, which closes
    /// the shop and shows the menu on arrival; otherwise it closes the collection view instead.
    /// </summary>
    public void Click_Shop_Back()
    {
        obj_Shop_BackButton.SetActive(false);
        // isShopping is cleared right away so Update stops reading drags during the glide back.
        if( isShopping )
        {
            isShopping = false;
            isScrolling = false;
            if( iEnumeratorMoveBackgroundPosition != null )
            {
                StopCoroutine(iEnumeratorMoveBackgroundPosition);
                iEnumeratorMoveBackgroundPosition = null;
            }
            iEnumeratorMoveBackgroundPosition = MoveBackgroundCamPosition(0);
            StartCoroutine(iEnumeratorMoveBackgroundPosition);

            if( iEnumeratorMoveCharacterInShop != null ) StopCoroutine(iEnumeratorMoveCharacterInShop);
            iEnumeratorMoveCharacterInShop = MoveCharacterInShop(false, 0f);
            StartCoroutine(iEnumeratorMoveCharacterInShop);
        }
        else
        {
            // With no shop open, Escape while the collection is showing also reaches this branch.
            ui_Collection.Click_HideCollection();
        }
    }

    /// <summary>
    /// Turns true only when a camera glide to a non-zero height finishes, so drags are ignored
    /// while the camera is still moving.
    /// </summary>
    public bool isShopping = false;
    IEnumerator iEnumeratorMoveBackgroundPosition;
    /// <summary>
    /// Evaluated with normalized time from 0 to 1 over the 1.5-second glide to shape its easing.
    /// </summary>
    public AnimationCurve curveBackgroundCamMove;

    /// <summary>
    /// Glides the camera to height over 1.5 seconds along the curve. A target of exactly 0 means
    /// leaving the shop, and any other value means arriving at a stop.
    /// </summary>
    IEnumerator MoveBackgroundCamPosition(float height)
    {
        Vector3 startPos = ts_Background_Camera.position;
        Vector3 targetPos = ts_Background_Camera.position;
        targetPos.y = height;

        float t = 0f;
        while (t < 1.5f)
        {
            ts_Background_Camera.position = Vector3.Lerp(startPos, targetPos, curveBackgroundCamMove.Evaluate(t / 1.5f));
            t += Time.deltaTime;

            yield return null;
        }
        // Arriving at 0 hides the shop objects and the back button and shows the menu again.
        if(height == 0)
        {
            obj_Background_Shop.SetActive(false);
            obj_UI_Shop.SetActive(false);
            SetMainMenu();
            obj_Shop_BackButton.SetActive(false);
        }
        else
        {
            isShopping = true;
            if( iEnumeratorMoveCharacterInShop != null ) StopCoroutine(iEnumeratorMoveCharacterInShop);
            iEnumeratorMoveCharacterInShop = MoveCharacterInShop(true, height);
            StartCoroutine(iEnumeratorMoveCharacterInShop);

            obj_Shop_BackButton.SetActive(true);
        }
    }

    IEnumerator iEnumeratorMoveCharacterInShop;
    /// <summary>
    /// Walks the shop character in (facing right from x 76 toward 77.5 at the given height) or out
    /// (facing left back to x 76). After walking out it faces forward again and is reset to a fixed
    /// local position.
    /// </summary>
    IEnumerator MoveCharacterInShop(bool isIn, float height)
    {
        Vector3 pos = ts_Character.position;
        Vector3 scale = ts_Character.localScale;
        // When walking in, the character is placed at x 76 and the height first, so it always
        // starts from the same side.
        if (isIn)
        {
            scale.x = 1f;
            ts_Character.localScale = scale;
            pos.x = 76f;
            pos.y = height;
            ts_Character.position = pos;

            Vector3 targetPos = pos;
            targetPos.x = 77.5f;

            float t = 0f;
            ani_Character.SetBool("Move", true);
            while (t < 0.5f)
            {
                // The factor t × 1.8 is just under 0.9 when t reaches 0.5, so the character ends
                // about 90% of the way, near x 77.35.
                ts_Character.position = Vector3.Lerp(pos, targetPos, t * 1.8f);
                t += Time.deltaTime;

                yield return null;
            }
            ani_Character.SetBool("Move", false);
        }
        else
        {
            // A negative x scale mirrors the sprite so the character faces the way it is walking.
            scale.x = -1f;
            ts_Character.localScale = scale;
            Vector3 targetPos = pos;
            targetPos.x = 76f;

            float t = 0f;
            ani_Character.SetBool("Move", true);
            while (t < 0.5f)
            {
                ts_Character.position = Vector3.Lerp(pos, targetPos, t * 1.8f);
                t += Time.deltaTime;

                yield return null;
            }
            ani_Character.SetBool("Move", false);
            scale.x *= -1f;
            ts_Character.localScale = scale;
            // Resets the character to a fixed local offset above its parent after walking out,
            // wherever the walk ended.
            ts_Character.localPosition = Vector3.up * 0.163116f;
        }

        iEnumeratorMoveCharacterInShop = null;
    }

    /// <summary>
    /// Shows the end-of-run screen. In PvP it only hides the PvP HUD; the PvP result comes from
    /// ShowPvPResult.
    /// </summary>
    public void ShowResult(bool isComplete, int key = 0)
    {
        if( GameManager.instance.isPvPMode )
        {
            ingame_PvP.gameObject.SetActive(false);
        }
        else
        {
            // Equipment grade roll: below 0.1 gives 4 (10%), below 0.4 gives 3 (30%), otherwise 2
            // (60%).
            int equipmentGrade = 2;
            float rand = UnityEngine.Random.value;
            if( rand < 0.1f ) equipmentGrade = 4;
            else if( rand < 0.4f ) equipmentGrade = 3;

            ingame.ShowResult(isComplete, resultSkullCount, equipmentGrade, listResultChestNum.ToArray(), key);
        }
    }

    /// <summary>
    /// True once the current drag has sent the character walking off.
    /// </summary>
    bool isOut = false;
    /// <summary>
    /// True from a press until its release while shopping; Update's camera-follow step runs only
    /// while it is set.
    /// </summary>
    public bool isScrolling = false;
    public float scrollStartHeight = 0;
    public float camShopStartHeight = 0;

    /// <summary>
    /// Shop camera stops from top to bottom. Update's snap bands and the drag clamp both rely on
    /// this descending order.
    /// </summary>
    readonly float[] arrShopHeight = new float[] { -39.89f, -44f, -48.09f, -52.17f, -56.26f };

    /// <summary>
    /// Applies the PvP score change at once, then shows the result panel one second later with the
    /// before score and the change.
    /// </summary>
    public IEnumerator ShowPvPResult(bool isComplete)
    {
        int beforeScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PvPScore", 50);

        // The score is saved before the delay, so leaving during that second does not lose it.
        int getScore = SetPvPScore(beforeScore, isComplete);

        yield return new WaitForSeconds(1.0f);

        pvp_Result.gameObject.SetActive(true);

        pvp_Result.ShowResult(beforeScore, getScore);
    }

    /// <summary>
    /// Guard so the PvP score changes only once per UIManager, whichever path reaches it first:
    /// result, exit or quit.
    /// </summary>
    bool isPvPScoreSaved = false;
    /// <summary>
    /// Works out and saves the PvP score change, updates the win streak, caps the score at
    /// ui_PvP.maxScore + 600, reports score milestones and returns the points gained or lost.
    /// </summary>
    public int SetPvPScore(int beforeScore, bool isComplete)
    {
        // Later calls return 0 and change nothing.
        if( isPvPScoreSaved )
            return 0;

        isPvPScoreSaved = true;

        int getScore = 0;
        int winning = 0;
        int realScore = 0;

        // A win adds a random 10 to 15, because the integer upper bound is exclusive; a loss
        // subtracts an amount.
        if( isComplete )
        {
            getScore = UnityEngine.Random.Range(10, 16);
        }
        else
        {
            getScore = UnityEngine.Random.Range(-10, -13);
        }

        realScore = beforeScore + getScore;

        // At zero or below, 0 is stored, but realScore and the returned value keep the raw sum and
        // the streak is left unchanged.
        if( beforeScore + getScore <= 0 )
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvPScore", 0);
        }
        else if( beforeScore + getScore >= instance.ui_PvP.maxScore + 600 )
        {
            // Reaching the cap: a win still extends the streak (with no bonus), and a loss resets
            // it.
            winning = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PvPWinning", 0);
            if( getScore > 0 )
            {
                winning++;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvPWinning", winning);
            }
            else
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvPWinning", 0);
            }

            // The gain is reduced to what fits under the cap. With a cap of 1600, before 1595 and
            // +12, the gain becomes 5 and 1600 is stored.
            getScore = instance.ui_PvP.maxScore + 600 - beforeScore;
            realScore = instance.ui_PvP.maxScore + 600;
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvPScore", realScore);

            if( getScore > 0 )
            {
                // Reports every multiple of 50 below the new score that is above "SendPvPPoint"
                // (default 50), so each milestone is sent once. With 150 stored and a score of
                // 260, it sends 200 and 250 and stores 250.
                for( int num = 0; ( num + 1 ) * 50 < realScore; num++ )
                {
                    int score = ( num + 1 ) * 50;
                    if( score > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SendPvPPoint", 50) )
                    { 
                        GoogleAnalyticsV3.instance.LogEvent( "Game", "_PvP", string.Format( "_Point_{0:D5}", score ), 1);
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SendPvPPoint", score);
                    }
                }
            }
        }
        else
        {
            // Normal range: wins extend the streak, and a loss sets it to 0.
            winning = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PvPWinning", 0);
            if( getScore > 0 )
            {
                winning++;
                // From the third win in a row, each win adds 5 × (streak − 2): the third gives +5,
                // the fourth +10.
                if( winning > 2 )
                {
                    getScore += 5 * ( winning - 2 );
                }
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvPWinning", winning);
            }
            else
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvPWinning", 0);
            }

            // The streak bonus can push past the cap, so the sum is checked against it again.
            if( beforeScore + getScore > instance.ui_PvP.maxScore + 600 )
            {
                getScore = instance.ui_PvP.maxScore + 600 - beforeScore;
                realScore = instance.ui_PvP.maxScore + 600;
            }
            else
            {
                realScore = beforeScore + getScore;
            }
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvPScore", realScore);

            if( getScore > 0 )
            {
                for( int num = 0; ( num + 1 ) * 50 < realScore; num++ )
                {
                    int score = ( num + 1 ) * 50;
                    if( score > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SendPvPPoint", 50) )
                    { 
                        GoogleAnalyticsV3.instance.LogEvent( "Game", "_PvP", string.Format( "_Point_{0:D5}", score ), 1);
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SendPvPPoint", score);
                    }
                }
            }
        }

        // The reported score is the uncapped-at-zero value computed above, which can differ from
        // the stored "PvPScore".
        GameManager.instance.ReportScore(realScore);

        return getScore;
    }

    /// <summary>
    /// After a wall hit: any pending lock is cancelled, dash and defense become usable, attack is
    /// blocked, and all three skill buttons are disabled.
    /// </summary>
    public void SetOnlyDeffenseButton()
    {
        if (iEnumeratorSkillButtonsEnable != null)
        {
            StopCoroutine(iEnumeratorSkillButtonsEnable);
            iEnumeratorSkillButtonsEnable = null;
        }

        button_Dash.interactable = true;
        image_DashButton.color = Color.white;

        button_Deffense.interactable = true;
        image_DeffenseButton.color = Color.white;

        button_Attack.interactable = false;
        image_AttackButton.color = Color.gray;

        DisableSkillButton(SKILL.DASH);
        DisableSkillButton(SKILL.DEFFENSE);
        DisableSkillButton(SKILL.ATTACK);
    }

    IEnumerator iEnumeratorShowGoldSkullEffectCoroutine;
    /// <summary>
    /// Restarting cancels the previous run's delayed cleanup. Icons already flying keep going,
    /// because each has its own coroutine.
    /// </summary>
    public void ShowGoldSkullEffect(MONEY type, int count)
    {
        // Only the outer effect is stopped; the per-icon coroutines were started separately and
        // are not stopped with it.
        if (iEnumeratorShowGoldSkullEffectCoroutine != null) StopCoroutine(iEnumeratorShowGoldSkullEffectCoroutine);
        iEnumeratorShowGoldSkullEffectCoroutine = ShowGoldSkullEffectCoroutine(type, count);

        StartCoroutine(iEnumeratorShowGoldSkullEffectCoroutine);
    }

    /// <summary>
    /// Shows a currency gain. Skull, gold skull and soul get a "+N" label and up to 15 icons flying
    /// to their counter; red soul and key show the notice object instead. After 2 seconds all
    /// labels and the notice are cleared.
    /// </summary>
    private IEnumerator ShowGoldSkullEffectCoroutine(MONEY type, int count)
    {
        WaitForSeconds wait = new WaitForSeconds(0.02f);
        Vector3 startPos = Vector3.zero;
        Vector3 targetPos = Vector3.zero;

        switch (type)
        {
            case MONEY.SKULL:
                targetPos = image_SkullIcon.transform.position;
                text_SkullGet.text = string.Format("+{0}", count);
                break;
            case MONEY.GOLDSKULL:
                targetPos = image_GoldSkullIcon.transform.position;
                text_GoldSkullGet.text = string.Format("+{0}", count);
                break;
            case MONEY.SOUL:
                targetPos = image_SoulIcon.transform.position;
                text_SoulGet.text = string.Format("+{0}", count);
                break;
            case MONEY.KEY:
                break;
        }
        // Red souls and keys share obj_GetRedSoul. Children 1 to 4 pick the icon: red soul single,
        // red soul multiple, key single, key multiple.
        if (type == MONEY.RED_SOUL)
        {
            obj_GetRedSoul.SetActive(false);
            obj_GetRedSoul.SetActive(true);
            // A count of exactly 1 uses the single-item text and icon; any other count uses the
            // multiple version.
            if (count == 1)
            {
                text_GetRedSoul.text = JsonManager.instance.GetLanguageText("RED_SOUL_1");
                obj_GetRedSoul.transform.GetChild(1).gameObject.SetActive(true);
                obj_GetRedSoul.transform.GetChild(2).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(3).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(4).gameObject.SetActive(false);
            }
            else
            {
                text_GetRedSoul.text = JsonManager.instance.GetLanguageText("RED_SOUL_11");
                obj_GetRedSoul.transform.GetChild(1).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(2).gameObject.SetActive(true);
                obj_GetRedSoul.transform.GetChild(3).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(4).gameObject.SetActive(false);
            }
        }
        else if (type == MONEY.KEY)
        {
            obj_GetRedSoul.SetActive(false);
            obj_GetRedSoul.SetActive(true);
            if (count == 1)
            {
                text_GetRedSoul.text = JsonManager.instance.GetLanguageText("KEY_1");
                obj_GetRedSoul.transform.GetChild(1).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(2).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(3).gameObject.SetActive(true);
                obj_GetRedSoul.transform.GetChild(4).gameObject.SetActive(false);
            }
            else
            {
                text_GetRedSoul.text = JsonManager.instance.GetLanguageText("KEY_11");
                obj_GetRedSoul.transform.GetChild(1).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(2).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(3).gameObject.SetActive(false);
                obj_GetRedSoul.transform.GetChild(4).gameObject.SetActive(true);
            }
        }
        else
        {
            // At most 15 icons fly however large the amount is; a count of 0 or less spawns none.
            int spawnCount = Mathf.Clamp(count, 0, 15);

            for (int i = 0; i < spawnCount; i++)
            {
                // Start points are random within the middle 60% of the screen on each axis.
                startPos.x = UnityEngine.Random.Range(Screen.width * 0.2f, Screen.width * 0.8f);
                startPos.y = UnityEngine.Random.Range(Screen.height * 0.2f, Screen.height * 0.8f);
                // A depth of 1 puts the start point one unit in front of the popup camera when
                // turned into a world position.
                startPos.z = 1f;

                startPos = cam_Popup.ScreenToWorldPoint(startPos);

                StartCoroutine(GoldSkullMoveCoroutine(type, startPos, targetPos));
            }

        }

        // The labels stay for 2 seconds; a new call within that time replaces them and restarts
        // the wait.
        yield return new WaitForSeconds(2f);

        text_SkullGet.text = string.Empty;
        text_GoldSkullGet.text = string.Empty;
        text_SoulGet.text = string.Empty;
        iEnumeratorShowGoldSkullEffectCoroutine = null;
        obj_GetRedSoul.SetActive(false);
    }

    /// <summary>
    /// Moves one pooled icon from its start point to the counter and then returns it to the pool.
    /// Red souls only wait in place.
    /// </summary>
    private IEnumerator GoldSkullMoveCoroutine(MONEY type, Vector3 startPos, Vector3 targetPos)
    {
        SoundManager.instance.Play("ui_looting_start");
        // If the pool has no free "GoldSkull", this icon is skipped; the start sound has already
        // played.
        Transform goldSkull = PoolManager.instance.ActivateObject("GoldSkull", null);
        if( goldSkull == null )
            yield break;
        switch (type)
        {
            case MONEY.SKULL:
                goldSkull.GetComponent<SpriteRenderer>().sprite = sprite_Skull;
                break;
            case MONEY.GOLDSKULL:
                goldSkull.GetComponent<SpriteRenderer>().sprite = sprite_GoldSkull;
                break;
            case MONEY.SOUL:
                goldSkull.GetComponent<SpriteRenderer>().sprite = sprite_Soul;
                break;
            case MONEY.RED_SOUL:
                goldSkull.GetComponent<SpriteRenderer>().sprite = sprite_RedSoul;
                break;
        }
        goldSkull.position = startPos;
        float time = 0f;

        // Each icon waits half a second where it appeared before moving.
        yield return new WaitForSeconds(0.5f);

        if (type != MONEY.RED_SOUL)
        {
            while (time < 0.5f)
            {
                // Each frame covers a fixed share of the remaining distance (about 11.7% at 60
                // fps), so the icon slows as it arrives and may stop just short after the 0.5
                // seconds.
                goldSkull.position = Vector3.Lerp(goldSkull.position, targetPos, Time.deltaTime * 7f);
                time += Time.deltaTime;
                yield return null;
            }

            SoundManager.instance.Play("ui_looting_laning");
        }
        else
            yield return new WaitForSeconds(0.5f);

        // Returned to the pool by the object's name, which is how the pool identifies it.
        PoolManager.instance.DeactivateObject( "GoldSkull", goldSkull.gameObject.name );
    }

    public void Click_PvP()
    {
        StartCoroutine(StartPvP());
    }

    /// <summary>
    /// Shows the PvP loading screen for a random 2 to 5 seconds, then either reports no connection
    /// or charges the fee, counts the try and starts the match.
    /// </summary>
    IEnumerator StartPvP()
    {
        obj_PvP_Loading.SetActive(true);

        // The connection is checked only after this wait, so a missing connection is reported
        // after the loading screen.
        yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));

        // The fee and the try count are applied only when a connection is available.
        if( Application.internetReachability == NetworkReachability.NotReachable )
        {
            obj_PvP_Loading.SetActive(false);
            ShowPopupMessage( JsonManager.instance.GetLanguageText("INTERNET_NOT_CONNECTED") );
        }
        else
        {
            // The entry fee is taken from the skull count before the match starts.
            int price = ui_PvP.price;
            GameManager.instance.skullCount -= price;
            GoogleAnalyticsV3.instance.LogEvent( "Game", "_PvP", string.Format( "_Fee_{0:D4}", price), 1);

            obj_PvP_Loading.SetActive(false);

            panel_PvP.SetActive(false);

            // Increments the daily try counter that Start resets once a day.
            int pvpTryCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PvP_TRY_COUNT", 0);

            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("PvP_TRY_COUNT", ++pvpTryCount);

            GameManager.instance.PvPGameStart();
        }
    }

    /// <summary>
    /// Quitting during a PvP match counts as a loss, unless a score was already saved.
    /// </summary>
    void OnApplicationQuit()
    {
        if( GameManager.instance.isPvPMode )
        {
            int beforeScore = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PvPScore", 50);
            SetPvPScore(beforeScore, false);
        }
    }

    /// <summary>
    /// Opens the talent screen: the menu hides at once and the panel appears after half a second.
    /// </summary>
    public void Click_Talent()
    {
        ani_Main.SetBool("Talent", true);
        StartCoroutine(TalentCoroutine(true));
        SetMainMenu(false);
    }

    /// <summary>
    /// Shows the talent panel after 0.5 seconds and initializes it, or hides it at once and shows
    /// the menu 0.5 seconds later.
    /// </summary>
    IEnumerator TalentCoroutine(bool isShow)
    {
        yield return new WaitForSeconds( isShow ? 0.5f : 0f );

        panel_Talent.gameObject.SetActive(isShow);

        if( isShow )
        {
            // Calls Initialize on every component in the panel's hierarchy that has it;
            // DontRequireReceiver avoids an error when none does.
            panel_Talent.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            SetMainMenu();
        }
    }

    public void Click_Talent_Back()
    {
        ani_Main.SetBool("Talent", false);
        StartCoroutine(TalentCoroutine(false));
        SoundManager.instance.Play("ui_btn_click");
    }

    /// <summary>
    /// Fills the demonization gauge with current/total, so 7 of 10 fills 0.7.
    /// </summary>
    public void SetDemonizationGauge(int current, int total)
    {
        image_DemonizationGuage.fillAmount = (float)current / total;
        // The first time the gauge is full while the button is still off, it plays the particles,
        // swaps to the filled frame, triggers the animation and enables the button. Further calls
        // skip this because the button is then interactable.
        if (!button_Demonization.interactable && current >= total)
        {
            stp_Demonization.Play();
            image_DemonizationFrame.sprite = arrSprite_DemonizationFrame[1];
            if (!button_Demonization.interactable) image_DemonizationFrame.GetComponent<Animator>().SetTrigger("Filled");
            button_Demonization.interactable = true;
        }
    }

    /// <summary>
    /// Starts demonization: the button is disabled so it cannot be used again while the gauge
    /// drains.
    /// </summary>
    public void Click_Demonization()
    {
        button_Demonization.interactable = false;
        GameManager.instance.playerController.Demonization();

        StartCoroutine(DemonizationGaugeDownCoroutine());
    }

    /// <summary>
    /// Drains the gauge after a 1-second delay, then restores the empty frame and stops the
    /// particles.
    /// </summary>
    IEnumerator DemonizationGaugeDownCoroutine()
    {
        yield return new WaitForSeconds(1);
        float t = 0;
        // Base 10 seconds, lengthened by the DEVIL_TIME_UP talent value: a value of 0.2 gives 12
        // seconds.
        float duration = 10f * (1f + TalentManager.instance.GetValue(TALENT.DEVIL_TIME_UP));
        
        while ( t < duration )
        {
            // The drain clock stops while the player is paused or the tower is climbing floors, so
            // that time does not count.
            if ( !GameManager.instance.playerController.isPause && !GameManager.instance.isFloorClimbing )
            {
                image_DemonizationGuage.fillAmount = Mathf.Lerp(1, 0, t / duration);
                t += Time.deltaTime;
            }

            yield return null;
        }
        // Once the drain ends, the gauge goes back to empty with the normal frame and no
        // particles; a full gauge is needed before the button is enabled again.
        image_DemonizationFrame.sprite = arrSprite_DemonizationFrame[0];
        stp_Demonization.Stop();

        image_DemonizationGuage.fillAmount = 0f;
    }
}
