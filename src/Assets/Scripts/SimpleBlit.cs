using UnityEngine;

// The battle-style screen transition on the main camera; drawing the image effect is the renderer's part.
public class SimpleBlit : MonoBehaviour
{
    public enum States
    {
        IDLE,
        RUNNING
    }

    public States state;
    public float Progress { get; private set; }
    public event System.Action OnTransitionComplete;

    private float duration;

    public void Transition(float seconds)
    {
        duration = seconds;
        Progress = 0f;
        state = States.RUNNING;
    }

    void Update()
    {
        if (state != States.RUNNING)
            return;

        Progress = Mathf.Clamp01(Progress + Time.unscaledDeltaTime / duration);
        if (Progress >= 1f)
        {
            state = States.IDLE;
            OnTransitionComplete?.Invoke();
        }
    }
}
