/*
 * Binds the options controls to the saved preferences. Start copies the stored values into the
 * controls. Each change handler writes the new value back, and the sound handlers also reapply the
 * mixer settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsHandler : MonoBehaviour
{
	public Slider sfxSlider;
	public Slider musicSlider;
	public Toggle soundToggle;
	public Toggle fpsToggle;
	public MixerSettings mixerSettings;
	
	// Use this for initialization
	void Start()
	{
		soundToggle.isOn = FingerJetsPrefs.Sound;
		sfxSlider.value = FingerJetsPrefs.SfxVolume;
		musicSlider.value = FingerJetsPrefs.MusicVolume;

		// The FPS toggle is optional and is skipped when unassigned.
		if(fpsToggle) fpsToggle.isOn = FingerJetsPrefs.FPS;
	}
	
	public void OnSoundChanged( bool value )
	{
		FingerJetsPrefs.Sound = value;
		mixerSettings?.UpdateSettings();
	}
	
	public void OnSfxChanged( float value )
	{
		FingerJetsPrefs.SfxVolume = value;
		mixerSettings?.UpdateSettings();
	}
	
	public void OnMusicChanged( float value )
	{
		FingerJetsPrefs.MusicVolume = value;
		mixerSettings?.UpdateSettings();
	}
	
	public void OnShowFPSChanged( bool value )
	{
		FingerJetsPrefs.FPS = value;
	}
}
