/*
 * Pushes the saved sound preferences into the mixer's exposed masterVolume, sfxVolume and
 * musicVolume parameters, in decibels.
 */
using UnityEngine;

public class MixerSettings : MonoBehaviour
{
	public UnityEngine.Audio.AudioMixer masterMixer;
	
	// Use this for initialization
	void Start ()
	{
		UpdateSettings();
	}
	
	public void UpdateSettings()
	{
		float masterValue = FingerJetsPrefs.Sound ? 0 : -80;
		masterMixer.SetFloat("masterVolume", masterValue);
		
		float sfxVolume = ComputeDecibels(FingerJetsPrefs.SfxVolume);
		masterMixer.SetFloat("sfxVolume", sfxVolume);
		 
		float musicVolume = ComputeDecibels(FingerJetsPrefs.MusicVolume);
		masterMixer.SetFloat("musicVolume", musicVolume);
	}

	public float ComputeDecibels( float volume )
	{
		if(Mathf.Approximately(volume, 0f)) {
			return -80f;
		}
		// Maps a 0–1 slider value to decibels. A value of 1 gives 0 dB, 0.5 gives about -12.2 dB
		// (0.5^2.7183 ≈ 0.152, times -80), and a value approximately 0 gives -80.
		return -Mathf.Pow(1-volume, 2.7183f) * 80;
	}

	public void MuteSFX()
	{
		masterMixer.SetFloat("sfxVolume", -80f);
	}
	
	public void UnmuteSFX()
	{
		float sfxVolume = ComputeDecibels(FingerJetsPrefs.SfxVolume);
		masterMixer.SetFloat("sfxVolume", sfxVolume);
	}
}
