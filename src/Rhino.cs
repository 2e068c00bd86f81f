/*
 * Charging enemy run as a small state machine in UpdateWalk. A TargetPosition.y of -99 means no
 * target: the rhino turns in place toward MC and, once CheckValidAngle passes, sets a target
 * DISTANCE beyond MC. With a target it charges along that line, damaging and launching MC at most
 * once per charge. IsReturn makes it turn toward a saved point before charging there.
 */
using UnityEngine;

public class Rhino : Enemy {
	public bool IsAttacked;
	public bool IsReturn;

	public float DISTANCE = 30f;

	public Vector3 TargetPosition = Vector3.zero;
	public Vector3 StartPosition = Vector3.zero;
		
	/// <summary>
	/// Sets the overshoot past MC and clears the target so the next UpdateWalk aims anew.
	/// </summary>
	public void SetDistance(float distance) {
		DISTANCE = distance;
		TargetPosition.y = -99;
		LastPosition = transform.position;
	}

	public override void Walk() {
		base.Walk();

		IsAttacked = false;
		IsReturn = false;
		TargetPosition.y = -99;
	}
	
	public override bool UpdateWalk() {
		if (IsReturn) {
			SetStandInPlace(true);
			
			Rotate(TargetPosition);
			
			Vector3 targetPos = TargetPosition;
			targetPos.y = transform.position.y;
			CurDirection = (targetPos - transform.position).normalized;

			// Once it faces the saved point the flags clear but TargetPosition keeps a real y, so
			// the charge branch carries it there next frame and can hit MC again.
			if (CheckValidAngle(Vector3.Angle(transform.forward, CurDirection))) {				
				IsAttacked = false;
				IsReturn = false;
				LookAt(TargetPosition);
				StartCountingWalkInPlace();
			}
		}
		else if (TargetPosition.y > -98) {
			SetStandInPlace(false);

			Vector3 direction = TargetPosition - transform.position;			
			CurDirection = MC.Position - transform.position;
			float distance = CurDirection.magnitude;
			
			// IsAttacked limits the hit to one per charge once MC is within APPLY_ATTACK_RANGE.
			if (!IsAttacked && distance <= APPLY_ATTACK_RANGE) {
				IsAttacked = true;				
				IsReturn = false;
				MC.Damage(ATTACK);
				MC.FlyUp();				
			}

			transform.position += direction.normalized * Time.deltaTime * MOVE_SPEED;

			LookAt(TargetPosition);
			
			// Lifted to height 9 or more, it heads back to where this charge began by swapping the
			// start and target points.
			if (transform.position.y >= 9) {
				IsReturn = true;
				TargetPosition = StartPosition;
				StartPosition = transform.position;
			}
			else if (direction.magnitude < 2f || CurWalkInPlaceTime >= 0.6f) {
				TargetPosition.y = -99;
				StartCountingWalkInPlace();
			}
		}
		else {
			// At height 6 or more while aiming, it picks a random point in the 220 to 320 square
			// at height 1.75 and turns toward it.
			if (transform.position.y >= 6) {
				IsReturn = true;
				TargetPosition = new Vector3(Random.Range(220, 320), 1.75f, Random.Range(220, 320));
				StartPosition = transform.position;

				return true;
			}

			SetStandInPlace(true);
			
			Rotate(MC.Position);
			CurDirection = (MC.Position - transform.position).normalized;
			if (CheckValidAngle(Vector3.Angle(transform.forward, CurDirection))) {
				IsAttacked = false;
				StartPosition = transform.position;
				TargetPosition = MC.Position + CurDirection * DISTANCE;				
				LookAt(MC.Position);
				StartCountingWalkInPlace();
			}
		}

		return true;
	}

	/// <summary>
	/// Tolerance widens the longer it turns in place: 2.5° at once, under 12° after 1.5 s, under
	/// 30° after 2.5 s, so 10° off passes only from 1.5 s.
	/// </summary>
	private bool CheckValidAngle(float angle) {
		if (angle <= 2.5f)
			return true;
		if (angle < 12f && CurWalkInPlaceTime >= 1.5f)
			return true;
		if (angle < 30f && CurWalkInPlaceTime >= 2.5f) 
			return true;

		return false;
	}
}
