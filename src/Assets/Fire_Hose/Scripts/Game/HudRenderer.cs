/*
 * Draws the in-level HUD from the paddle and game controller each frame: timer, fuel gauge,
 * objective counter, coin count and which panels show. Start finds both objects by tag, so each
 * must exist when the scene starts. Update does nothing while the paddle is not enabled, which
 * leaves Start's panel state in place until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudRenderer : MonoBehaviour {

		public ElementDisabler coinDisabler;
		public Text timerText;
		public Text objectivesText;
		public Text objectivesTotalText;
		public Text fuelText;
		public Slider fuelSlider;
		public Image fuelImage;
		public Color fuel50;
		public Color fuel0;
		public Text levelText;
		[Range(0,1)]
		public float RangeCheck;
		public CanvasGroup TimePanel;
		public CanvasGroup ObjectivePanel;
		public CanvasGroup FuelPanel;

		PaddleState paddleState;
		GameController gc;
		PaddleExploder exploder;
		int incrementedObjective;
		float displayedFuel;
		
		Animator animator;

		/// <summary>
		/// Fuel value that fills the slider and maps to the fuel50 color.
		/// </summary>
		float maxFuel = 100.0f;

		readonly int INCREMENT_OBJECTIVE = Animator.StringToHash("IncrementObjective");
		readonly int COINS = Animator.StringToHash("Coins");

		void Start() {
			var paddleObj = GameObject.FindWithTag("Paddle");
			this.paddleState = paddleObj.GetComponent<PaddleState>();
			this.exploder = paddleObj.GetComponent<PaddleExploder>();
			this.gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();

			this.animator = GetComponent<Animator>();

			objectivesText.text = "0";

			displayedFuel = paddleState.FUEL;

            if (GameController.Phase)
            {
                var phase = GameController.Phase;
                levelText.text = phase.CurrentLevelName();
            }

		    if(gc.tutorialMode) {
		        SetOpacity(FuelPanel, false);
		        SetOpacity(ObjectivePanel, false);
		        SetOpacity(TimePanel, false);
		    }
		}

		void Update() {
			if(!paddleState.ENABLED)
				return;

            coinDisabler.CountOn = paddleState.COINS;
			var seconds = paddleState.ELAPSED;
			// In challenge mode the timer adds the stored PhaseResult time to this level's elapsed
			// seconds.
			if (GameController.Mode == GameController.GameMode.CHALLENGE) {
				seconds += GameController.PhaseResult.time;
			}
			timerText.text = FJUtils.FormatTime(seconds);

			objectivesTotalText.text = string.Format("{0}", gc.TotalObjectives);
			float fuel;
			var speed = 30.0f; // HUD fuel percentage change per second
			var delta = speed * Time.deltaTime;
			// Shown fuel rises at most 30 per second but drops to the real value at once. Example:
			// shown 40, real 80 and deltaTime 0.1 give 43; real 20 gives 20.
			if (paddleState.FUEL < displayedFuel + delta) {
				fuel = paddleState.FUEL;
			} else {
				fuel = displayedFuel + delta;
			}
			displayedFuel = fuel;
			// Above maxFuel the slider is pinned full in fuel50; otherwise the color runs from
			// fuel0 at 0 to fuel50 at maxFuel, so fuel 25 sits a quarter of the way.
			if (fuel > maxFuel) {
				fuelSlider.gameObject.SetActive(true);
				fuelSlider.value = this.maxFuel;
				fuelImage.color = fuel50;
            } else {
				fuelSlider.gameObject.SetActive(true);
				fuelSlider.value = fuel;
				var color = Color.Lerp(this.fuel0, this.fuel50, fuel / this.maxFuel);
				fuelImage.color = color;
			}
			fuelText.text = string.Format("{0:F2}", fuel);
            fuelText.color = fuel > 5.0f ? Color.white : Color.red;

			// Fires one increment animation per frame until the animated count catches up with
			// gc.Objectives.
			if (incrementedObjective < gc.Objectives) {
				animator.SetTrigger(INCREMENT_OBJECTIVE);
				incrementedObjective += 1;
			}

            animator.SetInteger(COINS, paddleState.COINS);
		    
		    SetOpacity(FuelPanel, !paddleState.UNLIMITED_FUEL);
		    SetOpacity(ObjectivePanel, gc.TotalObjectives > 0);
		    SetOpacity(TimePanel, !gc.tutorialMode);
		}

		/// <summary>
		/// Reads gc.Objectives directly, so the text shows the current count whenever this runs.
		/// </summary>
		public void IncrementObjective() {
			objectivesText.text = string.Format("{0}", gc.Objectives);
		}
		
		/// <summary>
		/// RangeCheck picks a point between fuel0 and fuel50 to preview the gauge tint in the
		/// editor.
		/// </summary>
		void OnValidate() {
		    // Set color based on range check
		    var color = Color.Lerp(fuel0, fuel50, RangeCheck);
		    if (fuelImage) {
		        fuelImage.color = color;
		    }
		}

        void SetOpacity(CanvasGroup group, bool condition) {
            group.alpha = condition ? 1 : 0;
        }

}
