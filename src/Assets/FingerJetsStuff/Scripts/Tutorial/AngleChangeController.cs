using Events.Runtime;
using UnityEngine;
using UnityEngine.UI;

public class AngleChangeController : MonoBehaviour
{

    public enum State
    {
        WAITING,
        LOCKING,
        FINISHED
    }

    public int Ticks;
    [Range(0, 36)] public int Tick;
    public float LockTime = 3f;
    public float MinPickAngle = 30f;
    public int GhostTime = 10;
    public Transform Target;
    public Transform Current;

    public PaddleState Paddle;

    public Slider Slider;

    public UnityEngine.Events.UnityEvent NextPhase;

    public GameObject GoodJob, ThatsIt;

    public GameObject GhostReticle;

    public AudioSource successNoise;

    private State state;
    private float transitionTime;

    void Start()
    {
        var rb = Paddle.GetComponent<Rigidbody2D>();
        rb.constraints = RigidbodyConstraints2D.FreezePosition;
        transitionTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        var tickAngle = 360/Ticks;
        Current.rotation = Paddle.transform.rotation;
        
        var tmp = Target.eulerAngles;
        tmp.z = Tick * tickAngle;
        Target.eulerAngles = tmp;

        var minusTick = Tick == 0 ? Ticks - 1 : Tick - 1;
        var plusTick = (Tick + 1) % Ticks;
        var paddleAngle = NormalizeAngle(Current.rotation.eulerAngles.z);

        var minus = Quaternion.Euler(0, 0, minusTick * tickAngle);
        var plus = Quaternion.Euler(0, 0, plusTick * tickAngle);

        var d1 = Quaternion.Angle(minus, Current.rotation);
        var d2 = Quaternion.Angle(plus, Current.rotation);

        var threshold = tickAngle * 3;
        
        var closeEnough = d1 < threshold && d2 < threshold; 

        switch (state)
        {
            case State.WAITING:
                if (closeEnough)
                {
                    state = State.LOCKING;
                    transitionTime = Time.time;
                }

                //Show the live coaching
                if(Paddle.COINS == 0 && Time.time - transitionTime > GhostTime)
                    GhostReticle.SetActive(true);

                break;

            case State.LOCKING:
                if (!closeEnough)
                {
                    state = State.WAITING;
                    ThatsIt.SetActive(false);
                }
                else
                {
                    var l = Time.time - transitionTime;
                    if (l < LockTime)
                    {
                        Slider.value = l / LockTime;
                        ThatsIt.SetActive(true);
                    }
                    else
                    {
                        ThatsIt.SetActive(false);
                        GoodJob.SetActive(true);
                        var length = successNoise.clip.length;
                        Invoke("HideGoodJob", length);
                        successNoise.Play();
                        Paddle.COINS += 1;
                        GhostReticle.SetActive(false);
                        if (Paddle.COINS == 5)
                        {
                            LevelEvent.Trigger("complete_angle_change");
                            Invoke("InvokeNextPhase", length);
                            state = State.FINISHED;
                        }
                        else
                        {
                            state = State.WAITING;
                            Tick = GetNextTick();
                        }
                    }
                }

                break;
        }

        Slider.gameObject.SetActive(state == State.LOCKING);
    }

    private void HideGoodJob()
    {
        GoodJob.SetActive(false);
    }

    private void InvokeNextPhase()
    {
        NextPhase.Invoke();
    }

    private float NormalizeAngle(float angle)
    {
        for (; angle > 360f; angle -= 360f)
        {
            
        }
        for (; angle < 0f; angle += 360f)
        {
            
        }

        return angle;
    }

    private int GetNextTick()
    {
        var tickAngle = 360/Ticks;
        float angle;

        int tick;
        do
        {

            tick = Random.Range(0, Ticks);
            var to = Quaternion.Euler(0, 0, tick * tickAngle);

            angle = Quaternion.Angle(to, Current.rotation);
        } while (angle < MinPickAngle);

        return tick;
    }
}
