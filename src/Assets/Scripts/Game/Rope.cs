/*
 * Builds a hanging chain of link prefabs under this object, topping existing children up to
 * `links`; Burn disables one hinge and counts the rope as burned once.
 */
using UnityEngine;

public class Rope : MonoBehaviour {

	public int links;

	public GameObject LinkPrefab;

	private bool burned;

	void Awake () {
		// links are children, each hanging from the one above by a hinge
		var above = transform.childCount > 0 ? transform.GetChild (transform.childCount - 1).GetComponent<Rigidbody2D> () : GetComponentInParent<Rigidbody2D> ();
		for (int i = transform.childCount; i < links; i++) {
			var link = Instantiate (LinkPrefab, transform);
			// The link numbered i sits i + 1 units below the rope's origin, so i = 2 gives local y
			// = -3.
			link.transform.localPosition = new Vector3 (0, -i - 1, 0);
			link.GetComponent<HingeJoint2D> ().connectedBody = above;
			above = link.GetComponent<Rigidbody2D> ();
		}
	}

	public void Burn (HingeJoint2D joint) {
		joint.enabled = false;
		if (!burned) {
			burned = true;
			StatsHandler.Instance.IncrementStat (FJStat.PENDULUMS_BURNED);
		}
	}
}
