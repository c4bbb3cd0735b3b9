/*
 * Holds the paddle state shared by the paddle's other components and advances it every frame.
 * Engines follow their trigger flags only while there is fuel and the paddle is alive. Elapsed
 * time follows the GameController start time, fuel burns per running engine, and the score is
 * recomputed. It also raises the no_fuel, really_no_fuel and no_fuel_recovery level events. Reset
 * restores the pose recorded in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaddleState : MonoBehaviour {
    
	public bool LEFT_ENGINE;

	public bool RIGHT_ENGINE;

	public bool LEFT_ENGINE_TRIGGER;

	public bool RIGHT_ENGINE_TRIGGER;

	public bool ENABLED = true;

	public bool ALIVE;

	public bool ISDEMO = false;


	public float FUEL;

	public float FUEL_BURNED;

	public float FUEL_CONSUMPTION_RATE = 5f;

	public float VELOCITY;

	public int COINS = 0;

	public int SCORE = 0;

	public float ELAPSED = 0;

	public bool UNLIMITED_FUEL=false;

	public bool FORCE_CLOSE_CAM;


	public Slider landingSlider = null;

    Vector2 initialPosition;

	Rigidbody2D body;

    bool fuelEvent;

    float fuelTime;

    public bool isDemo;

    bool elapsedReset;

    GameController gc;

    public float ResetElapsed()
    {
        // After this call Update never writes ELAPSED again, so elapsed time stays at 0 from here
        // on.
        elapsedReset = true;
        var elapsed = ELAPSED;
        ELAPSED = 0;
        return elapsed;
    }

	// Use this for initialization
	public void Start () {
		this.initialPosition = transform.position;
		body = GetComponent<Rigidbody2D> ();
        gc = GameObject.FindWithTag("GameController")?.GetComponent<GameController>();
    }

	public void Reset(){
		transform.position = this.initialPosition;
		transform.rotation = Quaternion.identity;
		Rigidbody2D body = GetComponent<Rigidbody2D> ();
		body.velocity = Vector2.zero;
		body.angularVelocity = 0f;
		ALIVE = true;

		var shatterers = GetComponentsInChildren<SpriteShatter.Shatter> ();
		foreach (var shatterer in shatterers) {
			shatterer.reset ();
		}
	}
	

	public void Update () {

		if (FUEL <= 0 || ALIVE == false) {
			LEFT_ENGINE = RIGHT_ENGINE = false;
		} else {
			LEFT_ENGINE = LEFT_ENGINE_TRIGGER;
			RIGHT_ENGINE = RIGHT_ENGINE_TRIGGER;
		}

        // Once the paddle is dead, nothing below runs, so score, fuel and the fuel events stop
        // changing.
        if (!ALIVE)
        {
            ENABLED = false;
            return;
        }

        if (!isDemo && !elapsedReset)
        {
            if(gc == null)
            {
                ELAPSED = 0;
            }else if (gc.gameState == GameState.PLAYING)
            {
                ELAPSED = Time.time - gc.startTime;
            }
        }

		// The score gives 1000 per second of time left under 60 s, 1500 per fuel unit and 40000
		// per coin. For example, 20 s elapsed, 30 fuel and 2 coins give 40000 + 45000 + 80000 =
		// 165000.
		SCORE = Mathf.RoundToInt (Mathf.Clamp(60f - ELAPSED, 0, 60) * 1000 + (FUEL * 1500) + (COINS * 40000));

		// handle fuel events

		int engines = (LEFT_ENGINE ? 1 : 0) + (RIGHT_ENGINE ? 1 : 0);
		var pfuel = FUEL;

		if (!UNLIMITED_FUEL) {
			// Fuel burns FUEL_CONSUMPTION_RATE per second for each running engine and is clamped
			// at zero. FUEL_BURNED adds up the actual drop.
			FUEL = Mathf.Clamp (FUEL - FUEL_CONSUMPTION_RATE * Time.deltaTime * engines, 0, FUEL);
			FUEL_BURNED += (pfuel - FUEL);
		}

		VELOCITY = body.velocity.sqrMagnitude;
        
		// The first empty frame records fuelTime and sends no_fuel. After more than 5 s empty,
		// with VELOCITY exactly zero during play, ReallyHasNoFuel and really_no_fuel fire on every
		// such frame.
		if (FUEL == 0) {
            if (fuelEvent)
            {
                if (Time.time - fuelTime > 5 && VELOCITY == 0 && gc != null && gc.gameState == GameState.PLAYING)
                {
                    gc.ReallyHasNoFuel();
                    LevelEvent.Trigger("really_no_fuel");
                }
            }else
            {
                fuelEvent = true;
                fuelTime = Time.time;
                LevelEvent.Trigger("no_fuel");
            }
		}else if(fuelEvent && FUEL > 0)
        {
            LevelEvent.Trigger("no_fuel_recovery");
            fuelEvent = false;
        }
	}



}
