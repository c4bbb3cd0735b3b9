/*
 * Runs a snap-to-item scroller over the children of Content, along x or y as ScrollMode says. Each
 * child has an offset: the Content position that puts it at ViewWidth/2. Dragging through the
 * EventSystem handlers resizes items live. Ending a drag, or calling Next, Previous or
 * LerpToSelection, sets Selection and the LERPING state. Update then moves Content toward that
 * offset until it arrives and switches to STOPPED, which holds Content there and shows that
 * child's Panel. The last Selection is kept in a static field, so a new instance starts where the
 * previous one stopped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ChapterScrollControl : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// STOPPED snaps Content and sizes to the selection every frame, LERPING moves toward it, and
    /// DRAGGING leaves Content to the ScrollRect.
    /// </summary>
    public enum States
    {
        STOPPED,
        DRAGGING,
        LERPING
    }

    public enum Mode
    {
        HORIZONTAL,
        VERTICAL

    }
    public States State;
    
    /// <summary>
    /// The sizeDelta for the selected child; the other children get NormalSize, and the ones in
    /// between are blended.
    /// </summary>
    public Vector2 BigSize = new Vector2(200, 200);
    public Vector2 NormalSize = new Vector2(100, 100);
    
    public ScrollRect Rect;
    public RectTransform Content;
    private Vector2 lastPosition;
    
    /// <summary>
    /// The spacing of one item. LERPING speeds up by one step of rate for each width still to
    /// travel.
    /// </summary>
    public float width = 230;
    [Tooltip("Rate of scroll lerping")]
    public float rate = 5f;
    [Tooltip("Rate of size lerping")]
    public float rateSize = 5f;

    public TextMeshProUGUI SelectionText;
    
    /// <summary>
    /// Half of this is the point that the selected child is centred on.
    /// </summary>
    public int ViewWidth = 800;
    [Range(0, 15)]
    public int StartSelection;
    /// <summary>
    /// Shared by every instance and outlives this object; Update writes it each frame, and Start
    /// prefers it over StartSelection.
    /// </summary>
    private static int? LastSelection = null;

    public Mode ScrollMode;

    private int frames;
    private bool dragging;
    private Vector2[] offsets;
    private RectTransform[] rects;
    
    public int Selection { get; private set; }
    /// <summary>
    /// A fractional index set by UpdateSizes. Example: 1.5 means halfway between items 1 and 2.
    /// </summary>
    public float DisplayValue { get; private set; }

    /// <summary>
    /// This and SetDimension read or write only the axis chosen by ScrollMode, so the same code
    /// serves both modes.
    /// </summary>
    public float GetDimension(Vector2 vec)
    {
        if (ScrollMode == Mode.HORIZONTAL)
        {
            return vec.x;
        }

        return vec.y;
    }

    public void SetDimension(ref Vector2 vec, float dimension)
    {
        if (ScrollMode == Mode.HORIZONTAL)
        {
            vec.x = dimension;
        }
        else
        {
            vec.y = dimension;
        }
    }
    
    void Start()
    {
        Rect = GetComponent<ScrollRect>();
        frames = 0;

        // The arrays are sized once from the child count here; children added later are not
        // tracked.
        offsets = new Vector2[Content.transform.childCount];
        rects = new RectTransform[offsets.Length];
        for (int i = 0; i < offsets.Length; i++)
        {
            offsets[i] = new Vector2(0, 0);
            rects[i] = Content.transform.GetChild(i).GetComponent<RectTransform>();
            ShowOption(rects[i]);
        }

        if (LastSelection != null)
        {
            Debug.Log("Init to LS " + LastSelection.Value);
            Selection = LastSelection.Value;
        }
        else
        {
            Debug.Log("Init to SS");
            Selection = StartSelection;
        }

        ComputeOffsets();
        UpdateSizes(GetDimension(offsets[Selection]), Selection, true);
        SetScrollPosition();
    }

    /// <summary>
    /// offset = ViewWidth/2 minus the child's anchored position on the axis. Example: ViewWidth 800
    /// and a child at x=630 give -230, so Content at x=-230 puts that child at 400. It runs every
    /// Update because the layout moves children as their sizes change.
    /// </summary>
    void ComputeOffsets()
    {
        var max = ViewWidth / 2f;
        for (int i = 0; i < offsets.Length; i++)
        {
            var rect = rects[i];
            var oldDimension = GetDimension(rect.anchoredPosition);
            var newDimension = max - oldDimension;

            if (newDimension != GetDimension(offsets[i]))
            {
                SetDimension(ref offsets[i], newDimension);
            }
        }

    }

    void Update()
    {
        ComputeOffsets();
        
        if (State == States.STOPPED)
        {
            UpdateSizes(GetDimension(offsets[Selection]), Selection, true);
            SetScrollPosition();
            ShowPanel(rects[Selection]);
        }

        if (State == States.LERPING)
        {
            UpdateSizes(GetDimension(offsets[Selection]), Selection);
            // The snap ends once Content and the offset are approximately equal. MoveTowards never
            // overshoots, so this is reached.
            if (Mathf.Approximately(
                GetDimension(offsets[Selection]), GetDimension(Content.anchoredPosition)
                ))
            {
                State = States.STOPPED;
            }
            else
            {
                var position = Content.anchoredPosition;
                var dif = Mathf.Abs(GetDimension(position) - GetDimension(offsets[Selection]));
                // Example: width 230 and 460 left to travel give round(2)+1 = 3, so the speed is
                // rate*3 per second. The unscaled delta keeps it moving when timeScale is 0.
                var difCount = Mathf.Round(dif / width) + 1;
                position = Vector2.MoveTowards(position, offsets[Selection], rate * difCount * Time.unscaledDeltaTime);
                Content.anchoredPosition = position;
            }
        }

        LastSelection = Selection;
    }

    /// <summary>
    /// Shows the child's "Option" object and hides its "Panel"; if either is missing it is skipped.
    /// ShowPanel does the reverse.
    /// </summary>
    void ShowOption(RectTransform option)
    {
        var panel = option.Find("Panel");
        var optionButton = option.Find("Option");
        if (panel)
        {
            panel.gameObject.SetActive(false);
        }

        if (optionButton)
        {
            optionButton.gameObject.SetActive(true);
        }
    }

    void ShowPanel(RectTransform option)
    {
        var panel = option.Find("Panel");
        var optionButton = option.Find("Option");
        if (panel)
        {
            panel.gameObject.SetActive(true);
        }

        if (optionButton)
        {
            optionButton.gameObject.SetActive(false);
        }
    }

    void SetScrollPosition()
    {
        var position = Content.anchoredPosition;
        SetDimension(ref position, GetDimension(offsets[Selection]));
        Content.anchoredPosition = position;
    }

    /// <summary>
    /// A linear search; ties keep the lower index because the test is strict &lt;, and with no
    /// children it returns 0.
    /// </summary>
    public int FindClosest(float position)
    {
        var dif = float.PositiveInfinity;
        int min = 0;
        for (int i = 0; i < offsets.Length; i++)
        {
            var curOffset = offsets[i];
            var newDif = Mathf.Abs(position - GetDimension(curOffset));
            if (newDif < dif)
            {
                min = i;
                dif = newDif;
            }
        }

        return min;
    }



    public void OnValueChange(Vector2 value)
    {
        var position = Content.anchoredPosition;
        Debug.Log(position);
    }

    public void OnBeginDrag(PointerEventData ped)
    {
        State = States.DRAGGING;
        ShowOption(rects[Selection]);
    }
    
    /// <summary>
    /// Selection does not change while dragging; only the sizes, DisplayValue and SelectionText
    /// follow the live position.
    /// </summary>
    public void OnDrag(PointerEventData ped)
    {
        var position = GetDimension(Content.anchoredPosition);
        var min = FindClosest(position);
        
        UpdateSizes(position, min, true);
    }

    /// <summary>
    /// pos is a Content position and TargetSelection is the item it is measured against. If pos is
    /// not on that item's offset, the item blends with a neighbour: in HORIZONTAL a pos above the
    /// offset, and in VERTICAL one below it, picks the previous item, otherwise the next. lerpTime
    /// is how far pos has gone toward the neighbour's offset. Example: offsets[2]=-230,
    /// offsets[1]=0, pos=-115 gives next 1, lerpTime 0.5 and DisplayValue 1.5, and both items get
    /// the midpoint size. At the first or last item there is no neighbour, so the target keeps
    /// BigSize.
    /// </summary>
    void UpdateSizes(float pos, int TargetSelection, bool force = false)
    {
        int next = 0;
        float lerpTime = 0;
        bool flip = false;
        if (!Mathf.Approximately(pos, GetDimension(offsets[TargetSelection])))
        {
            var sign = GetDimension(offsets[TargetSelection]) - pos;
            bool after;
            if (ScrollMode == Mode.HORIZONTAL)
            {
                after = sign < 0;
            }
            else
            {
                after = sign > 0;
            }
            if (after)
            {
                if (TargetSelection == 0)
                {
                    flip = false;
                }
                else
                {
                    flip = true;
                    next = TargetSelection - 1;
                    lerpTime = Mathf.InverseLerp(GetDimension(offsets[TargetSelection]), GetDimension(offsets[next]),
                        pos);
                    DisplayValue = TargetSelection - lerpTime;
                }
            }
            else
            {
                if (TargetSelection == rects.Length - 1)
                {
                    flip = false;
                }
                else
                {
                    flip = true;
                    next = TargetSelection + 1;
                    lerpTime = Mathf.InverseLerp(GetDimension(offsets[TargetSelection]), GetDimension(offsets[next]),
                        pos);
                    DisplayValue = TargetSelection + lerpTime;
                }
            }
        }

        for (int i = 0; i < offsets.Length; i++)
        {
            Vector2 newSize;
            if (flip && i == next)
            {
                newSize = Vector2.Lerp(NormalSize, BigSize, lerpTime);
            }
            else if (i == TargetSelection)
            {
                if (flip)
                {
                    newSize = Vector2.Lerp(NormalSize, BigSize, 1 - lerpTime);
                }
                else
                {
                    DisplayValue = TargetSelection;
                    newSize = BigSize;
                }
            }
            else
            {
                newSize = NormalSize;
            }

            var curSize = rects[i].sizeDelta;
            if (force)
            {
                rects[i].sizeDelta = newSize;
            }
            else
            {
                // Without force, each size moves toward its goal at most rateSize units per
                // second.
                rects[i].sizeDelta = Vector2.MoveTowards(curSize, newSize, rateSize * Time.unscaledDeltaTime);
            }
        }

        if (SelectionText)
        {
            // The label shows the target child's GameObject name.
            SelectionText.text = rects[TargetSelection].gameObject.name;
        }
    }

    public void OnEndDrag(PointerEventData ped)
    {
        lastPosition = Content.anchoredPosition;
        var pos = GetDimension(Content.anchoredPosition);
        var min = FindClosest(pos);

        LerpToSelection(min);
    }

    /// <summary>
    /// Index must be a valid child index, since Update uses it to index offsets. The old
    /// selection's Panel is hidden before Selection changes.
    /// </summary>
    public void LerpToSelection(int index)
    {
        ShowOption(rects[Selection]);
        State = States.LERPING;
        Selection = index;
    }
    
    /// <summary>
    /// Wraps around. Example: with 5 items, 4 goes to 0, and Previous takes 0 to 4.
    /// </summary>
    public void Next()
    {
        var newSelection = (Selection + 1) % offsets.Length;
        Debug.Log("Lerp next to " + newSelection);
        LerpToSelection(newSelection);
    }
    
    public void Previous() {

        var newSelection = Selection - 1;
        if (Selection <= 0)
        {
            newSelection = offsets.Length - 1;
        }
        
        Debug.Log("Lerp prev to " + newSelection);
        LerpToSelection(newSelection);
    }

    /// <summary>
    /// An editor callback: it clamps StartSelection to the last child and then sets the layout so
    /// the inspector preview matches.
    /// </summary>
    public void OnValidate()
    {
        if (!isActiveAndEnabled)
            return;

        if (StartSelection >= Content.childCount)
        {
            StartSelection = Content.childCount - 1;
        }

        FixStartSelection();
        
    }

    void FixStartSelection()
    {
        var max = ViewWidth / 2f;
        for (int i = 0; i < Content.childCount; i++)
        {
            var rect = Content.GetChild(i).GetComponent<RectTransform>();
            if (i == StartSelection)
            {
                rect.sizeDelta = BigSize;
                ShowPanel(rect);
            }
            else
            {
                rect.sizeDelta = NormalSize;
                ShowOption(rect);
            }
        }

        // The layout is rebuilt at once so the anchored positions reflect the new sizes before the
        // Content position is worked out from them.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Content);
        
        for (int i = 0; i < Content.childCount; i++)
        {
            var rect = Content.GetChild(i).GetComponent<RectTransform>();
            if (i == StartSelection)
            {
                var newDimension = GetDimension(rect.anchoredPosition);
                var pos = Content.anchoredPosition;
                // The same formula as ComputeOffsets, applied straight to Content.
                SetDimension(ref pos, max - newDimension);
                Content.anchoredPosition = pos;
            }
        }
        Selection = StartSelection;

    }
}
