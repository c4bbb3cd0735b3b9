/*
 * Pauses the game while the panel is active. Enabling mutes effects and stops time, and during
 * play it also shows the level camera and lets the Cinemachine brain ignore the time scale.
 * Disabling restores time, the brain and sound. DelayDisable closes the panel at once outside
 * play, or during play hides the level camera and closes after one real-time second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PausePanel : MonoBehaviour {

	bool disabling;
	bool toggledLevel;

	Cinemachine.CinemachineBrain brain;
	GameController gc;
	MixerSettings mixer;

	void Awake(){
		brain = GameObject.FindWithTag ("MainCamera").GetComponent<Cinemachine.CinemachineBrain> ();
		gc = GameObject.FindWithTag ("GameController").GetComponent<GameController> ();
		mixer = gc.GetComponent<MixerSettings> ();
	}

	void OnEnable(){

		toggledLevel = gc.gameState == GameState.PLAYING;

		mixer.MuteSFX();

		if (toggledLevel) {
			gc.LevelCam?.SetActive (true);
			brain.m_IgnoreTimeScale = true;
		}

		// pause time
		Time.timeScale = 0f;

		StopAllCoroutines ();

	}

	public void ForceEnable(){
		StopAllCoroutines ();
		this.gameObject.SetActive (true);
		// Clearing disabling lets DelayDisable start again after a forced reopen.
		disabling = false;
	}

	public void DelayDisable(){

		// if component not enabled
		// then it's ignoring an input
		// probably left behind from unsync
		// input triggers
		if (!this.isActiveAndEnabled)
			return;


		// A close already in progress makes further close requests do nothing.
		if (disabling == true) {
			return;
		}

		if (toggledLevel) {
			StartCoroutine (SlowlyDisable ());
		} else {
			this.gameObject.SetActive (false);
		}
	}

	void OnDisable(){

		// The level camera may already be gone at this point, and the caught exceptions absorb
		// that case.
		if (toggledLevel && gc != null) {
			try{
				gc?.LevelCam?.SetActive (false);
			}catch(MissingReferenceException){
			}catch(System.NullReferenceException){
			}
			toggledLevel = false;
		}

		Time.timeScale = 1f;

		brain.m_IgnoreTimeScale = false;

		mixer.UnmuteSFX ();

	}

	IEnumerator SlowlyDisable(){
		disabling = true;
		if(toggledLevel){
			gc?.LevelCam?.SetActive (false);
		}
		// Real time is needed because Time.timeScale is still 0 while the panel is open.
		yield return new WaitForSecondsRealtime (1f);
		this.gameObject.SetActive (false);
		disabling = false;

	}

}
