/*
 * Applies thrust and spin each physics step from the PaddleState engine flags. Either engine
 * pushes along the paddle's up axis, and both together push twice as hard. Left alone turns with
 * negative torque and right alone with positive torque, while both together cancel out. Extra
 * thrust follows EngineRamp, sampled at continuous burn time divided by EngineRampTime.
 */
using UnityEngine;

public class PaddleMovementController : ComponentStateBehaviour<PaddleState> {

	public float RampPower;
	[Range(1, 10)]
	public int EngineRampTime;

	public float Power = 1f;
	public float Torque = 1f;

	public AnimationCurve EngineRamp = AnimationCurve.Linear(0, 0, 1, 0);

	Rigidbody2D body;

	float motorDuration;

	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody2D> ();
	}
	
	void FixedUpdate () {
		// force direction
		int fdirection = 0;

		int idirection = 0;

		if (ComponentState.LEFT_ENGINE) {
			fdirection = 1;
			idirection = -1;
		}
		if (ComponentState.RIGHT_ENGINE) {
			fdirection++;
			idirection++;
		}

		if (fdirection != 0) {
			float rampUp = RampPower * EngineRamp.Evaluate (motorDuration / EngineRampTime);

			float power = Power + rampUp;

			body.AddForce (transform.up * fdirection * power * Time.deltaTime, ForceMode2D.Impulse);
			motorDuration += Time.deltaTime;

		} else {
			// With no engine running, the ramp restarts from zero. For example, after 2 s of burn
			// with EngineRampTime 4, the curve is sampled at 0.5.
			motorDuration = 0;
		}

		if (idirection != 0) {
			body.AddTorque (idirection * Torque * Time.deltaTime, ForceMode2D.Impulse);
		}


	}
}
