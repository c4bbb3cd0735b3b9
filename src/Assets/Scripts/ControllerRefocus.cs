/*
 * Each frame it records the EventSystem's current selection. If the selection has become null, it
 * restores the last one, so some element always stays focused once one has been.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ControllerRefocus : MonoBehaviour
{
    private GameObject lastSelected;

    // Update is called once per frame
    void Update()
    {
        if (EventSystem.current == null)
            return;

        if (EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(lastSelected);
        }
        else
        {
            lastSelected = EventSystem.current.currentSelectedGameObject;
        }
    }
}
