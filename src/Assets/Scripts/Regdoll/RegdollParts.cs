/*
 * Records and replays a ragdoll body part's motion. On enable the part copies its sprite and pose
 * from sr_Target and becomes a dynamic, gravity-affected body. Record starts a fresh stack that
 * Update fills with one world pose per frame until StopRecord is called. Reverse then pops that
 * stack one entry per frame, so the part retraces its path backwards as a kinematic body.
 * Initialize, hooked to both game-start events, restores the local pose captured in Start and
 * stops any motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody2D))]
public class RegdollParts : MonoBehaviour {
	[HideInInspector]
	public SpriteRenderer sr;
	public SpriteRenderer sr_Target;
	[HideInInspector]
	public Rigidbody2D rb;

	bool isRecord;

	Vector3 startPos;
	Quaternion startRot;
	Collider2D col;

	private struct ReverseData
	{
		public readonly Vector3 position;
		public readonly Quaternion rotation;

		public ReverseData(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}
	}

	/// <summary>
	/// The newest pose is on top, so popping yields frames in reverse order; the stack stays null
	/// until Record runs, so Reverse needs Record to have been called first.
	/// </summary>
	Stack<ReverseData> stack_Reverse;

	void Start () {
		rb = GetComponent<Rigidbody2D>();
		col = GetComponent<Collider2D>();
		startPos = transform.localPosition;
		startRot = transform.localRotation;
		GameManager.instance.event_GameStart += this.Initialize;
		GameManager.instance.event_PvPGameStart += this.Initialize;
	}

	void Update () {
		if (isRecord) {
			stack_Reverse.Push(new ReverseData(transform.position, transform.rotation));
		}
	}

	public void Initialize(){
		rb.velocity = Vector2.zero;
		rb.gravityScale = 0f;
		transform.localPosition = startPos;
		transform.localRotation = startRot;
		sr.enabled = true;
		sr.color = Color.white;
	}

	void OnEnable(){
		if (rb == null) {
			rb = GetComponent<Rigidbody2D>();
		}
		if (col == null) {
			col = GetComponent<Collider2D>();
		}
		if (sr == null) {
			sr = GetComponent<SpriteRenderer>();
		}
		if (sr_Target != null) {
			sr.sprite = sr_Target.sprite;
		}
		if (sr != null) {
			sr.enabled = true;
		}
		rb.gravityScale = 1f;
		rb.bodyType = RigidbodyType2D.Dynamic;
		if (col != null) {
			col.enabled = true;
		}
		if (sr_Target != null) {
			transform.position = sr_Target.transform.position;
			transform.localRotation = sr_Target.transform.localRotation;
		}
	}


	/// <summary>
	/// 역재생용 정보를 저장할 준비를 합니다.
	/// </summary>
	public void Record(){
		rb.bodyType = RigidbodyType2D.Dynamic;
		stack_Reverse = new Stack<ReverseData>();
		isRecord = true;
	}
	public void StopRecord(){
		isRecord = false;
	}

	public void Reverse(){
		StartCoroutine(ReverseCoroutine());
	}

	IEnumerator ReverseCoroutine(){
		// The body is made kinematic with zeroed velocities so physics does not fight the poses
		// written below.
		rb.bodyType = RigidbodyType2D.Kinematic;
		rb.velocity = Vector2.zero;
		rb.angularVelocity = 0f;
		while (stack_Reverse.Count > 0) {
			ReverseData data = stack_Reverse.Pop();
			transform.position = data.position;
			transform.rotation = data.rotation;
			yield return null;
		}
	}
}
