/*
 * Builds scenes in code. Obj and UI create an object and place it under a parent with an optional
 * tag and active state. Add attaches a component and then runs an optional setup on it, and the
 * widget and audio helpers chain these two steps. Every UI element gets a RectTransform sized 100
 * by 30, and a button given text gets a child label.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FingerJets.Play
{
    // Small helpers for building scenes in code, the way the editor's scene files would hold them.
    static class Build
    {
        public static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
        {
            var go = new GameObject(name);
            Place(go, parent, tag, active);
            return go;
        }

        public static GameObject UI(string name, Transform parent, bool active = true)
        {
            // Passing RectTransform to the constructor makes it the object's transform, which the
            // size cast below relies on.
            var go = new GameObject(name, typeof(RectTransform));
            Place(go, parent, null, active);
            ((RectTransform)go.transform).sizeDelta = new Vector2(100, 30);
            return go;
        }

        static void Place(GameObject go, Transform parent, string tag, bool active)
        {
            // With worldPositionStays false the zero local position is kept, so the object sits at
            // its parent's origin.
            if (parent != null) go.transform.SetParent(parent, false);
            if (tag != null) go.tag = tag;
            go.SetActive(active);
        }

        public static T Add<T>(this GameObject go, Action<T> setup = null) where T : Component
        {
            var c = go.AddComponent<T>();
            // setup runs after AddComponent returns, so anything the component does while being
            // added sees its default values.
            setup?.Invoke(c);
            return c;
        }

        public static TextMeshProUGUI Label(string name, Transform parent, string text = "", bool active = true)
        {
            return UI(name, parent, active).Add<TextMeshProUGUI>(t => t.text = text);
        }

        public static Text OldLabel(string name, Transform parent, string text = "")
        {
            return UI(name, parent).Add<Text>(t => t.text = text);
        }

        public static Image Image(string name, Transform parent, bool active = true)
        {
            return UI(name, parent, active).Add<Image>();
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, string text = null)
        {
            var b = UI(name, parent).Add<Button>();
            if (onClick != null) b.onClick.AddListener(onClick);
            if (text != null) Label(name + "Label", b.transform, text);
            return b;
        }

        public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChange)
        {
            var t = UI(name, parent).Add<Toggle>();
            t.onValueChanged.AddListener(onChange);
            return t;
        }

        public static Slider Slider(string name, Transform parent, float min, float max, UnityAction<float> onChange = null, bool active = true)
        {
            // min and max are set before the listener is added, so any change of value they force
            // does not reach onChange.
            var s = UI(name, parent, active).Add<Slider>(x => { x.minValue = min; x.maxValue = max; });
            if (onChange != null) s.onValueChanged.AddListener(onChange);
            return s;
        }

        public static AudioSource Audio(GameObject go, float seconds, bool loop = false)
        {
            return go.Add<AudioSource>(a =>
            {
                // seconds * 44100 mono samples at 44100 Hz give a clip of that many seconds: 0.5
                // gives 22050 samples, and any fraction of a sample is dropped.
                a.clip = AudioClip.Create(go.name, (int)(seconds * 44100), 1, 44100, false);
                a.loop = loop;
            });
        }

        public static AudioSource Audio(string name, Transform parent, float seconds, bool loop = false)
        {
            return Audio(Obj(name, parent), seconds, loop);
        }

        public static Collider2D Collider(this GameObject go, bool trigger = true)
        {
            return go.Add<Collider2D>(c => c.isTrigger = trigger);
        }

        public static T[] Many<T>(int count, Func<int, T> make)
        {
            // make gets each index from 0 to count - 1 in order, so Many(3, i => i * 2) gives [0,
            // 2, 4]; a count of zero gives an empty array.
            return Enumerable.Range(0, count).Select(make).ToArray();
        }
    }
}
