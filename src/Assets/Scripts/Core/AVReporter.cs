using UnityEngine;

public class AVReporter : MonoBehaviour
{
    private Rigidbody2D body;
    public string Tag;

	// Use this for initialization
	void Start()
	{
		body = GetComponent<Rigidbody2D>();
	}

	// Update is called once per frame
	void Update()
	{
		Debug.Log(string.Format("{0} AV {1} V {2} I {3}", Tag, body.angularVelocity, body.velocity, body.inertia));
		// The hinge is optional; its angles are logged only when one is attached.
		var joint = body.GetComponent<HingeJoint2D>();
		if (joint) {
			Debug.Log(string.Format("{0} HJ {1} HJR {2}", Tag, joint.jointAngle, joint.referenceAngle));
		}
	}
}
