/*
 * Restores focus when the panel is shown. Update remembers the last selected Selectable under this
 * panel. One frame after OnEnable, the panel reselects it, or firstSelected when nothing has been
 * recorded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelButtonSelector : MonoBehaviour {

	public Selectable lastSelected;

	public Selectable firstSelected;

	void OnEnable(){
		// use this then wait for next frame
		// prevents the event system from moving the
		// button to elsewhere
		StartCoroutine (enableNextFrameCoroutine ());
	}

	void Update(){

		if (EventSystem.current == null) {
			return;
		}

		if (EventSystem.current.currentSelectedGameObject != null) {

			var selected = EventSystem.current.currentSelectedGameObject;
		

			// Selections outside the panel are ignored, so lastSelected keeps the panel's own
			// choice while focus is elsewhere.
			if (selected.transform.IsChildOf (transform)) {
				lastSelected = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
			}

		}

	}

	IEnumerator enableNextFrameCoroutine(){

		yield return null;
		if (lastSelected == null) {
			if (firstSelected == null) {
				// With neither selectable assigned, the panel leaves the selection untouched.
				yield break;
			}
			firstSelected.Select ();	
		}  else {

			lastSelected.Select ();
		}


	}

}
