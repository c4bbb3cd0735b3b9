/*
 * On release of the input button, it first scrolls the ChapterScrollControl on this object to
 * entry screenNum. Once that entry is selected and scrolling has stopped, a further release moves
 * UI focus to exitButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterScrollOnCancel : MonoBehaviour
{
    public int screenNum;
    public Selectable exitButton;
    private ChapterScrollControl csc;
    
    public string input = "Cancel";
    
    // Start is called before the first frame update
    void Start()
    {
        csc = GetComponent<ChapterScrollControl>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonUp(input))
        {
            
            if (csc.Selection != screenNum)
            {
                csc.LerpToSelection(screenNum);
            }
            else
            {
                if (csc.State == ChapterScrollControl.States.STOPPED)
                {
                    exitButton.Select();
                }
            }
        }
    }
}
