/*
 * Counts 2D trigger contacts; IsTriggered is true while at least one overlaps.
 */
using UnityEngine;

public class SmokeTrigger : MonoBehaviour {

	private int contacts;

	public bool IsTriggered {
		get { return contacts > 0; }
	}

	void OnTriggerEnter2D(Collider2D collision){
		contacts++;
	}

	void OnTriggerExit2D(Collider2D collision){
		contacts--;
	}
}
