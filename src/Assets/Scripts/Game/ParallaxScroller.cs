/*
 * Moves the layer by the followed transform's offset since Start, scaled per axis by rate and by 9
 * divided by the main camera's orthographic size, then adds offset. At camera size 18, for
 * example, the layer moves half as far as at size 9.
 */
using UnityEngine;

public class ParallaxScroller : MonoBehaviour {

	public Transform follow;
	public Vector3 rate;
	public Vector3 offset = new Vector3 (0, 0, 20);

	Vector3 zero;

	// Use this for initialization
	void Start () {
		if (follow == null) {
			follow = GameObject.FindWithTag ("MainCamera").transform;
		}
		zero = follow.position;
	}
	
	// Update is called once per frame
	void Update () {

		var diff = follow.position - zero;
		var camera = GameObject.FindWithTag ("MainCamera").GetComponent<Camera> ();
		var camSize = camera.orthographicSize;
		var factor = 9f / camSize;
		var noz = rate * factor;
		transform.position = Vector3.Scale(diff, noz) + offset;
	}
}
