/*
 * Starts the loop source on the first frame the intro source is not playing, and latches so the
 * loop is started only once, even if the intro never began.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class QueueAudioClip : MonoBehaviour
{
    public AudioSource audioSourceIntro;
    public AudioSource audioSourceLoop;
    bool startedLoop = false;

    void Update()
    {
        if (!audioSourceIntro.isPlaying && !startedLoop)
        {
            audioSourceLoop.Play();
            Debug.Log("Done playing");
            startedLoop = true;
        }
    }
}
