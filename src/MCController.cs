/*
 * Drives the player each frame. It counts down a pending restart, shows or hides the guide, texts,
 * crosshair and hit effects to match status, then turns mouse, keyboard and gamepad input into
 * animator flags, weapon switches and movement. Any such input while in Start moves status to
 * Playing, and End blocks reloading, switching, shooting and movement. Damage lowers CurHP, plays
 * hit effects and sounds, and calls EndGame at zero or below. EndGame slows time and arms
 * timeToRestart, which UpdateRestart turns into a reload of Level0. FlyUp, called from outside,
 * sets IsFlyUp so Update lifts the player until height 90.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class MCController : MonoBehaviour
{
	public Vector3 Position { get { return transform.position; } }
	public Animator animator;
	public List<Weapon> weapons = new List<Weapon>();
	public Weapon currentWeapon;
	public Transform face;
	public Rigidbody rigid;

	public GameObject crosshair;
	public GameObject guide;
	public Text textBottom;
	public Text textMid;
	public GameObject FX01;
	public GameObject FX02;

	/// <summary>
	/// Hit points: 4 or below switches to the heavier damage effect, and 0 or below ends the game.
	/// </summary>
	public float CurHP = 10;
	public enum Status { Start, Playing, End }
	private float speed = 10f;
	private Vector2 input;
	private Vector3 tmpRigidVelocity;
	/// <summary>
	/// Restart countdown in scaled seconds. -1 means none is pending and 999 means the reload
	/// already happened; only values between them count down.
	/// </summary>
	private float timeToRestart = -1;
	public bool IsFlyUp;
	public Status status;
	
	private void Start() {
		status = Status.Start;
		// currentWeapon must already be assigned, because ChangeWeapon hides it before taking
		// weapons[0].
		ChangeWeapon(0);
	}
	
	/// <summary>
	/// Rebinds animator to the new weapon's Animator, so every later animator call targets that
	/// model, and restarts its Appear clip from time 0.
	/// </summary>
	private void ChangeWeapon(int index) {
		currentWeapon.gameObject.SetActive(false);
		currentWeapon = weapons[index];		
		currentWeapon.gameObject.SetActive(true);
		animator = currentWeapon.gameObject.GetComponent<Animator>();
		animator.Play("Appear", -1, 0);
	}

	private void Shoot() {
		currentWeapon.Shoot();
	}

	private void Update() {
		UpdateRestart();

		if (status == Status.Start) {
			if (!guide.activeSelf)
				guide.SetActive(true);
			if (!textBottom.gameObject.activeSelf)
				textBottom.gameObject.SetActive(true);
			if (textMid.gameObject.activeSelf)
				textMid.gameObject.SetActive(false);
			if (crosshair.activeSelf)
				crosshair.SetActive(false);

			if (FX01 != null && FX01.activeSelf)
				FX01.SetActive(false);
			if (FX02 != null && FX02.activeSelf)
				FX02.SetActive(false);
		}
		else if (status == Status.Playing) {
			if (guide.activeSelf)
				guide.SetActive(false);
			if (textBottom.gameObject.activeSelf)
				textBottom.gameObject.SetActive(false);
			if (textMid.gameObject.activeSelf)
				textMid.gameObject.SetActive(false);
			if (!crosshair.activeSelf)
				crosshair.SetActive(true);
		}
		else if (status == Status.End) {
			if (guide.activeSelf)
				guide.SetActive(false);
			if (textBottom.gameObject.activeSelf)
				textBottom.gameObject.SetActive(false);
			if (!textMid.gameObject.activeSelf)
				textMid.gameObject.SetActive(true);
			if (crosshair.activeSelf)
				crosshair.SetActive(false);
		}		

		// Keeps only the vertical velocity, so gravity still acts while horizontal motion comes
		// solely from the position changes below.
		if (rigid.velocity.x != 0 || rigid.velocity.z != 0) {
			tmpRigidVelocity.x = 0;
			tmpRigidVelocity.y = rigid.velocity.y;
			tmpRigidVelocity.z = 0;
			rigid.velocity = tmpRigidVelocity;			
		}

		if (!Input.GetMouseButton(0) || !Input.GetButton("R1")) {
			animator.SetBool("Shoot", false);
			AnimIdle();
		}

		if (status != Status.End) {
			if (Input.GetKeyDown(KeyCode.R) || Input.GetButton("R2")) {
				if (status == Status.Start)
					status = Status.Playing;

				AnimReload();
			}
		}

		if (status != Status.End) {
			if (Input.GetKeyDown(KeyCode.Q) || Input.GetButtonDown("Cross")) {
				if (status == Status.Start)
					status = Status.Playing;

				// Toggles between weapons 0 and 1 by the current weapon's name, and waits while
				// Appear is still playing so a draw is not cut off by another switch.
				if (!CUtility.IsAnimation(animator, "Appear")) {
					if (currentWeapon.weaponName.Equals("Archtronic"))
						ChangeWeapon(0);
					else
						ChangeWeapon(1);
				}
			}
		}

		if (status != Status.End) {
			if (Input.GetMouseButton(0) || Input.GetButton("R1")) {
				if (status == Status.Start)
					status = Status.Playing;

				if (!CUtility.IsAnimation(animator, "Reload"))
					AnimShoot();
			}
		}

		if (status != Status.End) {
			if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D)) {
				if (status == Status.Start)
					status = Status.Playing;

				AnimRun();
			}
		}

		// Clamps stick input to length 1 so diagonals are not faster: (1,1) has sqrMagnitude 2 and
		// becomes about (0.707,0.707), while (0.5,0) is left as is.
		input = new Vector2(Input.GetAxis("LeftStickX"), Input.GetAxis("LeftStickY"));
		if (input.sqrMagnitude > 1)
			input.Normalize();

		if (status != Status.End) {
			if (input.x != 0 || input.y != 0) {
				if (status == Status.Start)
					status = Status.Playing;

				// Camera-relative ground axes: the face's forward with y dropped, and axis90 =
				// (z,0,-x), that vector turned 90° clockwise about Y, so forward (0,0,1) gives
				// (1,0,0). If the face looks straight up or down, axis0 normalizes to zero and the
				// stick moves nothing.
				Vector3 axis0 = face.TransformDirection(Vector3.forward);
				axis0.y = 0;
				axis0 = axis0.normalized;

				Vector3 axis90 = new Vector3(axis0.z, 0, -axis0.x);

				Vector3 moveVec = input.x * axis90 + input.y * axis0;
				// At speed 10 and full stick the player covers 10 units per second of scaled time.
				transform.position += moveVec * Time.deltaTime * speed;

				if (!CUtility.IsAnimation(animator, "Reload"))
					AnimRun();
			}
		}
			
		// Eases toward height 150 but stops at 90: at y 0 it rises 150 units per second, at y 60
		// only 90, so the climb slows as it goes.
		if (IsFlyUp) {
			Vector3 pos = transform.position;
			if (pos.y >= 90) {
				IsFlyUp = false;
			}
			else {
				pos.y += (150 - pos.y) * Time.deltaTime;
				transform.position = pos;
			}
		}
	}

	/// <summary>
	/// Time.deltaTime is scaled, so with timeScale 0.25 the 0.75 set by EndGame lasts 3 real
	/// seconds. Setting 999 before loading stops a second load, and timeScale is restored for the
	/// new scene.
	/// </summary>
	private void UpdateRestart() {
		if (status == Status.End && 0 < this.timeToRestart && this.timeToRestart < 999) {			
			timeToRestart -= Time.deltaTime;
			if (timeToRestart <= 0) {
				this.timeToRestart = 999;
				SceneManager.LoadScene("Level0");
				Time.timeScale = 1;
			}
		}
	}

	public void AnimReload() {
		if (!CUtility.IsAnimation(animator, "Reload"))
			animator.Play("Reload");
	}

	/// <summary>
	/// Clears Run and Shoot only when CUtility.IsAnimation does not report the Shoot state, so a
	/// shot in progress is not interrupted.
	/// </summary>
	public void AnimIdle() {
		if (!CUtility.IsAnimation(animator, "Shoot")) {
			animator.SetBool("Run", false);
			animator.SetBool("Shoot", false);
		}
	}

	public void AnimRun() {
		animator.SetBool("Run", true);
	}

	public void AnimShoot() {
		animator.SetBool("Run", false);
		animator.SetBool("Shoot", true);
	}	

	/// <summary>
	/// From 10 HP, a 3-point hit leaves 7 and replays FX01; another leaves 4, which hides FX01 and
	/// shows FX02. FX02 is shown only while inactive, but the heavy sound plays on every hit at 4
	/// or below. Toggling an effect off then on makes it play again.
	/// </summary>
	public void Damage(float damage) {		
		CurHP -= damage;
		if (CurHP <= 4) {
			if (FX02 != null && !FX02.activeSelf) {				
				if (FX01 != null)
					FX01.SetActive(false);
				FX02.SetActive(false);
				FX02.SetActive(true);
			}
			CAudioManager.Instance.PlaySoundFX3D("MC_Damage_1", transform.position);
		}
		else {
			if (FX01 != null) {				
				FX01.SetActive(false);
				FX01.SetActive(true);
			}
			CAudioManager.Instance.PlaySoundFX3D("MC_Damage_0", transform.position);
		}

		if (CurHP <= 0)
			EndGame();
	}

	/// <summary>
	/// timeToRestart uses the new timeScale, so 3 * 0.25 = 0.75 scaled seconds. Victory sets CurHP
	/// to 99999 so later hits keep it above zero and the Victory text stays.
	/// </summary>
	public void EndGame(bool victory = false) {
		Time.timeScale = 0.25f;
		timeToRestart = 3 * Time.timeScale;

		status = Status.End;

		if (victory) {
			CurHP = 99999;
			textMid.text = "Victory";
		}
		else {
			textMid.text = "Game Over";
		}
	}

	public void FlyUp() {
		IsFlyUp = true;
	}
}
