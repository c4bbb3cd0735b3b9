/*
 * Reflects PaddleState in the visuals every frame. An engine counts as active only while its flag
 * is set and the paddle is alive. It is shown either by swapping OnSprite and OffSprite or by
 * toggling the engine object, depending on ToggleEngineSprites. After death, disableWhenDead is
 * hidden and enableWhenDead is shown.
 */
using UnityEngine;

public class PaddleRenderManager : ComponentStateBehaviour<PaddleState> {

	public GameObject leftEngine;
	public GameObject rightEngine;

	public Sprite OnSprite;
	public Sprite OffSprite;

	public GameObject disableWhenDead;
	public GameObject enableWhenDead;

	private SpriteRenderer leftRenderer;
	private SpriteRenderer rightRenderer;

	public ParticleSystem leftEngineSmoke;
	public ParticleSystem rightEngineSmoke;

	public SmokeTrigger smokeTrigger;
	public SmokeTrigger antiSmokeTrigger;

	public bool ToggleEngineSprites;

	void Start(){
		leftRenderer = leftEngine.GetComponent<SpriteRenderer> ();
		rightRenderer = rightEngine.GetComponent<SpriteRenderer> ();
	}

	void Update(){

		var leftActive = ComponentState.LEFT_ENGINE && ComponentState.ALIVE;
		var rightActive = ComponentState.RIGHT_ENGINE && ComponentState.ALIVE;

		if (ToggleEngineSprites) {
			leftRenderer.sprite = leftActive ? OnSprite : OffSprite;
			rightRenderer.sprite = rightActive ? OnSprite : OffSprite;
		} else {
			leftEngine.SetActive (leftActive);
			rightEngine.SetActive (rightActive);
		}

		var leftEmit = leftEngineSmoke.emission;
		var rightEmit = rightEngineSmoke.emission;

		if (smokeTrigger != null) {

			// Smoke comes only from an active engine while smokeTrigger is triggered and
			// antiSmokeTrigger is not. Because antiSmokeTrigger is read whenever smokeTrigger is
			// set, both must be assigned together.
			leftEmit.enabled = !antiSmokeTrigger.IsTriggered && smokeTrigger.IsTriggered && leftActive;
			rightEmit.enabled = !antiSmokeTrigger.IsTriggered && smokeTrigger.IsTriggered && rightActive;

		} else {
			// Without a smoke trigger, neither engine emits smoke.
			leftEmit.enabled = rightEmit.enabled = false;
		}


		if (disableWhenDead && !ComponentState.ALIVE) {
			disableWhenDead.SetActive (false);
		}
		if (enableWhenDead && !ComponentState.ALIVE) {
			enableWhenDead.SetActive (true);
		}

	}

}
