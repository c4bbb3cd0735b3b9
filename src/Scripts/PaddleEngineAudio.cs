/*
 * Plays engine sound while either paddle engine is on, using an intro clip followed by a loop.
 * Each frame Update moves between STOPPED, PLAYING and STOPPING. It fades both sources in over
 * StartupTime or out over CutOffTime, and pans toward the side of the active engine. A separate
 * play state switches from the intro to the loop once the intro ends, and ResetAudio rewinds both
 * sources and sets that state back to STARTING.
 */
using UnityEngine;

[RequireComponent( typeof( AudioSource ) )]

public class PaddleEngineAudio : ComponentStateBehaviour<PaddleState>
{
    public PaddleAudioState state;
    public PaddleAudioPlayState playState = PaddleAudioPlayState.STARTING;

    public AudioSource audioSourceIntro;
    public AudioSource audioSourceLoop;

    public float StartupTime;
    public float CutOffTime;
    public float PanDelay;
    public bool StartPlaying;
    public bool LoopPlaying;
    public float StartupPanCutoff = 0.3f;

    void Start()
    {
        ResetAudio();
    }

    bool ShouldPlay()
    {
        return ComponentState.LEFT_ENGINE || ComponentState.RIGHT_ENGINE;
    }

    /// <summary>
    /// Left engine only gives a pan of -1, right only gives 1, and both or neither give 0.
    /// </summary>
    float GetPan()
    {
        if( ComponentState.LEFT_ENGINE && ComponentState.RIGHT_ENGINE  ) return 0;
        if( ComponentState.LEFT_ENGINE ) return -1;
        if( ComponentState.RIGHT_ENGINE ) return 1;
        return 0;
    }

    bool ShouldStop()
    {
        return !ShouldPlay();
    }

    void ApplyTransition( PaddleAudioState newState )
    {
        // Entry stuff
        switch( newState )
        {
            case PaddleAudioState.STOPPED:
                audioSourceIntro.Stop();
                audioSourceLoop.Stop();
                break;
            case PaddleAudioState.PLAYING:
                // Coming back from STOPPING keeps the current volume, pan and clips, so the sound
                // fades back in instead of restarting the intro.
                if( state != PaddleAudioState.STOPPING )
                {
                    ResetAudio();
                    audioSourceLoop.Stop();
                    audioSourceIntro.Play();
                }
                break;
            //Do nothing for Stopping
        }

        state = newState;
    }

    PaddleAudioState FindTransition()
    {
        switch( state )
        {
            case PaddleAudioState.STOPPED:
                if( ShouldPlay() ) return PaddleAudioState.PLAYING; // Start playing
                break;
            case PaddleAudioState.PLAYING:
                if( ShouldStop() ) return PaddleAudioState.STOPPING; // Start stopping
                break;
            case PaddleAudioState.STOPPING:
                if( ShouldPlay() ) return PaddleAudioState.PLAYING; // Resume playing
                // STOPPED is reached only when the fade-out has brought the loop volume to exactly
                // 0, which the clamp in UpdateVolume produces.
                if( audioSourceLoop.volume == 0f ) return PaddleAudioState.STOPPED; // Finished stopping
                break;
        }

        return state;
    }
    void UpdateVolume(float volume)
    {
        audioSourceIntro.volume = audioSourceLoop.volume = Mathf.Clamp01(volume);
    }

    void UpdatePlaying()
    {
        switch( playState )
        {
            case PaddleAudioPlayState.STARTING:
                // Starts the loop only once the intro has finished; in LOOPING nothing more
                // happens until ResetAudio.
                if( !audioSourceIntro.isPlaying )
                {
                    audioSourceLoop.Play();
                    playState = PaddleAudioPlayState.LOOPING;
                }
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        PaddleAudioState nextState = FindTransition();
        if( nextState != state ) ApplyTransition( nextState );

        switch( state )
        {
            case ( PaddleAudioState.STOPPING ):
                // With a CutOffTime of 0.5 at 60 fps, each frame removes about 0.033, so full
                // volume fades out in 0.5 s.
                float stepVolume = Time.deltaTime / CutOffTime;
                UpdateVolume( audioSourceLoop.volume - stepVolume );
                UpdatePlaying();
                break;
            case ( PaddleAudioState.PLAYING ):
                stepVolume = Time.deltaTime / StartupTime;
                UpdateVolume( audioSourceIntro.volume + stepVolume );

                // only update pan if moving past the interl clip
                if( audioSourceIntro.volume < StartupPanCutoff )
                {
                    // While the intro volume is below StartupPanCutoff (default 0.3), the pan
                    // jumps straight to the target; above it, UpdatePan glides there.
                    audioSourceIntro.panStereo = audioSourceLoop.panStereo = GetPan();
                }
                else
                    UpdatePan();
                UpdatePlaying();
                break;
        }
    }

    void UpdatePan()
    {
        float targetPan = GetPan();
        float currentPan = audioSourceIntro.panStereo;
        // Moves the pan by deltaTime/PanDelay each frame toward the target; with a PanDelay of
        // 0.2, a move from -1 to 1 takes 0.4 s.
        float stepPan = Time.deltaTime / PanDelay;

        if(Mathf.Approximately(currentPan, targetPan)) return;

        // Get the direction
        if( targetPan < currentPan )
        {
            stepPan *= -1;
        }
        // Values approximately equal to 0, 1 or -1 are snapped below so the early-return check can
        // match them exactly.
        float newPan = Mathf.Clamp(currentPan + stepPan, -1, 1);

        // Snap to min/max/center values if we're close to them
        
        if(Mathf.Approximately(newPan, 0f)) { newPan = 0; }
        else if(Mathf.Approximately(newPan, 1f)) { newPan = 1; }
        else if(Mathf.Approximately(newPan, -1f)) { newPan = -1; }

        audioSourceIntro.panStereo = newPan;
        audioSourceLoop.panStereo = newPan;
        // StartPlaying and LoopPlaying only mirror whether each source is playing, and are written
        // only here.
        StartPlaying = audioSourceIntro.isPlaying;
        LoopPlaying = audioSourceLoop.isPlaying;
    }

    void StartAudio()
    {

    }

    void ResetAudio()
    {
        audioSourceIntro.time = 0;
        audioSourceIntro.volume = 0;
        audioSourceLoop.time = 0;
        audioSourceLoop.volume = 0;
        audioSourceIntro.panStereo = audioSourceLoop.panStereo = GetPan();
        // Setting the play state to STARTING makes UpdatePlaying start the loop again once the
        // intro ends.
        playState = PaddleAudioPlayState.STARTING;
    }
}
