/*
 * Reacts only to the first 2D collision. It records the analytics event and the shatter stat once,
 * plays the sound, shatters the sprite and fires OnTrigger. After ExplodeDelay seconds it sends
 * ExplodePaddle up the hierarchy.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class PaddleCollisionTrigger : ComponentStateBehaviour<PaddleState>
{
	public bool triggeredAnalytic = false;
	public AudioSource AudioClip;
	public SpriteShatter.Shatter shatter;
	public float ExplodeDelay = 0f;
	bool Triggered = false;

	public UnityEvent OnTrigger;

	private void TriggerAnalytic()
	{
		if( !triggeredAnalytic )
		{
			gameObject.SendMessageUpwards("ClearAnalytics");
			LevelEvent.Trigger("explode_trigger" );
			triggeredAnalytic = true;
			StatsHandler.Instance.IncrementStat(FJStat.TIMES_SHATTERED);
		}
	}

	void OnCollisionEnter2D( Collision2D collision )
	{
		if( !Triggered )
		{
			Trigger( collision );
			Triggered = true;
		}
	}

	void DoExplode()
	{
		gameObject.SendMessageUpwards("ExplodePaddle");
	}

	private void Trigger( Collision2D collision )
	{
		TriggerAnalytic();
		if( AudioClip ) AudioClip?.Play();
		shatter?.shatter();
		OnTrigger?.Invoke();

		// Invoke looks DoExplode up by name, so renaming that method stops the delayed explosion.
		Invoke( "DoExplode", ExplodeDelay );
	}
}
