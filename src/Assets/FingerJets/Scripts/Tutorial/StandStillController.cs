using Events.Runtime;
using UnityEngine;
using UnityEngine.UI;

public class StandStillController : MonoBehaviour
{

	public enum State
	{
		STARTING,
		WAITING,
		HOVERING,
		DONE
	}

	public PaddleState Paddle;

	public float VelocityThreshold;
	public int HoverTime = 8;
	public AudioSource Success;

	public GameObject ThatsIt;
	public GameObject GreatJob;

	public UnityEngine.Events.UnityEvent NextPhase;

	public RectTransform IndicatorNeedle;
	public float IndicatorMaxGood = 30f;
	
	private State state;
	private float transitionTime;

	private Rigidbody2D body;
	
	void Start()
	{
		Paddle.transform.rotation = Quaternion.identity;
		Paddle.transform.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
		transitionTime = Time.time;
		body = Paddle.GetComponent<Rigidbody2D>();
	}
	
	void Update ()
	{
		var y = body.velocity.y;
		var stable = Mathf.Abs(y) < VelocityThreshold;
		
		var targetAngle = Mathf.Clamp(IndicatorMaxGood * (-y / VelocityThreshold), -90f, 90f);
        var tmp = IndicatorNeedle.transform.eulerAngles;
        tmp.z = targetAngle;
        IndicatorNeedle.transform.eulerAngles = tmp;
        
		switch (state)
		{
			case State.STARTING:
				if (Time.time - transitionTime > 2f)
				{
					state = State.WAITING;
					transitionTime = Time.time;
				}
				break;
			case State.WAITING:
				if (stable)
				{
					state = State.HOVERING;
					transitionTime = Time.time;
				}
				break;
			case State.HOVERING:
				if (!stable)
				{
					state = State.WAITING;
					transitionTime = Time.time;
				}
				else
				{
					var dt = Time.time - transitionTime;
					if (dt > HoverTime)
					{
						Success.Play();
						ThatsIt.SetActive(false);
						GreatJob.SetActive(true);
						state = State.DONE;
						LevelEvent.Trigger("complete_hover");
						Invoke("FinishIt", 1f);
					}
					else
					{
						Paddle.landingSlider.value = dt / HoverTime;
					}
				}
				break;
		}
		
		ThatsIt.SetActive(state == State.HOVERING);
		Paddle.landingSlider.gameObject.SetActive(state == State.HOVERING);
	}

	void FinishIt()
	{
		NextPhase.Invoke();
	}
}
