using Events.Runtime;
using UnityEngine;
using UnityEngine.UI;

public class GoStraightController : MonoBehaviour
{
	public AudioSource successSound;
	public enum State
	{
		WAITING, BURNING, WAITING_RELEASE, FINISHED
	}

	public PaddleState paddle;
	[SerializeField] public float LetGoTime = 1f;
	public int BurnTime;
	public UnityEngine.Events.UnityEvent NextPhase;

	public GameObject GoodJob, ThatsIt, LetGo;

	public int Objectives;

	private State state;
	private float transitionTime;

	private GameController gc;
	
	private void Start()
	{
		paddle.transform.rotation = Quaternion.identity;
		paddle.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

		gc = GameController.GetInstance();
		for (int i = 0; i < Objectives; i++)
		{
			gc.OnEnableObjective();
		}
	}

	private void Update()
	{
		var burning = paddle.LEFT_ENGINE_TRIGGER && paddle.RIGHT_ENGINE_TRIGGER;
		var landingSlider = paddle.landingSlider;
		switch (state)
		{
			case State.WAITING:
				if (burning)
				{
					state = State.BURNING;
					transitionTime = Time.time;
					landingSlider.gameObject.SetActive(true);
				}
				else
				{
					landingSlider.gameObject.SetActive(false);
				}

				break;

			case State.BURNING:
				if (!burning)
				{
					state = State.WAITING;
					ThatsIt.SetActive(false);
				}
				else
				{
					var l = Time.time - transitionTime;
					if (l < BurnTime)
					{
						landingSlider.value = l / BurnTime;
						ThatsIt.SetActive(true);
					}
					else
					{
						ThatsIt.SetActive(false);
						successSound.Play();
						GoodJob.SetActive(true);
						Invoke("HideGoodJob", successSound.clip.length);
						transitionTime = Time.time;
						landingSlider.gameObject.SetActive(false);

						gc.OnCompleteObjective();
						if (gc.Objectives == gc.TotalObjectives)
						{
							state = State.FINISHED;
							LevelEvent.Trigger("complete_go_straight");
						}
						else
						{
							state = State.WAITING_RELEASE;
						}
					}
				}

				break;
			
			case State.WAITING_RELEASE:
				if (!paddle.LEFT_ENGINE_TRIGGER && !paddle.RIGHT_ENGINE_TRIGGER)
				{
					state = State.WAITING;
					LetGo.SetActive(false);
				}
				else if (Time.time - transitionTime > LetGoTime)
				{
					LetGo.SetActive(true);
				}
				break;
		} 
	}

	private void HideGoodJob()
	{
		GoodJob.SetActive(false);
		if (gc.Objectives == gc.TotalObjectives)
		{
			NextPhase.Invoke();
		}
	}
}
