// Stand-in for Unity's Timeline (UnityEngine.Playables, UnityEngine.Timeline). A playing director advances its
// time each frame; while it plays, its timeline's activation track holds its objects active.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0;
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public bool playOnAwake = true;
        public double time;
        public PlayState state { get; private set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0;

        IEnumerable<GameObject> Activated() { return (playableAsset as Timeline.TimelineAsset)?.activationTrack ?? new List<GameObject>(); }

        public void Play()
        {
            state = PlayState.Playing;
            foreach (var go in Activated()) go.SetActive(true);
        }

        public void Stop()
        {
            state = PlayState.Paused;
            time = 0;
            foreach (var go in Activated()) if (go) go.SetActive(false);
        }

        void Start()
        {
            if (playOnAwake) Play();
        }

        void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}

namespace UnityEngine.Timeline
{
    public class TimelineAsset : Playables.PlayableAsset
    {
        public double length;
        // the objects bound to the timeline's activation track: active while it plays
        public List<GameObject> activationTrack = new List<GameObject>();
        public override double duration => length;
    }
}
