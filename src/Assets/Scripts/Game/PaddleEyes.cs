/*
 * Slides the eye sprite according to the parent body's velocity. Each axis is divided by
 * MaxVelocity, clamped to -1..1 and scaled by Max, so velocity (5, -20) with the defaults gives
 * the offset (0.035, -0.07). The public vX..pY2 fields receive copies of these values every frame.
 */
using UnityEngine;

public class PaddleEyes : MonoBehaviour {

	public float vX;
	public float vY;

	public float pX;
	public float pY;

	public float pX2;
	public float pY2;


	public float Max = 0.07f;
	public float MaxVelocity = 10;

	private SpriteRenderer renderer;
	private Rigidbody2D body;

	void Start () {
		renderer = GetComponent<SpriteRenderer> ();
		body = GetComponentInParent<Rigidbody2D> ();
	}
	

	void Update () {

		var velocity = body.velocity;

		float vx = Mathf.Clamp (velocity.x / MaxVelocity, -1, 1);
		float vy = Mathf.Clamp(velocity.y / MaxVelocity, -1, 1);

		var position = new Vector2 (vx * Max, vy * Max);
	
		transform.localPosition = transform.InverseTransformDirection (position);

		vX = body.velocity.x;
		vY = body.velocity.y;
		pX = position.x;
		pY = position.y;
		pX2 = transform.localPosition.x;
		pY2 = transform.localPosition.y;
			
			
	}
}
