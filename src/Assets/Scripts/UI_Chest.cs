/*
 * Drives the chest-opening screen. It reads the queued chests from the obscured "Chest"
 * preference, spawns one reward prefab per entry under ts_Open, and lines them up with the first
 * on the open spot and the rest in a standby row. A click, or a held press that also doubles the
 * time scale, calls Click_OpenButton, which asks the front ChestReward to open. When that chest
 * has nothing left, it is dropped from the front of listChestReward and the others slide forward
 * through MoveBox. ShowItem fills the reward display and sets how long the open button stays
 * locked; for shields and armor it starts a gauge coroutine that changes the item's level and
 * count and then saves the inventory. OnDisable stops all coroutines, restores the time scale and
 * destroys the spawned chests, so each enable rebuilds the screen from the preference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Purchasing;

public class UI_Chest : MonoBehaviour {

	public RectTransform rt_Content;

	public GameObject[] pref_Chest;
	public GameObject[] pref_Chest_High;
	public GameObject[] pref_Chest_Boss;
	public GameObject[] pref_Chest_Shop;

	public GameObject pref_Shield;
	public GameObject pref_Armor;
	public Transform ts_Open;
	public Transform ts_Standby;

	/// <summary>
	/// Spawned chests in storage order. Index 0 is the chest at ts_Open and the only one
	/// Click_OpenButton opens.
	/// </summary>
	public List<ChestReward> listChestReward;
	/// <summary>
	/// Grade codes parsed from the preference, filled alongside listChestReward in Initialize.
	/// Click_OpenButton removes entries only from listChestReward, so the two lists fall out of
	/// step after the first chest is finished.
	/// </summary>
	List<int> listGrade;

	public Button button_Open;
	public Button button_Back;
	public Text text_Error;

	public Animator ani_Character;

	public Camera cam_BG;

	public GameObject obj_FastOpen;

	/// <summary>
	/// Set once the button has been held past 0.5 s. While it is true, Update calls
	/// Click_OpenButton every frame and time runs at double speed.
	/// </summary>
	bool isPressed;
	float pressTime;

	[Header("Get")]
	public GameObject obj_Get;

	public Text text_GetItemName;
	public Image image_GetItemIcon;
	public Text text_GetItemDamage;

	public int currentCount;

	public WeaponData swordData;
	public WeaponData spearData;
	public WeaponData clawData;

	readonly float[] arrWeaponDamageFactorWithGrade = new float[] { 1f, 1.2f, 1.5f, 2 };
	readonly float[] arrWeaponMinCriticalWithGrade = new float[] { 0, 0.01f, 0.03f, 0.05f };
	readonly float[] arrWeaponMaxCriticalWithGrade = new float[] { 0.02f, 0.04f, 0.07f, 0.1f };

	[Header("Box")]
	public Color[] arrColor_Grade;   
	public Animator ani_Reward;
	public SpriteRenderer sr_Grade;
	public Sprite[] arrSprite_Grade;
	public SpriteRenderer sr_Icon;
	public TextMeshPro text_Name;
	public TextMeshPro text_Level;
	public TextMeshPro text_Devilpower;
	public Sprite sprite_Skull;
	public Sprite sprite_GoldSkull;
	public Sprite sprite_Key;

	[Header("Gage")]
	public GameObject obj_New;
	public GameObject obj_LevelUp;
	public GameObject obj_Gage;
	public SpriteRenderer sr_GageStack;
	public TextMeshPro text_GageStack;

	[ExecuteInEditMode]
	void Awake()
	{
		// Both lists must exist before OnEnable starts Initialize, because Initialize only clears
		// them.
		listChestReward = new List<ChestReward>();
		listGrade = new List<int>();
	}

	// Use this for initialization
	private void OnEnable()
	{
		StartCoroutine(Initialize());
	}

	void OnDisable()
	{
		StopAllCoroutines();
		isPressed = false;
		// The time scale is reset here because a held press may have left it at 2; stopping
		// coroutines also ends any running shake, button lock, move or gauge animation.
		Time.timeScale = 1;

		if (ts_Open != null)
		{
			// Destroy is deferred to the end of the frame, so childCount stays fixed during the
			// loop and indexing by i reaches every spawned chest.
			for (int i = 0; i < ts_Open.childCount; i++)
			{
				Destroy(ts_Open.GetChild(i).gameObject);
			}
		}
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			// pressTime restarts on each new press and then accumulates while the button is held.
			// The check runs before the increment, so fast open begins on the first frame after
			// more than 0.5 s has built up.
			pressTime = 0;
		}
		else if(Input.GetMouseButton(0))
		{
			if(pressTime > 0.5f)
			{
				isPressed = true;
				Time.timeScale = 2;
			}
			pressTime += Time.deltaTime;
			
		}
		else if(Input.GetMouseButtonUp(0))
		{
			isPressed = false;
			Time.timeScale = 1;
		}

		// Calling this every frame is harmless during the lock, because ActiveOpenButtonCoroutine
		// keeps button_Open non-interactable and Click_OpenButton returns early. The tutorial
		// blocks fast open, matching the hidden obj_FastOpen.
		if (isPressed && !UIManager.instance.isTutorial)
		{
			Click_OpenButton();
		}
	}

	public IEnumerator Initialize()
	{
		if (UIManager.instance != null)
		{
            if (UIManager.instance.isTutorial)
                obj_FastOpen.SetActive(false);
            else
                obj_FastOpen.SetActive(true);

            obj_Get.SetActive(false);
		}		

		// Each entry ends with '|', so splitting leaves an empty last element that is not a chest.
		// For example, "3|10014|" gives three elements and two chests, and an empty string gives
		// zero.
		string str = ObscuredPrefs.GetString("Chest", string.Empty);

		string[] arrStr = str.Split('|');

		int chestCount = (arrStr.Length - 1);

		listGrade.Clear();

		currentCount = 0;
		listChestReward.Clear();


		// SetOpenButton reads the preference, not the lists, so calling it before any chest is
		// spawned still reflects the stored count.
		SetOpenButton();

		int prefNum;
		GameObject chest = null;

		float z = -1;
		
		for(int i=0; i<chestCount; i++)
		{
			listGrade.Add(int.Parse(arrStr[i]));
			
			prefNum = 0;

			// prefNum picks the prefab within a tier by dividing the tier-relative code by 6. For
			// example, 14 gives pref_Chest[2], 10013 gives pref_Chest_High[2] and 100007 gives
			// pref_Chest_Boss[1]. Codes of 1000000 and above also get a value here, but the shop
			// branch below does not use it.
			if (listGrade[listGrade.Count-1] >= 0)
			{
				if(listGrade[listGrade.Count-1] >= 100000)
				{
					prefNum = (listGrade[listGrade.Count-1]-100000)/6;
				}
				else if(listGrade[listGrade.Count-1] >= 10000)
				{
					prefNum = (listGrade[listGrade.Count-1]-10000)/6;
				}
				else
				{
					prefNum = listGrade[listGrade.Count-1]/6;
				}
			}
			
			GameObject obj = null;

			// Tiers are tested from the largest threshold down, so a code lands in the highest
			// tier it reaches. The values -1 and -2 select the shield and armor prefabs.
			if (listGrade[listGrade.Count-1] >= 0)
			{
				if(listGrade[listGrade.Count-1] >= 10000000) // 다이아
				{
					obj = Instantiate(pref_Chest_Shop[1], Vector3.zero, Quaternion.identity, ts_Open);
				}
				else if(listGrade[listGrade.Count-1] >= 1000000) // 골드
				{
					obj = Instantiate(pref_Chest_Shop[0], Vector3.zero, Quaternion.identity, ts_Open);
				}
				else if(listGrade[listGrade.Count-1] >= 100000)
				{
					obj = Instantiate(pref_Chest_Boss[prefNum], Vector3.zero, Quaternion.identity, ts_Open);
				}
				else if(listGrade[listGrade.Count-1] >= 10000)
				{
					obj = Instantiate(pref_Chest_High[prefNum], Vector3.zero, Quaternion.identity, ts_Open);
				}
				else
				{
					obj = Instantiate(pref_Chest[prefNum], Vector3.zero, Quaternion.identity, ts_Open);
				}
			}
			else if (listGrade[listGrade.Count-1] == -1)
			{
				obj = Instantiate(pref_Shield, Vector3.zero, Quaternion.identity, ts_Open);
			}
			else if (listGrade[listGrade.Count-1] == -2)
			{
				obj = Instantiate(pref_Armor, Vector3.zero, Quaternion.identity, ts_Open);
			}

			ChestReward cr = obj.GetComponent<ChestReward>();
			cr.SetChest(listGrade[listGrade.Count-1]);

			listChestReward.Add(cr);

			// The first chest sits on ts_Open, and the rest are spaced 0.3 units apart to the
			// right of ts_Standby, starting at ts_Standby itself. z starts at -1 and rises by 1
			// per chest, so each later chest sits one unit further along the forward axis. MoveBox
			// repeats this same layout.
			if (i == 0)
			{
				obj.transform.position = ts_Open.position + Vector3.forward * z;
			}
			else
			{
				obj.transform.position = ts_Standby.position + Vector3.right * 0.3f * (i-1) + Vector3.forward * z;
			}

			z += 1;

			// The 0.05 s wait staggers spawning, so listChestReward fills over several frames
			// rather than all at once.
			yield return new WaitForSeconds(0.05f);
		}
	}

	/* 인벤토리가 꽉 찼을 때 가방 비우기 전까지 상자 못 따게 만들기 */
	public void SetOpenButton()
	{		
		// The no-chest check runs first, so an empty queue shows NO_CHEST even when the inventory
		// is also full.
		if (GetChestCount() <=  0 )
		{
			button_Open.interactable = false;
			text_Error.text = JsonManager.instance.GetLanguageText("NO_CHEST");
		}
		else if (InventoryManager.instance.IsFull()) 
		{
			button_Open.interactable = false;
			text_Error.text = JsonManager.instance.GetLanguageText("INVENTORY_FULL");
		}
		else
		{
			button_Open.interactable = true;
			text_Error.text = string.Empty;
		}
	}

	public int GetChestCount()
	{
		// Counts chests from the stored string the same way Initialize does, independent of what
		// is currently spawned.
		string str = ObscuredPrefs.GetString("Chest", string.Empty);
		string[] arrStr = str.Split('|');

		return arrStr.Length - 1;
	}

	public void Click_OpenButton()
	{
		// This guard is what makes the per-frame calls from a held press safe while the lock is
		// active.
		if (button_Open.interactable == false)
			return;

		button_Back.interactable = false;

		// 오픈
		if(listChestReward[0].Open())
		{
			// The attack trigger depends on the equipped weapon's type; any other type sets no
			// trigger. This branch runs when Open on the front chest returns true; when it returns
			// false, the else branch removes that chest.
			switch(InventoryManager.instance.equipedWeapon.weapon_type)
			{
				case WEAPON_TYPE.SWORD:
					ani_Character.SetTrigger("Attack");
					break;
				case WEAPON_TYPE.SPEAR:
					ani_Character.SetTrigger("Attack_Spear");
					break;
				case WEAPON_TYPE.CLAW:
					ani_Character.SetTrigger("Attack_Claw");
					break;
			}


			// openButtonDisableTime holds whatever ShowItem last set, so the lock ranges from 0.5
			// s for common rewards up to 2.5 s for shields and armor.
			StartCoroutine(ActiveOpenButtonCoroutine(openButtonDisableTime));
			StartCoroutine(ShakeCoroutine(0.2f));
		}
		else
		{
			// Removing index 0 shifts every chest forward by one, and MoveBox then animates each
			// chest to its new slot.
			listChestReward.RemoveAt(0);

			MoveBox();

			button_Back.interactable = true;

			// Re-checking after the removal disables opening once the stored queue is empty or the
			// inventory is full.
			SetOpenButton();
		}
	}

	/// <summary>
	/// Shakes cam_BG for 0.5 s with an offset inside a circle whose radius shrinks linearly from
	/// range to zero; with range 0.2, the radius is 0.1 at t = 0.25. While the time scale is 0,
	/// deltaTime is also 0, so the shake pauses rather than ends. The saved position is restored at
	/// the end.
	/// </summary>
	IEnumerator ShakeCoroutine(float range)
	{
		float t = 0;

		Vector3 originPosInFloor = cam_BG.transform.position;

		while(t < 0.5f)
		{
			if(Time.timeScale > 0)
			{
				cam_BG.transform.position = originPosInFloor + (Vector3)Random.insideUnitCircle * range * (1 - t*2);
			}
			t+=Time.deltaTime;
			yield return null;
		}
		
		cam_BG.transform.position = originPosInFloor;
	}

	/// <summary>
	/// Set by ShowItem and read by Click_OpenButton when it starts the lock. WaitForSeconds uses
	/// scaled time, so at time scale 2 the lock lasts half as long in real time.
	/// </summary>
	float openButtonDisableTime = 0.5f;

	IEnumerator ActiveOpenButtonCoroutine(float deactiveTime)
	{
		button_Open.interactable = false;
		yield return new WaitForSeconds(deactiveTime);
		button_Open.interactable = true;
	}

	void MoveBox()
	{
		// Starts each chest's Move coroutine on this component rather than on the chest, so
		// OnDisable's StopAllCoroutines also halts any movement in progress.
		float z = -1;

		for(int i=0; i<listChestReward.Count; i++)
		{
			if (i == 0)
			{
				StartCoroutine(listChestReward[i].Move(ts_Open.position + Vector3.forward * z));
			}
			else
			{
				StartCoroutine(listChestReward[i].Move(ts_Standby.position + Vector3.right * 0.3f * (i-1) + Vector3.forward * z));
			}

			z += 1;
		}
	}

	public void CloseItem()
	{
		// Only hides the reward display; the chest queue and the button state are left as they
		// are.
		ani_Reward.gameObject.SetActive(false);
	}

	public void ShowItem(RewardQueue rq)
	{		
		SoundManager.instance.Play("ui_reward_result");

		// obj_LevelUp must hold at least three particle systems, found here even while it is
		// inactive. The first gets a grade colour as its colour-over-lifetime maximum, the second
		// a grade start colour, and the third the same colour at half alpha. mm is a value copy,
		// so its changes reach the particles only when written back through cm.color.
		ParticleSystem[] arrPs = obj_LevelUp.GetComponentsInChildren<ParticleSystem>(true);
		ParticleSystem.ColorOverLifetimeModule cm = arrPs[0].colorOverLifetime;
		ParticleSystem.MinMaxGradient mm = cm.color;	

		ani_Reward.gameObject.SetActive(true);

		// All three overlays are hidden first; the branches below and the gauge coroutine turn on
		// only what each reward needs.
		obj_Gage.SetActive(false);
		obj_New.SetActive(false);
		obj_LevelUp.SetActive(false);

		// Shields and armor also start the gauge coroutine. Legendary-or-better weapons, epic
		// weapons and keys share the OpenHigh trigger.
		if (rq.type == REWARD_TYPE.SHIELD || rq.type == REWARD_TYPE.ARMOR)
		{
			ani_Reward.SetTrigger("Open_ShieldArmor");
			StartCoroutine(ShieldAndArmorGageCoroutine(rq)); // 방패 및 갑옷 등급 업그레이드
		}
		else if(rq.type == REWARD_TYPE.NORMAL_SKULL || rq.type == REWARD_TYPE.GOLD_SKULL)
		{
			ani_Reward.SetTrigger("Open_Skull"); // 해골 흡수 연출
		}
		else if((rq.type == REWARD_TYPE.WEAPON && rq.item.grade >= ITEM_GRADE.LEGENDARY) || rq.type == REWARD_TYPE.EPIC_WEAPON || rq.type == REWARD_TYPE.KEY) // 무기 || 서사시 무기 || 열쇠
		{
			ani_Reward.SetTrigger("OpenHigh");
		}
		else
		{
			ani_Reward.SetTrigger("Open");
		}

		// Reset to the 0.5 s default on every call. The cases below raise it to 1.5 s for epic and
		// legendary-or-better weapons and to 2.5 s for shields and armor, which covers the gauge
		// coroutine's longest run of 1.5 + 0.3 + 0.5 = 2.3 s.
		openButtonDisableTime = 0.5f;


		Weapon w;
		Shield s;
		Armor armor;

		switch (rq.type)
		{
			case REWARD_TYPE.EPIC_WEAPON:
				w = (Weapon)rq.item;

				// Grade enum values index arrColor_Grade and arrSprite_Grade directly, so both
				// arrays need an entry for every grade that can appear.
				mm.colorMax = arrColor_Grade[(int)w.grade];
				cm.color = mm;
				arrPs[1].startColor = arrColor_Grade[(int)w.grade];

				Color alphaColor = arrColor_Grade[(int)w.grade];
				alphaColor.a = 0.5f;
				arrPs[2].startColor = alphaColor;

				sr_Grade.sprite = arrSprite_Grade[(int)w.grade];

				sr_Icon.sprite = w.icon;
				// Weapon icons are tilted 45 degrees. The other cases reset the rotation to
				// identity because sr_Icon is shared by every reward type.
				sr_Icon.transform.localRotation = Quaternion.Euler(0, 0, 45f);

				text_Level.text = string.Format("Lv.{0}", w.itemLevel);
				text_Name.text = JsonManager.instance.GetLanguageText(w.name);

				text_Name.color = arrColor_Grade[(int)w.grade];

				if (obj_Gage != null)
				{
					obj_Gage.SetActive(false);
				}
				SoundManager.instance.Play("ui_reward_legendary_hell_item");
				openButtonDisableTime = 1.5f;
				break;
			case REWARD_TYPE.WEAPON:
				w = (Weapon)rq.item;
				sr_Grade.sprite = arrSprite_Grade[(int)w.grade];

				sr_Icon.sprite = w.icon;
				sr_Icon.transform.localRotation = Quaternion.Euler(0, 0, 45f);

				text_Level.text = string.Format("Lv.{0}", w.itemLevel);
				text_Name.text = JsonManager.instance.GetLanguageText(w.name);

				text_Name.color = arrColor_Grade[(int)w.grade];

				if (obj_Gage != null)
				{
					obj_Gage.SetActive(false);
				}

				if(w.grade >= ITEM_GRADE.LEGENDARY)
				{
					openButtonDisableTime = 1.5f;

					mm.colorMax = arrColor_Grade[(int)w.grade];
					cm.color = mm;
					arrPs[1].startColor = arrColor_Grade[(int)w.grade];

					alphaColor = arrColor_Grade[(int)w.grade];
					alphaColor.a = 0.5f;
					arrPs[2].startColor = alphaColor;
					SoundManager.instance.Play("ui_reward_legendary_hell_item");
				}
				break;
			case REWARD_TYPE.SHIELD:
				s = (Shield)rq.item;
				int pieceCount = ObscuredPrefs.GetInt(string.Format("ShieldPieceCount{0}", s.num));

				openButtonDisableTime = 2.5f;

				sr_Grade.sprite = arrSprite_Grade[(int)s.grade];

				sr_Icon.sprite = s.icon;
				sr_Icon.transform.localRotation = Quaternion.identity;

				text_Level.text = string.Format("Lv.{0}",s.level);
				text_Devilpower.text = string.Format("{0:F0}%", s.devilPower * 100);
				text_Name.text = JsonManager.instance.GetLanguageText(s.name);

				text_Name.color = arrColor_Grade[(int)s.grade];

				// The gauge first shows the count before this reward; ShieldAndArmorGageCoroutine
				// then animates the increment.
				text_GageStack.text = string.Format("{0}/{1}",s.count, s.needCount);
				sr_GageStack.material.SetFloat("_Progress", ((float)s.count / (float)s.needCount));

				// For a HELL item with fewer than 4 stored pieces, the icon shows piece sprite
				// pieceCount - 1 and the name gets the PIECE suffix. For example, 2 stored pieces
				// show arrSprite_HellPiece[1].
				if(s.grade == ITEM_GRADE.HELL)
				{
					if (pieceCount < 4)
					{
						sr_Icon.sprite = s.arrSprite_HellPiece[pieceCount - 1];
						text_Name.text = text_Name.text + JsonManager.instance.GetLanguageText("PIECE");
					}
				}

				if(s.grade >= ITEM_GRADE.LEGENDARY)
				{
					SoundManager.instance.Play("ui_reward_legendary_hell_item");
				}
				break;
			case REWARD_TYPE.ARMOR:
				armor = (Armor)rq.item;
				pieceCount = ObscuredPrefs.GetInt(string.Format("ArmorPieceCount{0}", armor.num));

				openButtonDisableTime = 2.5f;

				sr_Grade.sprite = arrSprite_Grade[(int)armor.grade];

				sr_Icon.sprite = armor.icon;
				sr_Icon.transform.localRotation = Quaternion.identity;

				text_Level.text = string.Format("LV.{0}",armor.level);
				text_Devilpower.text = string.Format("{0:F0}%", armor.devilPower * 100);
				text_Name.text = JsonManager.instance.GetLanguageText(armor.name);

				text_Name.color = arrColor_Grade[(int)armor.grade];

				text_GageStack.text = string.Format("{0}/{1}",armor.count, armor.needCount);
				sr_GageStack.material.SetFloat("_Progress", ((float)armor.count / (float)armor.needCount));

				// This follows the shield case, using the ArmorPieceCount key.
				if(armor.grade == ITEM_GRADE.HELL)
				{
					if (pieceCount < 4)
					{
						sr_Icon.sprite = armor.arrSprite_HellPiece[pieceCount - 1];
						text_Name.text = text_Name.text + JsonManager.instance.GetLanguageText("PIECE");
					}
				}

				if (armor.grade >= ITEM_GRADE.LEGENDARY)
				{
					SoundManager.instance.Play("ui_reward_legendary_hell_item");
				}
				break;
			case REWARD_TYPE.NORMAL_SKULL:
				sr_Grade.sprite = arrSprite_Grade[(int)ITEM_GRADE.NORMAL];

				sr_Icon.sprite = sprite_Skull;
				sr_Icon.transform.localRotation = Quaternion.identity;

				text_Level.text = string.Empty;
				text_Name.text = string.Format("{0} x{1}", JsonManager.instance.GetLanguageText("SKULL"), rq.count);
				text_Name.color = Color.white;

				// Skull rewards turn on the matching currency text and play the currency effect
				// with the reward's count.
				obj_LevelUp.SetActive(false);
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

				text_Level.text = string.Empty;
				text_Name.text = string.Format("{0} x{1}", JsonManager.instance.GetLanguageText("GOLD_SKULL"), rq.count);
				text_Name.color = arrColor_Grade[(int)ITEM_GRADE.LEGENDARY];

				obj_LevelUp.SetActive(false);
				UIManager.instance.SetGoldSkullText(true);	
				if (obj_Gage != null)
				{
					obj_Gage.SetActive(false);
				}
				UIManager.instance.ShowGoldSkullEffect(MONEY.GOLDSKULL, rq.count);
				break;
			case REWARD_TYPE.KEY:
				// Keys have no grade frame, so the grade sprite is cleared, and obj_LevelUp is
				// shown right away.
				sr_Grade.sprite = null;

				sr_Icon.sprite = sprite_Key;
				sr_Icon.transform.localRotation = Quaternion.identity;

				text_Level.text = string.Empty;
				text_Name.text = string.Format("{0} x1", JsonManager.instance.GetLanguageText("KEY"));

				text_Name.color = arrColor_Grade[(int)ITEM_GRADE.LEGENDARY];

				obj_LevelUp.SetActive(true);

				if (obj_Gage != null)
				{
					obj_Gage.SetActive(false);
				}
				break;
		}		
	}

	/// <summary>
	/// After a 1.5 s pause, either grants level 1 to a newly obtained shield or armor or adds one
	/// to its count, levelling it up when the count reaches needCount. Level and count are written
	/// on the item object itself, and the inventory is saved at the end. Gauge and particle colours
	/// follow the item's grade.
	/// </summary>
	IEnumerator ShieldAndArmorGageCoroutine(RewardQueue rq)
	{
		ParticleSystem[] arrPs = obj_LevelUp.GetComponentsInChildren<ParticleSystem>(true);
		ParticleSystem.ColorOverLifetimeModule cm = arrPs[0].colorOverLifetime;
		ParticleSystem.MinMaxGradient mm = cm.color;

		switch(rq.type)
		{
			case REWARD_TYPE.SHIELD:
				Shield s = rq.item as Shield;

				sr_GageStack.material.SetColor("_Color", arrColor_Grade[(int)s.grade]);

				mm.colorMax = arrColor_Grade[(int)s.grade];
				cm.color = mm;
				arrPs[1].startColor = arrColor_Grade[(int)s.grade];

				Color alphaColor = arrColor_Grade[(int)s.grade];
				alphaColor.a = 0.5f;
				arrPs[2].startColor = alphaColor;

				text_GageStack.text = string.Format("{0}/{1}", s.count, s.needCount);

				yield return new WaitForSeconds(1.5f);

				// Level 0 means the item is new. For HELL grade, the stored piece count minus one
				// is the count before this piece. Four stored pieces give 3 and grant level 1 at
				// once; otherwise the gauge fills from pieceCount/3 to (pieceCount+1)/3. For
				// example, 2 stored pieces fill from 1/3 to 2/3 and stop, while 3 stored pieces
				// fill to 3/3 and grant level 1.
				if(s.level == 0)
				{					
					obj_Gage.SetActive(false);
					obj_LevelUp.SetActive(true);
					SoundManager.instance.Play("ui_inventory_dice_bighit");
					if(s.grade == ITEM_GRADE.HELL)
					{
						int pieceCount = ObscuredPrefs.GetInt(string.Format("ShieldPieceCount{0}", s.num), 0) - 1;
						
						if(pieceCount == 3)
						{
							s.level = 1;

							text_Level.text = string.Format("Lv.{0}", s.level);
							text_Devilpower.text = string.Format("{0:F0}%", s.devilPower * 100);
						}
						else
						{
							obj_Gage.SetActive(true);

							sr_GageStack.material.SetFloat("_Progress", (pieceCount / 3.0f));								
							text_GageStack.text = string.Format("{0}/3", pieceCount);

							float t = 0;

							yield return new WaitForSeconds(0.3f);
							// Multiplying t by 2 maps the 0.5 s loop onto the 0 to 1 range of the
							// lerp.
							while(t < 0.5f)
							{
								sr_GageStack.material.SetFloat("_Progress", Mathf.Lerp((pieceCount /3.0f), ((pieceCount+1) / 3.0f), t*2));
								t+=Time.deltaTime;
								yield return null;
							}									
							text_GageStack.text = string.Format("{0}/3", pieceCount+1);

							if(pieceCount + 1 == 3)
							{
								s.level = 1;

								text_Level.text = string.Format("Lv.{0}", s.level);
								text_Devilpower.text = string.Format("{0:F0}%", s.devilPower * 100.0f);								

								SoundManager.instance.Play("ui_inventory_dice_bighit");
								obj_LevelUp.SetActive(true);
								ani_Reward.SetTrigger("LevelUp_ShieldAndArmor");

								sr_GageStack.material.SetFloat("_Progress", 0);								
								text_GageStack.text = string.Format("{0}/{1}", s.count, s.needCount);

								text_Name.text = JsonManager.instance.GetLanguageText(s.name);
								sr_Icon.sprite = s.icon;
							}
						}						
					}
					else
					{
						// Non-HELL items need no pieces, so the first copy shows NEW and sets
						// level 1 directly.
						obj_New.SetActive(true);

						s.level = 1;

						text_Level.text = string.Format("Lv.{0}", s.level);
						text_GageStack.text = string.Format("{0}/{1}",s.count, s.needCount);
						text_Devilpower.text = string.Format("{0:F0}%", s.devilPower * 100);						

						ani_Reward.SetTrigger("LevelUp_ShieldAndArmor");
					}
				}
				else
				{
					obj_Gage.SetActive(true);

					sr_GageStack.material.SetFloat("_Progress", (float)s.count / (float)s.needCount);
					text_GageStack.text = string.Format("{0}/{1}",s.count, s.needCount);

					float t = 0;

					yield return new WaitForSeconds(0.3f);
					while(t < 0.5f)
					{
						sr_GageStack.material.SetFloat("_Progress", Mathf.Lerp((float)s.count / (float)s.needCount, (float)(s.count+1) / (float)s.needCount, t*2));
						t+=Time.deltaTime;
						yield return null;
					}
					// For example, count 4 of need 5 fills from 0.8 to 1.0 and count becomes 5.
					// That meets needCount, so count resets to 0, the level rises by one and the
					// gauge ends at 0/5.
					s.count++;

					if (s.count >= s.needCount)
					{
						SoundManager.instance.Play("ui_inventory_dice_bighit");
						obj_LevelUp.SetActive(true);
						ani_Reward.SetTrigger("LevelUp_ShieldAndArmor");

						s.count = 0;
						s.level++;

						if (s.count < 0)
						{
							s.count = 0;
						}

						text_Level.text = string.Format("Lv.{0}",s.level);
						text_Devilpower.text = string.Format("{0:F0}%", s.devilPower * 100);
					}
					sr_GageStack.material.SetFloat("_Progress", (float)s.count / (float)s.needCount);
					text_GageStack.text = string.Format("{0}/{1}",s.count, s.needCount);
				}
			break;
			case REWARD_TYPE.ARMOR:
				// Armor follows the shield path step for step, using the ArmorPieceCount key and
				// the armor's own count, level and needCount.
				Armor armor = rq.item as Armor;

				sr_GageStack.material.SetColor("_Color", arrColor_Grade[(int)armor.grade]);

				mm.colorMax = arrColor_Grade[(int)armor.grade];
				cm.color = mm;
				arrPs[1].startColor = arrColor_Grade[(int)armor.grade];

				alphaColor = arrColor_Grade[(int)armor.grade];
				alphaColor.a = 0.5f;
				arrPs[2].startColor = alphaColor;

				text_GageStack.text = string.Format("{0}/{1}", armor.count, armor.needCount);

				yield return new WaitForSeconds(1.5f);

				if(armor.level == 0)
				{
					obj_Gage.SetActive(false);
					SoundManager.instance.Play("ui_inventory_dice_bighit");
					obj_LevelUp.SetActive(true);
					
					if(armor.grade == ITEM_GRADE.HELL)
					{
						int pieceCount = ObscuredPrefs.GetInt(string.Format("ArmorPieceCount{0}", armor.num), 0) - 1;
						
						if(pieceCount == 3)
						{
							armor.level = 1;

							text_Level.text = string.Format("Lv.{0}", armor.level);
							text_Devilpower.text = string.Format("{0:F0}%", armor.devilPower * 100.0f);
						}
						else
						{
							obj_Gage.SetActive(true);

							sr_GageStack.material.SetFloat("_Progress", (pieceCount / 3.0f));								
							text_GageStack.text = string.Format("{0}/3", pieceCount);

							float t = 0;

							yield return new WaitForSeconds(0.3f);
							while(t < 0.5f)
							{
								sr_GageStack.material.SetFloat("_Progress", Mathf.Lerp((pieceCount /3.0f), ((pieceCount+1) / 3.0f), t*2));
								t+=Time.deltaTime;
								yield return null;
							}									
							text_GageStack.text = string.Format("{0}/3", pieceCount+1);

							if(pieceCount + 1 == 3)
							{
								armor.level = 1;

								text_Level.text = string.Format("Lv.{0}", armor.level);
								text_Devilpower.text = string.Format("{0:F0}%", armor.devilPower * 100.0f);

								SoundManager.instance.Play("ui_inventory_dice_bighit");
								obj_LevelUp.SetActive(true);
								ani_Reward.SetTrigger("LevelUp_ShieldAndArmor");

								sr_GageStack.material.SetFloat("_Progress", 0);								
								text_GageStack.text = string.Format("{0}/{1}", armor.count, armor.needCount);

								text_Name.text = JsonManager.instance.GetLanguageText(armor.name);
								
								sr_Icon.sprite = armor.icon;
							}
						}
					}
					else
					{
						obj_New.SetActive(true);

						armor.level = 1;

						text_Level.text = string.Format("Lv.{0}", armor.level);
						text_GageStack.text = string.Format("{0}/{1}",armor.count, armor.needCount);
						text_Devilpower.text = string.Format("{0:F0}%", armor.devilPower * 100);

						ani_Reward.SetTrigger("LevelUp_ShieldAndArmor");
					}
				}
				else
				{
					obj_Gage.SetActive(true);

					sr_GageStack.material.SetFloat("_Progress", (float)armor.count / (float)armor.needCount);
					text_GageStack.text = string.Format("{0}/{1}",armor.count, armor.needCount);

					float t = 0;

					yield return new WaitForSeconds(0.3f);
					while(t < 0.5f)
					{
						sr_GageStack.material.SetFloat("_Progress", Mathf.Lerp((float)armor.count / (float)armor.needCount, (float)(armor.count + 1) / (float)armor.needCount, t*2));
						t+=Time.deltaTime;
						yield return null;
					}
					armor.count++;

					if(armor.count >= armor.needCount)
					{
						SoundManager.instance.Play("ui_inventory_dice_bighit");
						obj_LevelUp.SetActive(true);
						ani_Reward.SetTrigger("LevelUp_ShieldAndArmor");

						armor.count = 0;
						armor.level++;

						if (armor.count < 0)
						{
							armor.count = 0;
						}

						text_Level.text = string.Format("Lv.{0}", armor.level);
						text_Devilpower.text = string.Format("{0:F0}%", armor.devilPower * 100);
					}
					sr_GageStack.material.SetFloat("_Progress", (float)armor.count / (float)armor.needCount);
					text_GageStack.text = string.Format("{0}/{1}", armor.count, armor.needCount);
				}
			break;
		}

		// Saving persists the level and count changes made above. It runs only after every wait
		// and fill animation in the chosen branch has finished.
		InventoryManager.instance.Save();
	}
}
