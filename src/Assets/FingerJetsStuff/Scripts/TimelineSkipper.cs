using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
public class TimelineSkipper : MonoBehaviour
{
    public float[] skips;
    private int skip;
    private PlayableDirector director;
    private TimelineAsset timeline;
    private bool down;

    public PlayableDirector QuickTimeline;
    public float QuickOffTime;
    private GameController gc;


    // Start is called before the first frame update
    void Start()
    {
        gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        director = GetComponent<PlayableDirector>();
        timeline = (TimelineAsset)director.playableAsset;
        skip = 0;
    }
    private void Skip()
    {
        if (director.time < skips[skip])
        {
            director.time = skips[skip];
        }
    }
    private void StopIt()
    {
        director.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        if (director.state != PlayState.Playing || Time.timeScale == 0 || skip >= skips.Length)
        {
            return;
        }
        if(director.time >= skips[skip])
        {
            skip++;
            down = false;
        }
        else if(down)
        {
            if (Input.GetMouseButtonUp(0) || Input.GetButtonUp("Left") || Input.GetButtonUp("Right"))
            {
                Skip();
                down = false;
            }
        }
        else
        {
            down = (!ClickUtil.IsPointerOverUI(0) && Input.GetMouseButtonDown(0)) || Input.GetButtonDown("Left") || Input.GetButtonDown("Right");
        }
    }
}
