/*
 * When the inspector values change and all four references are assigned, places the head and its
 * joint anchor Size units down, gives the rope Size - 2 links, and passes speed and direction to
 * the motor.
 */
using UnityEngine;

public class PendulumSettings : MonoBehaviour {

	public bool StartReversed;

	[Range(3,50)]
	public int Size = 10;

	public int Velocity = 600;

	public Rope rope;
	public GameObject Head;
	public FixedJoint2D HeadJoint;
	public PendulumMotor Motor;

	public void OnValidate(){

		// Don't continue init before flow is done
		if (HeadJoint == null)
			return;

		if (Head == null)
			return;
		
		if (rope == null)
			return;

		if (Motor == null)
			return;
		
		HeadJoint.connectedAnchor = new Vector2 (HeadJoint.connectedAnchor.x, -Size);

		Head.transform.localPosition = new Vector3 (0, -Size, 0);

		rope.links = Size - 2;

		Motor.velocityThreshold = Velocity;

		Motor.startBackwards = StartReversed;

	}

}
