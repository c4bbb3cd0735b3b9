using UnityEngine;
using UnityEngine.EventSystems;

public class DragScaler : MonoBehaviour
{
    public EventSystem eventSystem;
    public Canvas canvas;
    
    public int Scale = 5;
    
    // Start is called before the first frame update
    void Start()
    {
        // The threshold scales with the canvas. Scale 5 at scaleFactor 2 gives a 10-pixel
        // threshold.
        eventSystem.pixelDragThreshold = Mathf.RoundToInt(Scale * canvas.scaleFactor);
    }
}
