using UnityEngine;

/// <summary>
/// Walks to the MC and, within APPLY_ATTACK_RANGE, stops and attacks it, hurting it once per
/// attack animation. Weapon hits lower its HP; at none it dies and takes no more hits, and it is
/// removed once its Die animation has played. Subclasses change the walk through Walk and
/// UpdateWalk.
/// </summary>
public class Enemy : MonoBehaviour {
	public float HP = 100;
	public float ATTACK = 1;
	public float MOVE_SPEED = 4f;
	public float ROTATE_SPEED = 180f;
	public float APPLY_ATTACK_RANGE = 3f;

	public MCController MC;
	public Vector3 CurDirection;
	public Vector3 LastPosition;
	public bool IsDead;

	protected Animator animator;
	private bool isWalking;
	private bool isStandInPlace;
	private float walkInPlaceTime;

	/// <summary>
	/// Seconds spent walking in place, that is standing or not moving, since
	/// StartCountingWalkInPlace.
	/// </summary>
	public float CurWalkInPlaceTime { get { return walkInPlaceTime; } }

	private void Start() {
		MC = GameObject.FindWithTag("MC").GetComponent<MCController>();
		animator = GetComponent<Animator>();
		LastPosition = transform.position;
		Walk();
	}

	private void Update() {
		if (IsDead) {
			if (!CUtility.IsAnimation(animator, "Die"))
				Destroy(gameObject);
			return;
		}

		if (isWalking)
			isWalking = UpdateWalk();
		else
			UpdateAttack();

		if (isStandInPlace || transform.position == LastPosition)
			walkInPlaceTime += Time.deltaTime;
		LastPosition = transform.position;
	}

	public virtual void Walk() {
		isWalking = true;
		animator.SetBool("Walk", true);
		StartCountingWalkInPlace();
	}

	/// <summary>
	/// Turns and walks toward the MC; false once it is within attack range.
	/// </summary>
	public virtual bool UpdateWalk() {
		CurDirection = MC.Position - transform.position;
		CurDirection.y = 0;
		if (CurDirection.magnitude <= APPLY_ATTACK_RANGE) {
			animator.SetBool("Walk", false);
			return false;
		}

		SetStandInPlace(false);
		Rotate(MC.Position);
		transform.position += CurDirection.normalized * Time.deltaTime * MOVE_SPEED;
		return true;
	}

	private void UpdateAttack() {
		CurDirection = MC.Position - transform.position;
		CurDirection.y = 0;
		if (CurDirection.magnitude > APPLY_ATTACK_RANGE) {
			Walk();
			return;
		}

		SetStandInPlace(true);
		LookAt(MC.Position);
		if (!CUtility.IsAnimation(animator, "Attack")) {
			animator.Play("Attack");
			MC.Damage(ATTACK);
		}
	}

	public void Damage(int damage) {
		if (IsDead)
			return;

		HP -= damage;
		if (HP <= 0) {
			IsDead = true;
			animator.Play("Die");
		}
	}

	public void SetStandInPlace(bool standInPlace) {
		isStandInPlace = standInPlace;
	}

	public void StartCountingWalkInPlace() {
		walkInPlaceTime = 0;
	}

	/// <summary>
	/// Turns toward the point about Y, at most ROTATE_SPEED degrees a second.
	/// </summary>
	public void Rotate(Vector3 point) {
		Vector3 angles = transform.eulerAngles;
		angles.y = Mathf.MoveTowardsAngle(angles.y, YawTo(point), ROTATE_SPEED * Time.deltaTime);
		transform.eulerAngles = angles;
	}

	public void LookAt(Vector3 point) {
		Vector3 angles = transform.eulerAngles;
		angles.y = YawTo(point);
		transform.eulerAngles = angles;
	}

	private float YawTo(Vector3 point) {
		return Mathf.Atan2(point.x - transform.position.x, point.z - transform.position.z) * Mathf.Rad2Deg;
	}
}
