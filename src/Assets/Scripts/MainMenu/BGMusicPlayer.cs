/*
 * Keeps one background-music player alive across scene loads. It starts a random tune and then
 * cycles through Tunes in order. Each frame it derives the volume from the playback position,
 * fading in at the start of a clip and out at its end.
 */
using UnityEngine;

public class BGMusicPlayer : MonoBehaviour
{
    public AudioClip[] Tunes;
    public AudioSource Source;

    [Range(0, 10)]
    public int FadeOutTime;
    [Range(0, 10)]
    public int FadeInTime;

    public int ActiveClip;

    static BGMusicPlayer instance;

    // Use this for initialization
    void Awake()
    {
        // A later copy destroys itself, so the first instance stays the only player.
        if (instance) {
            DestroyObject(this.gameObject);
            return;
        } else {
            instance = this;
            transform.parent = null;
            DontDestroyOnLoad(this.gameObject);
        }
        if (!Source.isPlaying) {
            ActiveClip = Random.Range(0, Tunes.Length);
            Source.clip = Tunes[ActiveClip];
            Source.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Source.isPlaying) {
            float volume;
            // Example: FadeInTime 3 at 1.5 s gives 0.5. With a 120 s clip and FadeOutTime 5, at
            // 117 s left is 3, giving 0.6. Values above 1 are capped at 1.
            if (Source.time < FadeInTime) {
                volume = Source.time / FadeInTime;
            } else {
                float left = Source.clip.length - Source.time;
                volume = left / FadeOutTime;
            }
            if (volume < 1.0f) {
                Source.volume = volume;
            } else {
                Source.volume = 1.0f;
            }
        } else if (Mathf.Approximately(Source.time, Source.clip.length)) {
            Debug.Log("Swapping track");
            ActiveClip = (ActiveClip + 1) % Tunes.Length;
            Source.clip = Tunes[ActiveClip];
            Source.time = 0;
            Source.Play();
            Source.volume = 0;
        } else {
            Source.Play();
        }
    }
}
