/*
 * Sizes a layout-driven content panel inside a ScrollRect to the layout's minimum height each
 * frame. It also scrolls the panel so a selected child comes into view. AutoHeightOption calls
 * EnsureVisible when a child is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AutoHeight : MonoBehaviour
{
	private RectTransform contentPanel;
	private LayoutGroup vlg;
	private ScrollRect scrollRect;

	// Use this for initialization
	void Start()
	{
		contentPanel = GetComponent<RectTransform>();
		vlg = GetComponent<LayoutGroup>();
		scrollRect = GetComponentInParent<ScrollRect>();
	}

	void Update()
	{
		if (contentPanel.sizeDelta.y != vlg.minHeight) {
			contentPanel.sizeDelta = new Vector2(contentPanel.sizeDelta.x, vlg.minHeight);
		}
	}

	public void EnsureVisible(RectTransform obj)
	{
		StartCoroutine(EnsureVisibleCoroutine(obj));
	}

	/// <summary>
	/// Each frame, this shifts the content by one object height until the object lies inside the
	/// scroll rect. The check is made in the scroll rect's local space, against plus and minus half
	/// its height. Example: with height 400 and a 50-high object at y 190, the object's top at 215
	/// passes 200, so the content moves down 50. On the next frame its top at 165 is inside, and
	/// the loop ends.
	/// </summary>
	System.Collections.IEnumerator EnsureVisibleCoroutine(RectTransform obj) {

		while (true) {
			Vector2 objPosition = scrollRect.transform.InverseTransformPoint(obj.position);
			float scrollHeight = scrollRect.GetComponent<RectTransform>().rect.height;
			float objHeight = obj.rect.height;

			float halfObjHeight = objHeight / 2;
			float halfScroll = scrollHeight / 2;
			if (objPosition.y + halfObjHeight >= halfScroll) {
				//Off the top
				contentPanel.localPosition = new Vector2(contentPanel.localPosition.x, contentPanel.localPosition.y - objHeight);
			} else if (objPosition.y - halfObjHeight <= -halfScroll) {
				//Off the bottom
				contentPanel.localPosition = new Vector2(contentPanel.localPosition.x, contentPanel.localPosition.y + objHeight);
			} else {
				//On screen
				break;
			}
			yield return null;
		}
	}
}
