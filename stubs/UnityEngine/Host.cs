// Host API of the Unity stand-in: not part of Unity. It lets the example host and the tests play Unity's part:
// register scenes, load one, run frames, set input, report physics contacts, set the data folder and the screen,
// read what the services kept, and reset between tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        public static void AddScene(string name, Action builder) { SceneManager.scenes.Add(new KeyValuePair<string, Action>(name, builder)); }
        public static void LoadScene(string name) { SceneManager.Load(SceneManager.scenes.FindIndex(s => s.Key == name)); }

        // A prefab: takes no part in frames and is not found by Find; Instantiate clones it into the scene.
        public static T MarkAsset<T>(T go) where T : Object
        {
            ((go as GameObject) ?? ((Component)(Object)go).gameObject).isAsset = true;
            return go;
        }

        public static void Frame(float dt = FrameTime) { Engine.Frame(dt); }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !Engine.quit; t += FrameTime) Engine.Frame(FrameTime);
        }

        // The scene's active objects (and DontDestroyOnLoad ones), in the order they were made.
        public static List<GameObject> ActiveObjects() { return Engine.objects.Where(o => Engine.Live(o) && o.activeInHierarchy).ToList(); }

        public static bool QuitRequested => Engine.quit;
        public static IReadOnlyList<Exception> Exceptions => Engine.exceptions;

        public static void SetButton(string name, bool down)
        {
            if (down) Input.buttons.Add(name);
            else Input.buttons.Remove(name);
        }

        public static void SetMouseButton(int button, bool down) { Input.mouse[button] = down; }
        public static void SetTouches(params Touch[] touches) { Input.touches = touches; }
        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetDataPath(string path)
        {
            Application.persistentDataPath = path;
            PlayerPrefs.Unload();
        }

        // The editor's OnValidate, which frames never call.
        public static void Validate(Component component) { Engine.Call(component, "OnValidate"); }

        // Contacts that a physics engine would report between mover and other.
        public static void Touch(GameObject mover, GameObject other) { Contact(mover, other, "OnTriggerEnter2D", null); }
        public static void Leave(GameObject mover, GameObject other)
        {
            var body = mover.GetComponent<Rigidbody2D>();
            if (body != null && body.ground == other) LiftOff(body);
            else Contact(mover, other, "OnTriggerExit2D", null);
        }
        public static void Hit(GameObject mover, GameObject other, float speed) { Contact(mover, other, "OnCollisionEnter2D", speed); }

        // The mover sets down on ground at its speed: the collision, then its trigger parts below its centre (and the mover
        // itself, when ground is a trigger zone) enter ground; the physics stand-in holds its body there until the body
        // lifts off or Leave.
        public static void Land(GameObject mover, GameObject ground)
        {
            var body = mover.GetComponent<Rigidbody2D>();
            if (body.ground != null) LiftOff(body);
            Hit(mover, ground, body.velocity.magnitude);
            mover.transform.position = ground.transform.position;
            body.restingParts = mover.GetComponentsInChildren<Collider2D>()
                .Where(c => (c.isTrigger && c.transform.position.y < mover.transform.position.y) || (c.gameObject == mover && ColliderOf(ground).isTrigger))
                .Select(c => c.gameObject).ToList();
            foreach (var part in body.restingParts) Touch(part, ground);
            body.ground = ground;
            body.velocity = Vector2.zero;
            body.angularVelocity = 0;
        }

        internal static void LiftOff(Rigidbody2D body)
        {
            var ground = body.ground;
            body.ground = null;
            foreach (var part in body.restingParts) Contact(part, ground, "OnTriggerExit2D", null);
        }

        static void Contact(GameObject a, GameObject b, string message, float? speed)
        {
            // Both sides get the message whatever their isTrigger; Unity sends trigger messages
            // only when one collider is a trigger.
            var ca = ColliderOf(a);
            var cb = ColliderOf(b);
            Deliver(a, cb, ca, message, speed);
            Deliver(b, ca, cb, message, speed);
        }

        static Collider2D ColliderOf(GameObject go)
        {
            return go.GetComponent<Collider2D>() ?? throw new ArgumentException(go.name + " has no Collider2D");
        }

        static void Deliver(GameObject self, Collider2D other, Collider2D mine, string message, float? speed)
        {
            object arg = other;
            // relativeVelocity points straight up at the speed given; Unity takes it from the two
            // bodies' motion.
            if (speed.HasValue) arg = new Collision2D { collider = other, otherCollider = mine, relativeVelocity = new Vector2(0, speed.Value) };
            var targets = new List<GameObject> { self };
            var body = mine.attachedRigidbody;
            if (body != null && body.gameObject != self) targets.Add(body.gameObject);
            foreach (var t in targets.Where(t => !t.destroyed && t.activeInHierarchy))
                foreach (var b in t.components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, message, arg);
        }

        public static IReadOnlyList<KeyValuePair<string, IDictionary<string, object>>> AnalyticsEvents => Analytics.Analytics.events;
        public static int AdsShown => Advertisements.Advertisement.shown;
        public static void SetRemoteSetting(string key, float value) { RemoteSettings.values[key] = value; }

        // Another player's score on a leaderboard, as the platform would hold it.
        public static void AddScore(string userName, string board, long value, DateTime date)
        {
            Social.users[userName] = new Social.User { id = userName, userName = userName };
            Social.Keep(userName, board, value, date);
        }

        // Everything goes, scenes included, as if the player were started anew.
        public static void Reset()
        {
            Engine.DestroyNow(Engine.objects.Where(o => o.transform.parent == null).ToList());
            Engine.objects.Clear();
            Engine.routines.Clear();
            Engine.invokes.Clear();
            Engine.destroys.Clear();
            Engine.nextFrame.Clear();
            Engine.exceptions.Clear();
            Engine.quit = false;
            Engine.fixedAccumulator = 0;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1f;
            Input.buttons.Clear();
            Input.lastButtons.Clear();
            Input.mouse = new bool[3];
            Input.lastMouse = new bool[3];
            Input.touches = new Touch[0];
            SceneManager.scenes.Clear();
            SceneManager.Reset();
            Social.Reset();
            RemoteSettings.Reset();
            Analytics.Analytics.events.Clear();
            Advertisements.Advertisement.shown = 0;
            Purchasing.IAPButton.IAPButtonStoreManager.Instance = new Purchasing.IAPButton.IAPButtonStoreManager();
            GooglePlayGames.PlayGamesPlatform.Instance = new GooglePlayGames.PlayGamesPlatform();
            PlayerPrefs.Unload();
        }
    }
}
