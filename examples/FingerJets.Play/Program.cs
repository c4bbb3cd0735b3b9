/*
 * Drives the game from standard input, one command per line. It takes the data folder from
 * "--data" or uses ".fingerjets" under the user profile, discards error output unless
 * FINGERJETS_LOG is set, registers the scenes, loads "menu" and runs one frame. Each line that is
 * not blank and not a '#' comment goes to Command, which acts through Host or through the UI
 * component of an object found by name, and then usually advances a frame. Any error text Command
 * returns is printed after "? ". Show prints what is on screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FingerJets.Play
{
    // Plays Unity's part: registers the game's scenes, loads the first, runs the frames and feeds the player's
    // input, typed one command a line on standard input.
    public static class Program
    {
        /// <summary>
        /// Besides being printed, this string decides which commands need an OBJECT: the check
        /// after the first switch accepts a word only if the word plus a space appears here.
        /// </summary>
        const string Help = "commands: press NAME... | release NAME... | fingers X... | wait SECONDS | click OBJECT | set OBJECT VALUE | select OBJECT | drag OBJECT DX [DY] | touch OBJECT | leave OBJECT | hit OBJECT SPEED | land OBJECT | show";

        public static int Main(string[] args)
        {
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fingerjets");
            var at = Array.IndexOf(args, "--data");
            // "--data" counts only when a value follows it; a trailing "--data" leaves the default
            // folder.
            if (at >= 0 && at + 1 < args.Length) data = args[at + 1];
            // Any value of FINGERJETS_LOG, even an empty one, keeps error output on.
            if (Environment.GetEnvironmentVariable("FINGERJETS_LOG") == null) Console.SetError(TextWriter.Null);
            Host.SetDataPath(data);
            Scenes.Register();
            Host.LoadScene("menu");
            // One frame runs before the first command, just as each command below ends with a
            // frame or with Host.Run.
            Host.Frame();
            string line;
            // QuitRequested is checked before each read, so no more input is consumed once a quit
            // is requested.
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                var error = Command(words);
                if (error != null) Console.WriteLine("? " + error);
            }
            return 0;
        }

        static string Command(string[] w)
        {
            // First tries every word after the command as one name, so names with spaces such as
            // "Main Camera" work. It then falls back to the second word alone, so in "set Sfx 0.5"
            // the lookup for "Sfx 0.5" fails and "Sfx" is found. GameObject.Find sees only active
            // objects.
            GameObject target = w.Length > 1 ? GameObject.Find(string.Join(" ", w.Skip(1))) ?? GameObject.Find(w[1]) : null;
            var paddle = GameObject.FindWithTag("Paddle");
            switch (w[0])
            {
                case "press":
                case "release":
                    foreach (var name in w.Skip(1))
                    {
                        // "mouse0" to "mouse2" go to the mouse buttons; any other name, including
                        // "mouse3", is treated as a named button.
                        if (name.StartsWith("mouse") && int.TryParse(name.Substring(5), out var b) && b >= 0 && b < 3) Host.SetMouseButton(b, w[0] == "press");
                        else Host.SetButton(name, w[0] == "press");
                    }
                    Host.Frame();
                    return null;
                case "fingers":
                    var xs = Numbers(w.Skip(1));
                    if (xs.Any(float.IsNaN)) return "fingers X...";
                    // Each X becomes one finger with its index as id, at half the screen height.
                    // For example, "fingers 100 500" gives finger 0 at (100, h/2) and finger 1 at
                    // (500, h/2). With no numbers, the touch array is empty.
                    Host.SetTouches(xs.Select((x, i) => new Touch { fingerId = i, position = new Vector2(x, Screen.height / 2f), phase = TouchPhase.Stationary }).ToArray());
                    Host.Frame();
                    return null;
                case "wait":
                    // Invariant culture makes "0.5" parse the same on every locale.
                    if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) return "wait SECONDS";
                    Host.Run(seconds);
                    return null;
                case "show":
                    Show();
                    return null;
            }
            // Only commands that act on an object get this far; an unknown word gets the help text
            // back.
            if (w.Length < 2 || !Help.Contains(w[0] + " ")) return Help;
            if (target == null) return "no active object " + w[1];
            switch (w[0])
            {
                case "click":
                    var button = target.GetComponent<Button>();
                    if (button == null || !button.interactable) return w[1] + " is not a button that can be clicked";
                    // The click is refused when the scene's current EventSystem has no input
                    // module; otherwise onClick is invoked directly.
                    if (EventSystem.current?.GetComponent<BaseInputModule>() == null) return "nothing takes clicks in this scene";
                    button.onClick.Invoke();
                    break;
                case "set":
                    if (w.Length < 3) return "set OBJECT VALUE";
                    var toggle = target.GetComponent<Toggle>();
                    var slider = target.GetComponent<Slider>();
                    // A toggle wins over a slider. Any value other than "on" switches the toggle
                    // off.
                    if (toggle != null) toggle.isOn = w[2] == "on";
                    else if (slider != null && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) slider.value = v;
                    else return w[1] + " is not a toggle or a slider";
                    break;
                case "select":
                    EventSystem.current.SetSelectedGameObject(target);
                    break;
                case "drag":
                    var module = EventSystem.current.GetComponent<PointerInputModule>();
                    var d = Numbers(w.Skip(2));
                    if (module == null) return "nothing takes drags in this scene";
                    if (d.Length < 1 || d.Any(float.IsNaN)) return "drag OBJECT DX [DY]";
                    // DY defaults to 0. This branch returns without the frame that the other
                    // object commands run.
                    module.Drag(target, new Vector2(d[0], d.Length > 1 ? d[1] : 0));
                    return null;
                case "touch":
                case "leave":
                case "hit":
                case "land":
                    // These four commands report a contact between the object tagged "Paddle" and
                    // the target; "hit" also needs a speed.
                    if (paddle == null) return "no paddle in this scene";
                    if (w[0] == "touch") Host.Touch(paddle, target);
                    else if (w[0] == "leave") Host.Leave(paddle, target);
                    else if (w[0] == "land") Host.Land(paddle, target);
                    else if (w.Length > 2 && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var speed)) Host.Hit(paddle, target, speed);
                    else return "hit OBJECT SPEED";
                    break;
                default:
                    return Help;
            }
            Host.Frame();
            return null;
        }

        // The words as numbers; NaN where one is not a number.
        static float[] Numbers(IEnumerable<string> words)
        {
            // NaN marks each word that is not a number, so callers can reject the whole input with
            // Any(float.IsNaN).
            return words.Select(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        }

        // The screen: the scene, each active object holding a text (or a toggle, a slider), the active panels and the buttons.
        public static void Show()
        {
            var objects = Host.ActiveObjects();
            Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            foreach (var go in objects)
            {
                // TextMeshPro text is preferred over legacy Text. A toggle then overrides it with
                // "on" or "off", and a slider with its value to two decimals, for example 0.5
                // printed as "0.50".
                var text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;
                if (go.GetComponent<Toggle>() != null) text = go.GetComponent<Toggle>().isOn ? "on" : "off";
                if (go.GetComponent<Slider>() != null) text = go.GetComponent<Slider>().value.ToString("0.00", CultureInfo.InvariantCulture);
                // Objects with no text are left out, and line breaks are shown as " | " so each
                // object stays on one line.
                if (!string.IsNullOrEmpty(text)) Console.WriteLine("  " + go.name + ": " + text.Replace("\n", " | "));
            }
            // A panel is any active object whose parent has a Canvas.
            Console.WriteLine("panels: " + string.Join(", ", objects.Where(o => o.transform.parent != null && o.transform.parent.GetComponent<Canvas>() != null).Select(o => o.name)));
            Console.WriteLine("buttons: " + string.Join(", ", objects.Where(o => o.GetComponent<Button>()?.interactable == true).Select(o => o.name)));
            // Prints nothing after "selected: " when nothing is selected.
            Console.WriteLine("selected: " + EventSystem.current?.currentSelectedGameObject?.name);
        }
    }
}
