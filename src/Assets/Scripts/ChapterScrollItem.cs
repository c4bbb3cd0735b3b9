/*
 * Ties a child button to the ChapterScrollControl above it. Clicking it, or selecting it without
 * the left mouse button held, scrolls to the item's sibling index. The button cannot be pressed
 * while it is already the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChapterScrollItem : MonoBehaviour, ISelectHandler
{
    private ChapterScrollControl control;
    private Button button;
    private int me;

    // Start is called before the first frame update
    void Start()
    {
        control = GetComponentInParent<ChapterScrollControl>();
        button = GetComponent<Button>();
        me = transform.GetSiblingIndex();
    }

    public void ClickButton()
    {
        control.LerpToSelection(me);
    }

    public void Update()
    {
        button.interactable = control.Selection != me;
    }

    public void OnSelect(BaseEventData eventData)
    {
        // A mouse press also selects the button, so this skips that case and scrolls only on other
        // selection, such as keyboard or controller navigation.
        if (!Input.GetMouseButton(0))
        {
            ClickButton();
        }
    }
}
