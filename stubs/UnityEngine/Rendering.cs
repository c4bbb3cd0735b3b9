// Stand-in for the Unity engine (UnityEngine): renderers, camera, sprites, particles and the animator.
// Nothing is drawn: they keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        public Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] positions) { this.positions = (Vector3[])positions.Clone(); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class ParticleSystem : Component
    {
        public bool emitting;

        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int shortNameHash;
    }

    // Keeps its parameters and the state that Play() sets, and plays that state's looping clip of `length` seconds
    // while enabled. Host API: length, and AddEvent, which stands in for an animation event of the clip that a trigger
    // starts, or of the state's clip at a time in seconds (Unity sends that message to the object when the clip
    // reaches it).
    public class Animator : Behaviour
    {
        public readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        public int state;
        public float normalizedTime;
        public float length;
        readonly Dictionary<int, string> events = new Dictionary<int, string>();
        readonly List<KeyValuePair<float, string>> timedEvents = new List<KeyValuePair<float, string>>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (var c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void AddEvent(string trigger, string message) { events[StringToHash(trigger)] = message; }
        public void AddEvent(float time, string message) { timedEvents.Add(new KeyValuePair<float, string>(time, message)); }

        void Update()
        {
            if (length <= 0) return;
            var before = normalizedTime;
            normalizedTime += Time.deltaTime / length;
            foreach (var e in timedEvents)
            {
                if (Mathf.FloorToInt(normalizedTime - e.Key / length) > Mathf.FloorToInt(before - e.Key / length)) SendMessage(e.Value);
            }
        }

        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public void SetTrigger(int id)
        {
            parameters[id] = true;
            if (events.TryGetValue(id, out var message)) SendMessage(message);
        }
        public void ResetTrigger(int id) { parameters[id] = false; }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            state = stateNameHash;
            this.normalizedTime = normalizedTime;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { fullPathHash = state, shortNameHash = state };
        }
    }
}
