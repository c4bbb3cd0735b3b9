/*
 * Runs a landing pad objective: it registers with the game controller on start, raises speed and
 * distance alert flags on its animator while the paddle approaches, and counts paddle colliders in
 * its trigger. The first collider of a live paddle to enter starts a coroutine that fills the
 * paddle's landing slider over about two seconds and then completes the objective. The last
 * collider to leave cancels it. Animator state names are mapped to hint texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pairs an animator state name with the text shown while that state plays.
/// </summary>
[System.Serializable]
public class LandingText {
    public string StateName;
    public string Text;
}

public class LandingController : MonoBehaviour {

		static readonly int ALERT_SPEED = Animator.StringToHash("AlertSpeed");
		static readonly int ALERT_DISTANCE = Animator.StringToHash("AlertDistance");
		static readonly int LANDING = Animator.StringToHash("Landing");
		static readonly int NOT_LANDING = Animator.StringToHash("Not Landing");
		static readonly int LANDED = Animator.StringToHash("Landed");

		public enum PadDirection {
			NORMAL,
			LEFT,
			RIGHT,
			FAR_RIGHT,
			FAR_LEFT
		}

		public PadDirection Direction;
		public float AlertDistance = 10;
		public float AlertSpeed = 30;
		public Sprite normal;
		public Sprite done;
		public AudioSource landedNoise;
		public Text text;
		public List<LandingText> landingTexts;
		public LayerMask landingMask;

		SpriteRenderer sprite;
		GameObject gc;
		PaddleState paddle;
		Animator animator;
		string[] stateTexts;
		int[] stateHashes;
		bool landing;
		/// <summary>
		/// Number of paddle colliders inside the trigger; landing is cancelled only when this
		/// returns to 0.
		/// </summary>
		int contacts = 0;

		public bool completed { get; private set; }

		void Start() {
			this.sprite = GetComponent<SpriteRenderer>();
			this.gc = GameObject.FindGameObjectWithTag("GameController");
			gc.SendMessage("OnEnableObjective");
			this.paddle = GameObject.FindWithTag("Paddle").GetComponent<PaddleState>();
			this.animator = GetComponent<Animator>();

			// State names are hashed once here, so SetText compares ints each frame.
			stateTexts = new string[landingTexts.Count];
			stateHashes = new int[landingTexts.Count];
			for (int i = 0; i < landingTexts.Count; i++) {
				stateTexts[i] = landingTexts[i].Text;
				stateHashes[i] = Animator.StringToHash(landingTexts[i].StateName);
			}
		}

		/// <summary>
		/// Tilts the pad about z: LEFT 15, RIGHT -15, FAR_LEFT 30, FAR_RIGHT -30 degrees.
		/// </summary>
		void OnValidate() {
			var z = 0.0f;
			switch (Direction) {
				case PadDirection.LEFT:
					z = 15;
					break;
				case PadDirection.RIGHT:
					z = -15;
					break;
				case PadDirection.FAR_LEFT:
					z = 30;
					break;
				case PadDirection.FAR_RIGHT:
					z = -30;
					break;
				case PadDirection.NORMAL:
				default:
					z = 0;
					break;
			}
			var rotation = this.transform.rotation;
			var angles = rotation.eulerAngles;
			angles.z = z;
			rotation.eulerAngles = angles;
			this.transform.rotation = rotation;
		}


		void Update() {
			if (animator == null) return;

			if (paddle == null || !paddle.ALIVE) {
				animator.SetBool(ALERT_SPEED, false);
				animator.SetBool(ALERT_DISTANCE, false);
			}else if(!this.completed){
				
				var distance = Vector2.Distance(paddle.transform.position, this.transform.position);
				animator.SetBool (ALERT_SPEED, paddle.VELOCITY > AlertSpeed);
				// The distance alert needs the paddle above the pad, within AlertDistance, and
				// with VELOCITY above 0.
				animator.SetBool (ALERT_DISTANCE, paddle.transform.position.y > this.transform.position.y && distance < AlertDistance && paddle.VELOCITY > 0);
			}

			SetText();
		}

		void SetText() {
			if (text == null) return;

			var state = animator.GetCurrentAnimatorStateInfo(0);
			// The first matching state wins; no match clears the text.
			for (int i = 0; i < stateHashes.Length; i++) {
				if (state.shortNameHash == stateHashes[i]) {
					text.text = stateTexts[i];
					return;
				}
			}
			text.text = string.Empty;
		}

		bool IsPaddle(GameObject o) {
			// True when the object's layer bit is in the mask. For layer 8 the bit is 256, and
			// OR-ing it into a mask that already has it leaves the value unchanged.
			return landingMask.value == (landingMask.value | (1 << o.layer));
		} 


		void OnTriggerEnter2D(Collider2D coll)
		{
			if (IsPaddle(coll.gameObject)) {
				var ps = coll.gameObject.GetComponentInParent<PaddleState>();
				contacts += 1;

				// The landing flag blocks a second coroutine when more colliders enter during the
				// same attempt.
				if (ps.ALIVE && !completed && !landing) {
					if (animator != null) animator.SetTrigger(LANDING);
					if (animator != null) animator.ResetTrigger(NOT_LANDING);
					landing = true;
					StartCoroutine(completeLanding(ps));
				}
			}
		}


		void OnTriggerExit2D(Collider2D coll) {
			if (!IsPaddle(coll.gameObject)) return;

			contacts -= 1;
			if (contacts == 0) {
				landing = false;
				if (animator != null) animator.SetTrigger(NOT_LANDING);
				if (animator != null) animator.ResetTrigger(LANDING);
				// Stopping the coroutine aborts a landing in progress before it completes the
				// objective.
				StopAllCoroutines();
				if (paddle) {
					paddle.landingSlider.gameObject.SetActive(false);
				}
			}
		}

		public void Explode()
		{
            // Unity defers Destroy to the end of the frame, so removing children while iterating
            // transform does not disturb the loop.
            foreach (Transform child in transform) {
                if(child.CompareTag("LandingLight"))
                    Destroy(child.gameObject);

                if(child.name == "bg")
                    Destroy(child.gameObject);
            }

            var shatter = GetComponent<SpriteShatter.Shatter>();
            shatter.shatter();
			// Marked completed so Update stops refreshing the alerts and no new landing starts.
			completed = true;
		}

		IEnumerator completeLanding(PaddleState ps) {
			// 20 steps of 0.1 seconds make a two-second hold; the slider shows 0 to 0.95 and is
			// set to 1 afterwards. If the paddle dies, the waits are skipped, the loop ends at
			// once and the objective is not completed.
			var frames = 20;
			var frameTime = 2.0f / frames;
			this.paddle = ps;
			ps.landingSlider.value = 0.0f;
			ps.landingSlider.gameObject.SetActive(true);

			for (int frame = 0; frame < frames; frame++) {
				ps.landingSlider.value = (frame * (1.0f / frames));
				if(paddle.ALIVE)
					yield return new WaitForSeconds(frameTime);
			}
			if (paddle.ALIVE) {
				sprite.sprite = done;
				if (animator != null) animator.SetTrigger(LANDED);
				LevelEvent.Trigger("objective_complete");
				gc.SendMessage("OnCompleteObjective");
				completed = true;
				landedNoise.Play();
			}
			landing = false;
			if (animator != null) animator.ResetTrigger(LANDING);
			ps.landingSlider.value = 1.0f;
			yield return new WaitForSeconds(0.5f);
			ps.landingSlider.gameObject.SetActive(false);
			// With paddle null, Update turns both alerts off from now on.
			paddle = null;
		}
}
