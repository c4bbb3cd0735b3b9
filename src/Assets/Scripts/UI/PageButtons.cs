/*
 * PageButton passes its sibling index to the enclosing PageButtons, which asks the scroll control
 * to move there. Each frame, PageButtons places the indicator between the two buttons nearest the
 * fractional Value.
 */
using UnityEngine;
using TMPro;

public class PageButton : MonoBehaviour {

	public void TriggerButton(){

		var parent = GetComponentInParent<PageButtons> ();
		parent.Trigger (transform.GetSiblingIndex ());
	}
}

public class PageButtons : MonoBehaviour {
	public float Value;
	public int Pages;
	public GameObject Prefab;
	public Transform Buttons;

	public TextMeshProUGUI Indicator;

	public ChapterScrollControl ScrollControl;

	void Update () {
		int childCount = Buttons.childCount;

		// With three buttons, Value 1.25 gives a = 1 and b = 2 and puts the indicator a quarter of
		// the way from button 1 to button 2. Values out of range settle on the end buttons.
		int a = Mathf.Clamp(Mathf.FloorToInt (Value), 0, childCount - 1);
		int b = Mathf.Clamp (Mathf.CeilToInt (Value), 0, childCount - 1);

		var aRT = Buttons.GetChild (a) as RectTransform;
		var bRT = Buttons.GetChild (b) as RectTransform;

		if (a == b) {
			Indicator.rectTransform.anchoredPosition = aRT.anchoredPosition;
		} else{
			Indicator.rectTransform.anchoredPosition = Vector2.Lerp (aRT.anchoredPosition, bRT.anchoredPosition, Value - a);
		}

		// Value is used above before it is refreshed, so in play mode the indicator trails the
		// scroll control by one frame.
		if(Application.isPlaying)
			Value = ScrollControl.DisplayValue;

	}

	public void Trigger(int value){
		ScrollControl.LerpToSelection (value);
	}
}
