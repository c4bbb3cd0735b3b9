/*
 * On selection, asks the nearest parent AutoHeight to scroll this element into view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AutoHeightOption : MonoBehaviour, ISelectHandler
{
	public void OnSelect(BaseEventData eventData)
	{
		AutoHeight ah = GetComponentInParent<AutoHeight>();
		RectTransform rt = GetComponent<RectTransform>();

		ah.EnsureVisible(rt);
	}
}
