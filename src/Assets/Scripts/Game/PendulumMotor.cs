/*
 * Keeps a pendulum swinging. Start launches it at velocityThreshold, negated when startBackwards
 * is set. Each physics step, Push restores full speed whenever the pendulum swings in the
 * direction of its tilt but has slowed below that speed.
 */
using UnityEngine;

public class PendulumMotor : MonoBehaviour {
	public Rigidbody2D body;
	public Rigidbody2D headBody;

	public bool startBackwards;

	public float leftPushRange = -.3f;
	public float rightPushRange = .3f;

	public float velocityThreshold = 120f;

	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody2D> ();
		body.angularVelocity = startBackwards ? -velocityThreshold : velocityThreshold;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	
		Push ();

	}

	void zeroBodies(){
		var localBodies = GetComponentsInChildren<Rigidbody2D> ();
		foreach (var b in localBodies) {
			b.angularVelocity = 0;
		}
	}

	void Push(){
		
		// rotation.z is the quaternion component sin(angle/2), so the 0.3 range covers tilts up to
		// about 35 degrees. The head and the child bodies are stopped before the main speed is
		// set.
		if (transform.rotation.z > 0 && transform.rotation.z < rightPushRange && body.angularVelocity > 0 && body.angularVelocity < velocityThreshold) {
			headBody.angularVelocity = 0;
			zeroBodies ();
			body.angularVelocity = velocityThreshold;
		} else if(transform.rotation.z < 0 && transform.rotation.z > leftPushRange && body.angularVelocity < 0 && body.angularVelocity > velocityThreshold * -1){
			headBody.angularVelocity = 0;
			zeroBodies ();
			body.angularVelocity = -velocityThreshold;
		}

	}
}
