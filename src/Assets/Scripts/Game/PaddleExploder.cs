/*
 * Turns the paddle into an explosion. A hard collision or an electric field trigger calls
 * ExplodePaddle. That method clears the shared ALIVE flag, shatters the child sprites, spawns a
 * two-second effect, pushes nearby rigidbodies, plays audio and sends OnExplode to the
 * GameController-tagged object. Once triggeredAnalytic is set, no further explode_ event is sent
 * from here, and for velocity impacts that flag also decides whether the explosion happens.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaddleExploder : ComponentStateBehaviour<PaddleState> {

	public float ExplosionUpFactor;

	public Transform Explosion;

	private bool triggeredAnalytic;

	public AudioSource ExplosionAudio;

	public AudioSource LandAudio;

	public string[] InstantExplodeTag = { "Wall" };
	public float MaxImpactMagnitude = 10f;
	public float ExplosionRadius = 3f;
	public float ExplosionPower = 500f;

	void Start(){
		triggeredAnalytic = false;
	}

	void ClearAnalytics(){
		var detect = GetComponentsInChildren<PaddleCollisionTrigger>();
		foreach(var d in detect){
			d.enabled = false;
			d.triggeredAnalytic = true;
		}
		triggeredAnalytic = true;
	}

	public void ExplodePaddle(){

		if (!ComponentState.ALIVE) {
			return;
		}

		ComponentState.ALIVE = false;

		var shatterers = GetComponentsInChildren<SpriteShatter.Shatter> ();
		foreach (var shatterer in shatterers) {
			shatterer.shatter ();
		}

		var explosion = Instantiate (Explosion, transform.position, Quaternion.identity);
		Destroy (explosion.gameObject, 2f);

		ClearAnalytics ();

		StatsHandler.Instance.IncrementStat (FJStat.TIMES_EXPLODED);

		// apply explosion force
		var colliders = Physics2D.OverlapCircleAll(transform.position, ExplosionRadius);

		foreach(var c in colliders){
			Rigidbody2D rbody = c.GetComponent<Rigidbody2D>();
			if(rbody){
                rbody.AddExplosionForce(ExplosionPower, transform.position, ExplosionRadius, ExplosionUpFactor);
			}
		}

		if (ExplosionAudio != null) {
			ExplosionAudio.Play ();
		}

		var gc = GameObject.FindWithTag ("GameController");
		gc.SendMessage ("OnExplode");

	}

	void OnCollisionEnter2D(Collision2D coll){

		// Relative velocity is compared squared, so with MaxImpactMagnitude 10 any speed above
		// about 3.16 counts as a crash.
		if (coll.relativeVelocity.sqrMagnitude > MaxImpactMagnitude) {

            // The paddle explodes only if this is the first explode event reported. Once
            // triggeredAnalytic is set, later hard hits skip the explosion but still reach the
            // LandingController below.
            if (TriggerAnalytic("velocity", coll.relativeVelocity.sqrMagnitude)){
                ExplodePaddle();
            }

			var lc = coll.collider.GetComponent<LandingController> ();
			if (lc) {
				lc.Explode ();
			}

		}else if(ComponentState.ELAPSED > .5f && ComponentState.ALIVE){
			LandAudio.Play ();
		}

	}

	void OnTriggerEnter2D(Collider2D collider){
		
		if (collider.CompareTag("ElectricField")) {

			// The return value is ignored here, so an electric field explodes the paddle even when
			// an event was already sent.
			TriggerAnalytic ("electricity", 0);

			StatsHandler.Instance.IncrementStat (FJStat.TIMES_SHOCKED);

			var ef = collider.GetComponentInParent<ElectricField> ();
			ef.PlaySpark ();

			ExplodePaddle ();

		} 

	}

    /// <summary>
    /// The first call sends explode_&lt;reason&gt; with the velocity as its only option and returns
    /// true. Later calls return false and send nothing.
    /// </summary>
    private bool TriggerAnalytic(string reason, float velocity)
    {
        if (!triggeredAnalytic)
        {

            var options = new Dictionary<string, object>() { { "velocity", velocity } };
            LevelEvent.Trigger("explode_" + reason, options);
            triggeredAnalytic = true;
            return true;
        }
        return false;
    }
}
