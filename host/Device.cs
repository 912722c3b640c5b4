/*
 * Drives the game as a player would and reads back what it shows. Boot registers the scenes and
 * loads Title. Screen walks every active root and writes one line per text, picture, bar, playing
 * sound and running animation, numbering each tappable object as it goes. Find, Tap, Hold, Release
 * and Touch resolve a number such as "3" against that numbering, which each new Screen call
 * replaces. Input methods send pointer events to an object through Engine and then step frames so
 * the game can react to them. Run turns one command line into these calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StarlaneHost
{
    /// <summary>
    /// The player's finger, keys and eyes: what the command loop and the tests both call.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Objects numbered by the last Screen, in the order they were listed: entry i is shown as
        /// number i + 1. Screen clears the list first, so a number refers only to the most recent
        /// listing.
        /// </summary>
        readonly List<GameObject> numbered = new List<GameObject>();
        /// <summary>
        /// Images already printed on a button's own line, so Describe does not print the same
        /// picture a second time for the object that holds it.
        /// </summary>
        readonly HashSet<Image> pictured = new HashSet<Image>();
        /// <summary>
        /// The object Touch left a finger on. Release with no name lifts this one, and every
        /// Release clears it.
        /// </summary>
        GameObject touched;

        /// <summary>Registers the game's scenes and resources and opens the first scene, Title.</summary>
        public static Device Boot()
        {
            // Registration comes first, so the Title scene is registered before it is loaded by
            // name.
            Scenes.Register();
            SceneManagerLoad("Title");
            var device = new Device();
            // Steps two frames before the device is handed back, or fewer if the game asks to
            // quit.
            device.Frames(2);
            return device;
        }

        static void SceneManagerLoad(string scene) { UnityEngine.SceneManagement.SceneManager.LoadScene(scene); }

        /// <summary>
        /// Stops early once Engine.QuitRequested is set, so no frame runs after a quit. A count of
        /// zero or less steps nothing.
        /// </summary>
        public void Frames(int count) { for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Step(); }

        /// <summary>
        /// Turns seconds into frames by dividing by Engine.FrameTime and rounding, with at least
        /// one frame. If FrameTime were 0.02, then wait 0.5 would step 25 frames, and wait 0.001
        /// would round to 0 and be raised to 1.
        /// </summary>
        public void Wait(float seconds) { Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime))); }

        /// <summary>
        /// Slash-separated names from the root down, for example GameCanvas/HUD/MapButton. Sibling
        /// names can repeat, so two objects can share one path.
        /// </summary>
        public static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

        /// <summary>Each active text and picture with its path, each bar's value, each playing sound with its volume, each animation playing, and each active, interactable button numbered.</summary>
        public string Screen(string under = null)
        {
            // Both sets are reset: numbering starts again at 1, and any picture can be printed
            // again.
            numbered.Clear();
            pictured.Clear();
            var sb = new StringBuilder();
            // With an object named, only its subtree is described. Find runs after the clear
            // above, so a number given here cannot match the previous listing and is matched only
            // as a path or a name.
            var roots = under == null ? Engine.Roots() : new List<GameObject> { Find(under) };
            // A root that was not found, or is inactive, is skipped. An unknown name therefore
            // gives an empty listing.
            foreach (var root in roots) if (root != null && root.activeInHierarchy) Describe(root.transform, sb, false);
            return sb.ToString();
        }

        /// <summary>
        /// Describes one object, then its children, depth first. Once a button has been printed,
        /// insideButton stays true for everything below it, so its texts are not repeated as
        /// separate lines, because they already appear as the button's label.
        /// </summary>
        void Describe(Transform t, StringBuilder sb, bool insideButton)
        {
            // An inactive object ends the walk for its whole subtree.
            if (!t.gameObject.activeInHierarchy) return;
            var button = t.gameObject.GetComponent<Button>();
            // Disabled or non-interactable buttons get no number and do not hide the texts beneath
            // them.
            if (button != null && button.enabled && button.interactable)
            {
                numbered.Add(t.gameObject);
                // Joins every enabled, non-empty Text under the button, in hierarchy order, with
                // single spaces. A button holding the texts "BUY" and "40" is listed as "BUY 40".
                var label = string.Join(" ", t.gameObject.GetComponentsInChildren<Text>().Where(x => x.enabled && x.text != "").Select(x => x.text));
                // A button without words shows the picture it is drawn with (a chart icon).
                var picture = button.targetGraphic as Image;
                // With no words, the target Image is printed only if pictured has not seen it
                // before. So when two buttons share one graphic, the icon is named only on the
                // first button's line.
                var shown = label != "" ? "  \"" + label + "\"" : Shown(picture) && pictured.Add(picture) ? "  " + Picture(picture) : "";
                sb.AppendLine("[" + numbered.Count + "] " + Path(t) + shown);
                insideButton = true;
            }
            else if (t.gameObject.GetComponent<IPointerEnterHandler>() != null)
            {
                // A tap target that is no button (a target diamond), shown where it is on screen, if it is.
                if (t.position.x < 0 || t.position.x > UnityEngine.Screen.width || t.position.y < 0 || t.position.y > UnityEngine.Screen.height) return;
                // Only on-screen targets reach this point. The return above also skips the
                // object's own texts and its children.
                numbered.Add(t.gameObject);
                sb.AppendLine("[" + numbered.Count + "] " + Path(t) + "  at (" + Mathf.RoundToInt(t.position.x) + ", " + Mathf.RoundToInt(t.position.y) + ")");
            }
            var text = t.gameObject.GetComponent<Text>();
            // Texts inside a numbered button are left out, because the button's line already
            // carries them.
            if (!insideButton && text != null && text.enabled && text.text != "") sb.AppendLine("    " + Path(t) + ": " + text.text);
            var slider = t.gameObject.GetComponent<Slider>();
            // Bars and volumes are printed with two decimals and a dot, whatever the machine's
            // culture, so the output reads the same everywhere.
            if (slider != null) sb.AppendLine("    " + Path(t) + ": bar " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            var audio = t.gameObject.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying) sb.AppendLine("    " + Path(t) + ": playing, volume " + audio.volume.ToString("0.00", CultureInfo.InvariantCulture));
            var image = t.gameObject.GetComponent<Image>();
            // An image that was already printed as a button's picture is not printed again here.
            if (Shown(image) && !pictured.Contains(image)) sb.AppendLine("    " + Path(t) + ": " + Picture(image));
            var animator = t.gameObject.GetComponent<Animator>();
            if (animator != null && Engine.Playing(animator) != null) sb.AppendLine("    " + Path(t) + ": (playing " + Engine.Playing(animator).name + ")");
            // The children inherit insideButton, so everything under a button stays quiet.
            foreach (Transform child in t) Describe(child, sb, insideButton);
        }

        /// <summary>Art is a placeholder sprite named after its path: the picture is that name and where it sits on the screen.</summary>
        static bool Shown(Image image) { return image != null && image.enabled && image.gameObject.activeInHierarchy && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name); }

        /// <summary>
        /// Prints the sprite name in angle brackets and the world position rounded to whole pixels.
        /// A sprite at (12.6, 40.2) prints as "at (13, 40)".
        /// </summary>
        static string Picture(Image image)
        {
            var p = image.transform.position;
            return "<" + image.sprite.name + "> at (" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")";
        }

        /// <summary>An active object by its number from the last screen, its path, or its name.</summary>
        public GameObject Find(string what)
        {
            // A whole number within range picks from the last listing, so "1" is numbered[0].
            // Zero, negative and out-of-range numbers fall through and are matched as names.
            if (int.TryParse(what, out int n) && n >= 1 && n <= numbered.Count) return numbered[n - 1];
            // Every active transform under every root, parents before children.
            var all = Engine.Roots().SelectMany(r => SceneKit.Components(r).OfType<Transform>()).Where(t => t.gameObject.activeInHierarchy).ToList();
            // Tries three matches in order: the exact path, then a path ending in "/" plus the
            // text (so HUD/MapButton finds GameCanvas/HUD/MapButton), then the bare name. Within
            // each try the first transform in walk order wins, which matters for shared names such
            // as CloseButton. Returns null if nothing matches.
            return (all.FirstOrDefault(t => Path(t) == what) ?? all.FirstOrDefault(t => Path(t).EndsWith("/" + what)) ?? all.FirstOrDefault(t => t.name == what))?.gameObject;
        }

        GameObject Require(string what)
        {
            var go = Find(what);
            // ArgumentException is the type the command loop catches and prints, so an unknown
            // name does not end the session.
            if (go == null) throw new ArgumentException("nothing on screen called " + what);
            return go;
        }

        public bool Tap(string what)
        {
            var go = Require(what);
            // Enter, down and up are sent in the order a real tap would produce them.
            Engine.Pointer(go, EventTriggerType.PointerEnter);
            Engine.Pointer(go, EventTriggerType.PointerDown);
            Engine.Pointer(go, EventTriggerType.PointerUp);
            // Counts as answered if Engine.Click reports a click, or if the object handles pointer
            // entry, as a non-button tap target does. Run prints "did not respond" when this is
            // false.
            bool clicked = Engine.Click(go) || go.GetComponent<IPointerEnterHandler>() != null;
            Engine.MouseClick();
            // One frame runs before the exit event, so the object is still entered while the game
            // handles the tap.
            Frames(1);
            if (go != null) Engine.Pointer(go, EventTriggerType.PointerExit);
            return clicked;
        }

        public void Hold(string what)
        {
            var go = Require(what);
            Engine.Pointer(go, EventTriggerType.PointerEnter);
            Engine.Pointer(go, EventTriggerType.PointerDown);
            Frames(1);
        }

        public void Release(string what)
        {
            // With no name, the object from the last Touch is lifted. If nothing was touched, only
            // the touch list is cleared.
            var go = what == null ? touched : Require(what);
            // Clearing the touches lifts the finger that Touch left down, whichever object is
            // named.
            Engine.SetTouches(new Touch[0]);
            if (go != null)
            {
                Engine.Pointer(go, EventTriggerType.PointerUp);
                Engine.Pointer(go, EventTriggerType.PointerExit);
            }
            touched = null;
            Frames(1);
        }

        /// <summary>A finger put on the object and moved by dx, dy screen pixels over a few frames; it stays down until Release.</summary>
        public void Touch(string what, float dx, float dy)
        {
            var go = Require(what);
            touched = go;
            // The object's world position is used as the touch's starting point in screen pixels.
            Vector2 start = go.transform.position;
            // The finger goes down with fingerId 0 at the start point, and one frame runs before
            // it moves.
            Engine.SetTouches(new[] { new Touch { fingerId = 0, position = start } });
            Engine.Pointer(go, EventTriggerType.PointerDown);
            Frames(1);
            const int steps = 10;
            // Ten even steps of one frame each. "touch X 100 -50" passes through (10, -5), (20,
            // -10) and so on to (100, -50) from the start, and the finger stays there.
            for (int i = 1; i <= steps; i++)
            {
                Engine.SetTouches(new[] { new Touch { fingerId = 0, position = start + new Vector2(dx * i / steps, dy * i / steps) } });
                Frames(1);
            }
        }

        /// <summary>A key pressed for one frame and let go the next.</summary>
        public void Key(string name) { Engine.PressKey(name); Frames(2); }

        public void Pause()
        {
            // Pause is on for one frame and off for the next, so the game sees both the pause and
            // the resume.
            Engine.ApplicationPause(true);
            Frames(1);
            Engine.ApplicationPause(false);
            Frames(1);
        }

        /// <summary>Runs one command line; returns false on quit.</summary>
        public bool Run(string line)
        {
            // Splits on spaces and drops empty words. A blank line does nothing and keeps the loop
            // running.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            // rest is every word after the command, joined again with single spaces, so names that
            // contain spaces still work. It is null when the command has no arguments.
            string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;
            // Parses with the invariant culture, so decimals take a dot. Text that is not a number
            // throws FormatException, which the command loop prints.
            float Number(int i) { return float.Parse(words[i], CultureInfo.InvariantCulture); }
            switch (words[0])
            {
                case "screen": Engine.Output(Screen(rest)); break;
                case "tap": if (!Tap(rest)) Engine.Output("(" + rest + " did not respond)"); break;
                case "hold": Hold(rest); break;
                case "release": Release(rest); break;
                // The last two words are dx and dy, and everything in between is the object's
                // name. "touch Thrust Button 0 40" touches "Thrust Button" and moves it by (0,
                // 40).
                case "touch": Touch(string.Join(" ", words.Skip(1).Take(words.Length - 3)), Number(words.Length - 2), Number(words.Length - 1)); break;
                case "key": Key(rest); break;
                case "wait": Wait(Number(1)); break;
                case "pause": Pause(); break;
                case "quit": return false;
                default: Engine.Output("commands: screen [object], tap <button>, hold <object>, release <object>, touch <object> <dx> <dy>, key <name>, wait <seconds>, pause, quit"); break;
            }
            // A command that made the game request a quit also returns false.
            return !Engine.QuitRequested;
        }
    }
}
