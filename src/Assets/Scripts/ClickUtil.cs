/*
 * Tells whether the pointer is over any UI element by raycasting through the current EventSystem.
 * The pointer is the mouse when there are no touches, otherwise the touch with the given finger
 * id. With no EventSystem it reports true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

  public static class ClickUtil
  {
    /// <summary>
    /// Reused by every call, so a query does not allocate a new list.
    /// </summary>
    static List<RaycastResult> tempRaycastResults = new List<RaycastResult>();
 
    // Returns 'true' if we touched or hovering on Unity UI element.
    public static bool IsPointerOverUI(int touchId) {
        PointerEventData eventPosition = new PointerEventData(EventSystem.current);
        eventPosition.position = GetPosition(touchId);
     
        tempRaycastResults.Clear();
        if (EventSystem.current == null) {
            return true;
        }
        
        EventSystem.current.RaycastAll(eventPosition, tempRaycastResults);
        return tempRaycastResults.Count > 0;
    }
    
    static Vector3 GetPosition(int touchId) {
        if (Input.touchCount == 0) {
            return Input.mousePosition;
        }
        else {
            return FindFingerId(touchId).position;
        }
    }
    
    static Touch FindFingerId(int touchId) {
        foreach (Touch t in Input.touches) {
            if (t.fingerId == touchId) {
                return t;
            }
        }
    
        // When no touch has that fingerId, touchId is used as a position in the touch list
        // instead.
        return Input.GetTouch(touchId);
    }
     
    static int FixDefault(int touchId) {
        if (touchId == 0 && Input.touchCount > 0) {
            return -1;
        }
         
        return touchId;
    }
}
