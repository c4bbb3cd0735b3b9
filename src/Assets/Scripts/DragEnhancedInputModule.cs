/*
 * Redirects a drag already in progress. If dragFocusOverride is set when ProcessDrag sees a drag,
 * the pointer's drag target becomes that object for the base handling. The override is then
 * cleared, so it applies only once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragEnhancedInputModule : StandaloneInputModule
{
    public static GameObject dragFocusOverride;
    
    protected override void ProcessDrag (PointerEventData eventData) {
        bool override_res = false;
        if (eventData.dragging && dragFocusOverride)
        {
            Debug.Log("did the override");
            override_res = true;
            eventData.pointerDrag = dragFocusOverride;
        }
        
        base.ProcessDrag(eventData);

        if (override_res)
        {
            dragFocusOverride = null;
        }
    }
}
