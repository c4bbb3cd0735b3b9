/*
 * Collects coin and fuel triggers while the paddle is enabled and alive. Each pickup adds to
 * PaddleState, bumps a stat, plays the item's own audio child and spawns a feedback effect that
 * lasts half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PaddlePickups : ComponentStateBehaviour<PaddleState> {

	public GameObject collect;

	void OnTriggerEnter2D(Collider2D collision){

		// Careful! Destroyed gameobjects still trigger sometimes
		if (!collision.gameObject.activeSelf)
			return;
		

		if (!ComponentState.ENABLED)
			return;

		if (!ComponentState.ALIVE)
			return;

		string tag = collision.gameObject.tag;

		if (tag == "Coin") {
			HandleCollectItem (collision.gameObject);
			ComponentState.COINS += 1;

			StatsHandler.Instance.IncrementStat(FJStat.COINS_COLLECTED);

		} else if (tag == "Fuel") {
			HandleCollectItem (collision.gameObject);
			// Fuel is capped at 100, so for example 70 fuel plus 50 becomes 100, not 120.
			ComponentState.FUEL = Mathf.Min (ComponentState.FUEL + 50, 100f);

			StatsHandler.Instance.IncrementStat(FJStat.FUEL_COLLECTED);
		}

	}

	void HandleCollectItem(GameObject item){

		// The audio child is reparented to the paddle before the item is destroyed, so the sound
		// keeps playing, and it is removed once its clip length has passed.
		var audioSource = item.transform.Find ("audio");
		if (audioSource) {
			audioSource.transform.SetParent (transform);
			var source = audioSource.GetComponent<AudioSource> ();
			source.Play ();
			Destroy (source.gameObject, source.clip.length);
		}

		item.SetActive (false);
		Destroy (item);

		// Destroy is deferred to the end of the frame, so the item's transform can still be read
		// here.
		GameObject feedback = Instantiate (collect, item.transform.position, item.transform.rotation);
		Destroy (feedback, 0.5f);

	}

	IEnumerator AudioCleaner(AudioSource source){
		Debug.Log ("Start coroutine");
		yield return new WaitUntil (() => {
			return !source.isPlaying && Mathf.Approximately(source.time, source.clip.length);
		});

		Debug.Log ("End coroutine");

		Destroy (source.gameObject);
	}

}
