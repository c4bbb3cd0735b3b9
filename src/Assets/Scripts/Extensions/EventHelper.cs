/*
 * Exposes inspector-wired UnityEvents for lifecycle, game and selection moments. Awake finds the
 * GameController by tag and subscribes to its play and timeline delegates. If the timeline is
 * already showing, the timeline event fires at once instead of waiting for a notification that has
 * already passed. Start applies InitialState after Awake has subscribed.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.EventSystems;

public class EventHelper : MonoBehaviour, ISelectHandler {

    public UnityEvent OnPlay;
    public UnityEvent OnDisabled;
    public UnityEvent OnEnabled;
    public UnityEvent OnEnabledNextFrame;

    public bool InitialState = true;
    public UnityEvent OnStarted;

    public UnityEvent OnTimelineStarted;
    public UnityEvent OnSelected;
    public UnityEvent OnSelectedKeyboard;

    void Awake()
    {
        GameController gameController = GameObject.FindWithTag("GameController")?.GetComponent<GameController>();

        // Without a tagged GameController, no game events are hooked up and only the lifecycle and
        // selection events work.
        if (!gameController) return;

        gameController.PlayListeners += HandleGamePlay;

        if(gameController.gameState == GameState.SHOWING_LEVEL_TIMELINE)
        {
            HandleTimelineStarted();
        }
        else
        {
            gameController.TimelineListeners += HandleTimelineStarted;
        }
    }

    void Start()
    {
        // Start runs after OnEnable, so an InitialState of false fires OnEnabled and then
        // OnDisabled.
        gameObject.SetActive(InitialState);

        OnStarted?.Invoke();
    }

    void HandleGamePlay()
    {
        OnPlay?.Invoke();
    }

    void HandleTimelineStarted()
    {
        OnTimelineStarted?.Invoke();
    }

    void OnEnable()
    {
        OnEnabled?.Invoke();
        if (OnEnabledNextFrame != null)
            StartCoroutine(enableNextFrameCoroutine());
    }

    /// <summary>
    /// Waits one frame (yield return null) before invoking, so listeners see the object after its
    /// first enabled frame.
    /// </summary>
    IEnumerator enableNextFrameCoroutine()
    {
        yield return null;
        OnEnabledNextFrame?.Invoke();
    }

    void OnDisable()
    {
        OnDisabled?.Invoke();
    }

    public void OnSelect(BaseEventData eventData)
    {
        Debug.Log("Got em selected");
        OnSelected?.Invoke();

        // A selection made while the left mouse button is not held is treated as keyboard
        // navigation.
        if (!Input.GetMouseButton(0)) //mouse didn't change this 
        {
            Debug.Log("Got em selected keyboard");
            OnSelectedKeyboard?.Invoke();
        }
    }
}
