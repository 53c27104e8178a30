/*
 * A boss enemy that fights on a timer. SetAttack starts AttackCoroutine, and while it runs Update
 * counts currentTime down and pushes HP and time to the UI. Each cycle AttackCoroutine picks one
 * of three patterns at random; each pattern shows warning objects before it places obj_Skill2 at a
 * warning marker. Hits go through HitDamage, which clamps HP, flashes the sprites and calls Death
 * at zero; Death saves kill progress to ObscuredPrefs, awards a chest and plays a ragdoll
 * animation. If the clock runs out first, Dash replaces every coroutine with a finishing beam that
 * LateUpdate and BeamEndCoroutine redraw from ts_Lazer each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Boss_T2 : CharacterController
{
	/// <summary>
	/// Starting tint of the hit flash, faded to white over 0.1 seconds by HitCoroutine.
	/// </summary>
	Color colorHit = new Color(1.0f, 0.5f, 0.0f, 1.0f);

	public int bossNum = 0;
	public Vector3 startPos;

	public float hpFactor = 1.0f;

	public GameObject obj_RegDoll;
	public Rigidbody2D[] arrRg2D;
	/// <summary>
	/// Replaced in Awake by DataManager's BOSS_TIME, so an inspector value does not survive into
	/// play.
	/// </summary>
	public float totalTime = 60;
	/// <summary>
	/// Seconds left at or below which Update calls the UI countdown effect every frame.
	/// </summary>
	int countDown = 10;

	/// <summary>
	/// Elements 0 and 1 serve as target markers for obj_Skill2; element 2 is moved onto the chosen
	/// marker as the warning. Dash deactivates all of them.
	/// </summary>
	public GameObject[] arrObj_Warning;
	public GameObject obj_Skill2;

	/// <summary>
	/// Non-null only while the attack loop runs; Update ticks the clock only then, and SetAttack
	/// checks it so the loop never starts twice.
	/// </summary>
	IEnumerator iEnumeratorAttack;
	Shader shaderGUIText;
	Shader shaderSpriteDefault;
	/// <summary>
	/// Every sprite renderer under the boss, cached once; HitCoroutine tints them and the timeout
	/// path resets them to white.
	/// </summary>
	SpriteRenderer[] arrSR;

	//Final
	public GameObject obj_EyeRedLine;
	public Transform ts_Lazer;
	public Transform ts_Box;

	[Header("Beam")]
	public GameObject pref_BeamStart;
	public GameObject pref_Beam;
	public GameObject pref_BeamEnd;
	/// <summary>
	/// Remaining fight time, reset to totalTime by Initialize; at or below zero, HitDamage and
	/// SetAttack refuse to act.
	/// </summary>
	float currentTime;
	/// <summary>
	/// The three beam objects exist only from DashCoroutine's creation step until BeamEndCoroutine
	/// destroys them; ShootBeamInDir needs them present.
	/// </summary>
	private GameObject beamStart;
	private GameObject beamEnd;
	private GameObject beam;
	private LineRenderer line;

	IEnumerator iEnumeratorHit;

	[Header("Adjustable Variables")]
	public float beamEndOffset = 1f; //How far from the raycast hit point the end effect is positioned
	public float textureScrollSpeed = 8f; //How fast the texture scrolls along the beam
	public float textureLengthScale = 3; //Length of the beam texture
	bool isAttacking = false;

	/// <summary>
	/// Gates the per-frame beam redraw in LateUpdate; DashCoroutine keeps it on for about 1.3
	/// seconds.
	/// </summary>
	bool isFinalAttackOn = false;

	public int chestNum = 100005;

	void Awake()
	{
		startPos = transform.position;

		shaderGUIText = Shader.Find("GUI/Text Shader");
		shaderSpriteDefault = Shader.Find("Sprites/Default");
		arrSR = GetComponentsInChildren<SpriteRenderer>();

		totalTime = DataManager.instance.BOSS_TIME;
	}

	void Update()
	{
		if (isPause == false)
		{
			// The clock stops whenever the attack loop has been halted, e.g. by Stop, and stops
			// for good once either side is dead.
			if (iEnumeratorAttack != null && GameManager.instance.playerController.currentHP > 0 && _currentHP > 0)
			{
				currentTime -= Time.deltaTime;
				UIManager.instance.SetBossHP(currentHP, hp, currentTime, totalTime);
				if (currentTime <= countDown)
				{
					UIManager.instance.BossCountDownEffect(currentTime);
				}

				if (currentTime <= 0)
				{
					// On timeout the hit flash is cut short, so the sprites are reset to white
					// here, since HitCoroutine would not reach its own reset. Clearing
					// iEnumeratorAttack keeps this branch from firing again.
					StopCoroutine(iEnumeratorAttack);
					iEnumeratorAttack = null;
					if (iEnumeratorHit != null)
					{
						StopCoroutine(iEnumeratorHit);
						iEnumeratorHit = null;

						for (int i = 0; i < arrSR.Length; i++)
						{
							arrSR[i].color = Color.white;
						}
					}

					Dash();
				}
			}
		}
	}

	void LateUpdate()
	{
		if (isFinalAttackOn)
		{
			// The ray follows ts_Lazer's forward (local z) axis and only tests the Default layer;
			// on a hit it aims directly at the hit point.
			RaycastHit2D hit = Physics2D.Raycast(ts_Lazer.position, ts_Lazer.forward, 100f, 1 << LayerMask.NameToLayer("Default"));
			if (hit.collider != null)
			{
				var pos = hit.point;
				var dir = (Vector3)pos - ts_Lazer.position;

				ShootBeamInDir(ts_Lazer.position, dir);
			}
			else
			{
				ShootBeamInDir(ts_Lazer.position, ts_Lazer.forward);
			}
		}
	}

	/// <summary>
	/// Draws a two-point line lifted one unit toward the camera. When the second raycast hits at
	/// distance 10 with beamEndOffset 1, the end sits 9 units along dir. The texture then tiles 9 /
	/// 3 = 3 times, and its offset slides back by deltaTime × 8 on each call to scroll the beam. On
	/// a miss the end is start + dir × 100 with dir unnormalized.
	/// </summary>
	void ShootBeamInDir(Vector3 start, Vector3 dir)
	{
		line.positionCount = 2;
		line.SetPosition(0, start + Vector3.back);

		beamStart.transform.position = start;

		var end = Vector3.zero;

		var hit = Physics2D.Raycast(start, dir, 100f, 1 << LayerMask.NameToLayer("Default"));

		if (hit.collider != null)
		{
			var pos = hit.point;
			end = (Vector3)pos - dir.normalized * beamEndOffset;
		}
		else
		{
			end = beamStart.transform.position + (dir * 100);
		}

		beamEnd.transform.position = end;

		line.SetPosition(1, end + Vector3.back);

		// The start and end effects are turned to face each other.
		beamStart.transform.LookAt(beamEnd.transform.position);
		beamEnd.transform.LookAt(beamStart.transform.position);

		//Set Texture Scale so it doesn't look stretched
		float distance = Vector3.Distance(start, end);

		// sharedMaterial is edited, so every renderer using that material scales and scrolls with
		// it.
		line.sharedMaterial.mainTextureScale = new Vector2(distance / textureLengthScale, 1);

		line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);
	}

	//========================================================================
	public override void Initialize()
	{
		// Undoes DeathCoroutine: re-enables the collider, shows the live body (child 0) and hides
		// the ragdoll, whose sprites were dimmed to grey. hp is multiplied in place, so each call
		// scales it again.
		GetComponent<Collider2D>().enabled = true;

		currentTime = totalTime;

		hp *= DataManager.instance.BOSS_HP_FACTOR[1];

		_currentHP = hp;
		moveSpeed = 0;
		transform.GetChild(0).gameObject.SetActive(true);
		obj_RegDoll.SetActive(false);
		SpriteRenderer[] arrSR = obj_RegDoll.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < arrSR.Length; i++)
		{
			arrSR[i].color = Color.white;
		}
	}

	public override void Attack()
	{
		if (GameManager.instance.playerController.currentHP > 0 && GameManager.instance.playerController.ts_Shield.gameObject.activeSelf == false)
		{
			// Signed test: true when the player is less than 2 units left of the boss or anywhere
			// to its right.
			if (transform.position.x - GameManager.instance.playerController.transform.position.x < 2)
			{
				GameManager.instance.playerController.HitDamage(HIT.NORMAL, attackPower);
				GameManager.instance.playerController.Push(true, false);
			}
		}
	}

	public override void Death()
	{
		SoundManager.instance.StopBGM();
		SoundManager.instance.Play("boss_common_dead");
		GoogleAnalyticsV3.instance.LogEvent("Game", "_Boss", "_BossClearB", 1);

		// Kill records are keyed per bossNum, as is the first-kill flag set once below.
		ObscuredPrefs.SetString(string.Format("BossKilledTime{0}", bossNum), System.DateTime.Now.ToString());

		if (ObscuredPrefs.GetBool(string.Format("FirstKillBoss{0}", bossNum), false) == false)
		{
			GameManager.instance.isBossFirstKill = true;
			ObscuredPrefs.SetBool(string.Format("FirstKillBoss{0}", bossNum), true);

			ObscuredPrefs.SetString(string.Format("BossPackageTime{0}", bossNum), System.DateTime.Now.ToString());
		}

		InventoryManager.instance.AddChest(chestNum);
		UIManager.instance.listResultChestNum.Add(chestNum);

		// Tower progress moves up only when this boss is the next one expected, e.g. bossNum 3
		// with stored 3 gives 4; a stored 5 stays 5.
		int lastTowerCount = ObscuredPrefs.GetInt("LastTowerCount", 0);
		if (lastTowerCount == bossNum)
		{
			lastTowerCount++;
			ObscuredPrefs.SetInt("LastTowerCount", lastTowerCount);
		}

		if (iEnumeratorAttack != null)
		{
			StopCoroutine(iEnumeratorAttack);
			iEnumeratorAttack = null;
		}

		if (GameManager.instance.currentFloor.IsClear())
		{
			GameManager.instance.SetEndBattle();
		}
		StartCoroutine(DeathCoroutine());

		if (UIManager.instance.iEnumeratorBossCountDownFlashEffect != null)
		{
			UIManager.instance.StopCoroutine(UIManager.instance.iEnumeratorBossCountDownFlashEffect);
			UIManager.instance.iEnumeratorBossCountDownFlashEffect = null;
		}

		QuestManager.instance.arrCurrentCount[(int)EVENTTYPE.ENEMY_ATTACK_I_COUNT]++;
		QuestManager.instance.arrCurrentCount[(int)EVENTTYPE.DEAD_BOSS_COUNT]++;
	}

	/// <summary>
	/// Swaps the live body for the ragdoll. The first rigidbody gets a fixed push of (350, 525) and
	/// a torque of 90; the others get random smaller ones. Time then runs at half speed for one
	/// scaled second, about two real seconds. After that, over about a second, the ragdoll dims to
	/// 50% grey while ts_Box eases toward the chest's UI position, covering a deltaTime × 3 share
	/// of the gap per frame.
	/// </summary>
	IEnumerator DeathCoroutine()
	{
		GetComponent<Collider2D>().enabled = false;
		rb.gravityScale = 0;

		transform.GetChild(0).gameObject.SetActive(false);
		obj_RegDoll.SetActive(true);

		Vector3 targetPos = Camera.main.ScreenToWorldPoint(UIManager.instance.chestScreenPos);

		for (int i = 0; i < arrRg2D.Length; i++)
		{
			if (i == 0)
			{
				arrRg2D[i].AddForce(new Vector2(1, 1.5f) * 350f);
				arrRg2D[i].AddTorque(90);
			}
			else
			{
				arrRg2D[i].AddForce(new Vector2(Random.Range(0.3f, 1.0f), 1.5f) * Random.Range(50f, 150f));
				arrRg2D[i].AddTorque(Random.Range(5f, 25f));
			}
		}

		Time.timeScale = 0.5f;
		yield return new WaitForSeconds(1f);
		Time.timeScale = 1f;

		float t = 0f;
		ts_Box.gameObject.SetActive(true);
		Color col = Color.white;
		SpriteRenderer[] arrSR = obj_RegDoll.GetComponentsInChildren<SpriteRenderer>();
		while (t < 1f)
		{
			col.r = Mathf.Lerp(1f, 0.5f, t);
			col.g = Mathf.Lerp(1f, 0.5f, t);
			col.b = Mathf.Lerp(1f, 0.5f, t);
			for (int i = 0; i < arrSR.Length; i++)
			{
				arrSR[i].color = col;
			}

			ts_Box.position = Vector3.Lerp(ts_Box.position, targetPos, Time.deltaTime * 3);
			t += Time.deltaTime;

			yield return null;
		}

		ts_Box.gameObject.SetActive(false);

		UIManager.instance.SetChestText(true);
	}

	//========================================================================
	public override bool HitDamage(HIT hit, float damage)
	{
		if (currentTime <= 0 || _currentHP <= 0)
		{
			return false;
		}

		// Blood appears half a unit up, one unit toward the camera and within 0.25 units of random
		// spread.
		PoolManager.instance.ActivateObject("Blood", transform.position + Vector3.back + Vector3.up * 0.5f + (Vector3)(Random.insideUnitCircle * 0.25f));
		ShowDamageText(damage, hit == HIT.CRITICAL);

		_currentHP -= damage;

		_currentHP = Mathf.Clamp(_currentHP, 0f, hp);

		UIManager.instance.SetBossHP(currentHP, hp, currentTime, totalTime);

		if (_currentHP <= 0f)
		{
			_currentHP = 0f;
			Death();
			return true;
		}
		else
		{
			// A new hit restarts the flash from full orange rather than stacking.
			if (iEnumeratorHit != null)
			{
				StopCoroutine(iEnumeratorHit);
				iEnumeratorHit = null;
			}

			iEnumeratorHit = HitCoroutine();
			StartCoroutine(iEnumeratorHit);
		}

		return false;
	}

	IEnumerator HitCoroutine()
	{
		float t = 0f;

		while (t < 0.1f)
		{
			Color hitColor = Color.Lerp(colorHit, Color.white, t / 0.1f);

			for (int i = 0; i < arrSR.Length; i++)
			{
				arrSR[i].color = hitColor;
			}

			t += Time.deltaTime;
			yield return null;
		}

		for (int i = 0; i < arrSR.Length; i++)
		{
			arrSR[i].color = Color.white;
		}

		iEnumeratorHit = null;
	}

	//========================================================================
	public override void Stop(Vector3 pos)
	{
		if (iEnumeratorAttack != null)
		{
			rb.velocity = Vector3.zero;
			animator.SetBool("Move", false);

			StopCoroutine(iEnumeratorAttack);
			iEnumeratorAttack = null;
		}
	}

	public override void SetAttack()
	{
		if (currentTime > 0 && GameManager.instance.playerController.currentHP > 0 && iEnumeratorAttack == null)
		{
			iEnumeratorAttack = AttackCoroutine();
			StartCoroutine(iEnumeratorAttack);

			UIManager.instance.SetBossHP(currentHP, hp, currentTime, totalTime);
		}
	}

	/// <summary>
	/// After a 3-second opening, each cycle picks a pattern with about a one-third chance each,
	/// then waits 2–3 real seconds. WaitForSeconds keeps counting during isPause, so the pause
	/// loops after each wait hold back the next action.
	/// </summary>
	IEnumerator AttackCoroutine()
	{
		yield return new WaitForSeconds(3f);

		while (GameManager.instance.playerController.currentHP > 0)
		{
			if (isPause == false)
			{
				float rnd = Random.value;

				if (rnd < 0.333f)
				{
					int count = 0;
					// Melee burst: always one swing, then a second with 40% chance and a third
					// with 0.4 × 0.4 = 16%. The warning shows only until the first-kill flag
					// stored under index 1 is set.
					do
					{
						while (isPause)
						{
							yield return null;
						}

						if (ObscuredPrefs.GetBool("FirstKillBoss1", false) == false)
						{
							arrObj_Warning[0].SetActive(true);
						}

						yield return new WaitForSeconds(0.5f);

						animator.SetTrigger("Attack");

						count++;

						if (count == 1)
						{
							yield return new WaitForSeconds(2.5f);
						}
						else
						{
							yield return new WaitForSeconds(2f);
						}
					} while (count < 3 && Random.value < 0.4f);
				}
				else if (rnd < 0.666f)
				{
					//LongAttack
					bool isLongAttack = Random.value < 0.5f;
					// Three strikes, each aimed at marker 0 or 1 by a coin flip. Warning 2 moves
					// there first, then obj_Skill2 lands on the same marker.
					arrObj_Warning[2].transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
					arrObj_Warning[2].SetActive(true);
					yield return new WaitForSeconds(0.4f);

					while (isPause)
					{
						yield return null;
					}
					animator.SetTrigger("Attack_Long");

					yield return new WaitForSeconds(0.87f);
					while (isPause)
					{
						yield return null;
					}
					obj_Skill2.transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
					obj_Skill2.SetActive(true);

					SoundManager.instance.Play("boss_T2_beamdown");
					SoundManager.instance.Play("boss_common_dead");

					isLongAttack = Random.value < 0.5f;
					arrObj_Warning[2].transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
					arrObj_Warning[2].SetActive(true);
					yield return new WaitForSeconds(0.87f);
					while (isPause)
					{
						yield return null;
					}
					obj_Skill2.transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
					obj_Skill2.SetActive(true);

					SoundManager.instance.Play("boss_T2_beamdown");
					SoundManager.instance.Play("boss_common_dead");

					isLongAttack = Random.value < 0.5f;
					arrObj_Warning[2].transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
					arrObj_Warning[2].SetActive(true);
					yield return new WaitForSeconds(0.87f);
					while (isPause)
					{
						yield return null;
					}
					obj_Skill2.transform.position = arrObj_Warning[isLongAttack ? 1 : 0].transform.position;
					obj_Skill2.SetActive(true);

					SoundManager.instance.Play("boss_T2_beamdown");
					SoundManager.instance.Play("boss_common_dead");



					yield return new WaitForSeconds(0.5f);
				}
				else
				{
					//Dadan
					animator.SetTrigger("Attack_Dadan");
					if (ObscuredPrefs.GetBool("FirstKillBoss1", false) == false)
					{
						arrObj_Warning[0].SetActive(true);
					}

					yield return new WaitForSeconds(1.5f);

					while (isPause)
					{
						yield return null;
					}
					arrObj_Warning[2].transform.position = arrObj_Warning[1].transform.position;
					arrObj_Warning[2].SetActive(true);
					yield return new WaitForSeconds(0.2f);

					while (isPause)
					{
						yield return null;
					}
					yield return new WaitForSeconds(1f);
					while (isPause)
					{
						yield return null;
					}
					obj_Skill2.transform.position = arrObj_Warning[1].transform.position;
					obj_Skill2.SetActive(true);

					SoundManager.instance.Play("boss_T2_beamdown");
					SoundManager.instance.Play("boss_common_dead");
				}


				// Realtime wait, so the pause between patterns ignores Time.timeScale.
				yield return new WaitForSecondsRealtime(Random.Range(2f, 3f));
			}
			else {
				yield return null;
			}
		}
	}

	//Final
	public void Dash()
	{
		SoundManager.instance.StopBGM();

		// Stops every coroutine on this component, including the attack loop and any hit flash,
		// before the finisher.
		StopAllCoroutines();
		StartCoroutine(DashCoroutine());
	}

	/// <summary>
	/// Freezes the player and the other monsters for one second behind the red eye line, then
	/// disables the floor wall and plays the finish animation. After 1.6 seconds the beam is
	/// spawned and isFinalAttackOn is set in the same frame, so LateUpdate never sees missing beam
	/// objects. The player takes 5 damage 0.9 seconds later, and drawing passes to BeamEndCoroutine
	/// 0.4 seconds after that.
	/// </summary>
	IEnumerator DashCoroutine()
	{
		if (obj_EyeRedLine != null)
		{
			SoundManager.instance.Play("boss_common_finish");
			obj_EyeRedLine.SetActive(true);
			obj_EyeRedLine.transform.rotation = Quaternion.identity;
		}

		GameManager.instance.playerController.Pause();
		GameManager.instance.currentFloor.PauseMonster(false, true);
		yield return new WaitForSeconds(1f);
		GameManager.instance.currentFloor.ResumeMonster();
		if (obj_EyeRedLine != null)
		{
			obj_EyeRedLine.SetActive(false);
		}

		for (int i = 0; i < arrObj_Warning.Length; i++)
		{
			arrObj_Warning[i].SetActive(false);
		}

		animator.SetTrigger("Finish");

		SoundManager.instance.Play("boss_T2_finishmove");
		GameManager.instance.currentFloor.col_Wall.enabled = false;
		yield return new WaitForSeconds(1.6f);
		SoundManager.instance.Play("boss_T2_finishbeam");
		isFinalAttackOn = true;

		beamStart = Instantiate(pref_BeamStart, new Vector3(0f, 0f, 0f), Quaternion.identity);
		beamEnd = Instantiate(pref_BeamEnd, new Vector3(0f, 0f, 0f), Quaternion.identity);
		beam = Instantiate(pref_Beam, new Vector3(0f, 0f, -1f), Quaternion.identity);
		line = beam.GetComponent<LineRenderer>();

		SpriteRenderer[] allSR = transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < allSR.Length; i++)
		{
			allSR[i].sortingOrder = 0;
		}

		yield return new WaitForSeconds(0.9f);
		GameManager.instance.playerController.HitDamage(HIT.NORMAL, 5);
		yield return new WaitForSeconds(0.4f);
		isFinalAttackOn = false;
		StartCoroutine(BeamEndCoroutine());
		animator.SetTrigger("Idle");
	}

	/// <summary>
	/// For about one second it keeps redrawing the beam while shrinking it. Width eases toward zero
	/// by a factor of t × deltaTime × 30 per frame, which grows as t rises. The end scale is
	/// recomputed from 1 each frame: at 60 fps and t = 0.5 it is 1 − 0.83 ≈ 0.17. The beam objects
	/// are destroyed at the end.
	/// </summary>
	IEnumerator BeamEndCoroutine()
	{
		float t = 0f;
		float w = 10;

		while (t < 1f)
		{
			//Set Beam position
			RaycastHit2D hit = Physics2D.Raycast(ts_Lazer.position, ts_Lazer.forward, 100f, 1 << LayerMask.NameToLayer("Default"));
			if (hit.collider != null)
			{
				var pos = hit.point;
				var dir = (Vector3)pos - ts_Lazer.position;

				ShootBeamInDir(ts_Lazer.position, dir);
			}
			else
			{
				ShootBeamInDir(ts_Lazer.position, ts_Lazer.forward);
			}

			w = Mathf.Lerp(w, 0f, t * Time.deltaTime * 30f);

			float scaleFactor = Mathf.Lerp(1f, 0f, t * Time.deltaTime * 100);
			beamStart.transform.localScale = Vector3.one * scaleFactor;
			beamEnd.transform.localScale = Vector3.one * scaleFactor;
			line.widthMultiplier = w;

			t += Time.deltaTime;
			yield return null;
		}

		Destroy(beamEnd);
		Destroy(beam);
		Destroy(beamStart);
	}
}
