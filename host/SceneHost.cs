// The scene host: plays the part of Unity's player for one scene.
// It builds the content catalogue, registers the scene builders, loads the scene, runs frames,
// presses input actions and clicks UI objects at the times given, prints the game's log lines and,
// with --dump, the UI that shows at the end. It decides nothing about what the game does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Host.Content;
using Host.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// Run is the entry point: it parses the arguments into cues and prefs, then calls Setup,
    /// applies the prefs, loads the scene and steps frames, calling Fire for each cue whose time
    /// has come; List and Setup are the other public paths.
    /// </summary>
    public static class SceneHost
    {
        /// <summary>
        /// Printed to stdout for --help or -h (exit 0) and for no arguments (exit 1), and to stderr
        /// after any argument error (exit 2).
        /// </summary>
        private const string Usage =
            "usage: <scene> [--seconds S] [--press T:Action[:HOLD]]... [--click T:ObjectName]...\n" +
            "               [--set T:ObjectName=VALUE]... [--pref KEY=VALUE]... [--dump]\n" +
            "       list            scene names and input action names\n" +
            "  --seconds S          seconds of frames to run (default 5)\n" +
            "  --press T:A[:H]      at T seconds press input action A (\"Map/Action\" or \"Action\"),\n" +
            "                       release it H seconds later (default: the next frame); A=x,y or\n" +
            "                       A=v presses it with that stick or axis value (default: a button)\n" +
            "  --click T:Name       at T seconds click the active UI object Name (a name or a path's\n" +
            "                       tail \"Panel/Apply\", \"Name[n]\" for the n-th match); with no such\n" +
            "                       object, the [ContextMenu] item Name of the first active script\n" +
            "  --set T:Name=VALUE   at T seconds set the value of the active UI control Name as a\n" +
            "                       player would: a slider a number, a toggle true/false, a dropdown\n" +
            "                       an option index\n" +
            "  --pref KEY=VALUE     set a PlayerPrefs value before the scene loads (an integer with\n" +
            "                       SetInt, a number with a decimal point with SetFloat, else SetString)\n" +
            "  --dump               print the active UI at the end (path, text, fill, value)";

        /// <summary>One scheduled input: a press, a release or a click at a time on the host's clock.</summary>
        private sealed class Cue
        {
            public float time;
            /// <summary>
            /// The cue's index in the list when it was added; the sort in Run uses it to break time
            /// ties, so `--press 1:Jump:0` fires its press before its release even though both fall
            /// at 1 s.
            /// </summary>
            public int order;
            /// <summary>
            /// Fire matches these strings exactly; a cue of any other kind fires silently.
            /// </summary>
            public string kind;   // "press", "release", "click", "set"
            public string target;
            public string value;  // "set": the control's new value
        }

        /// <summary>
        /// Every argument is parsed before Setup runs, so a bad option exits with 2 before any
        /// engine work; exit codes are 0 for a run or help, 1 for no arguments, 2 for a bad option
        /// or an unknown scene.
        /// </summary>
        public static int Run(string[] args)
        {
            if (args == null || args.Length == 0 || args[0] == "--help" || args[0] == "-h")
            {
                Console.WriteLine(Usage);
                return args == null || args.Length == 0 ? 1 : 0;
            }

            if (args[0] == "list")
                return List();

            string scene = args[0];
            float seconds = 5f;
            bool dump = false;
            var cues = new List<Cue>();
            var prefs = new List<KeyValuePair<string, string>>();

            for (int i = 1; i < args.Length; i++)
            {
                string a = args[i];
                // Advances the loop's own i, so the value it returns is skipped by the for loop;
                // an option given as the last argument throws here.
                string Next()
                {
                    if (i + 1 >= args.Length)
                        throw new ArgumentException($"{a} needs a value");
                    return args[++i];
                }

                try
                {
                    switch (a)
                    {
                        case "--seconds":
                            // ParseFloat rejects negative values; 0 is allowed and still runs one
                            // frame (see the Max below).
                            seconds = ParseFloat(Next(), "--seconds");
                            break;
                        case "--press":
                            AddPress(cues, Next());
                            break;
                        case "--click":
                            AddClick(cues, Next());
                            break;
                        case "--set":
                            AddSet(cues, Next());
                            break;
                        case "--pref":
                        {
                            string kv = Next();
                            int eq = kv.IndexOf('=');
                            // Rejects a missing '=' (-1) and an empty key (0); the key ends at the
                            // first '=', so "a=b=c" sets key a to "b=c", and an empty value is
                            // kept.
                            if (eq <= 0)
                                throw new ArgumentException($"--pref needs KEY=VALUE, got '{kv}'");
                            prefs.Add(new KeyValuePair<string, string>(kv.Substring(0, eq), kv.Substring(eq + 1)));
                            break;
                        }
                        case "--dump":
                            dump = true;
                            break;
                        default:
                            throw new ArgumentException($"unknown option '{a}'");
                    }
                }
                catch (ArgumentException e)
                {
                    Console.Error.WriteLine("host: " + e.Message);
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
            }

            // Hooked before Setup so log lines from building content and loading the scene are
            // printed too; the finally unhooks it even on the early return for an unknown scene.
            Application.logMessageReceived += Print;
            try
            {
                Setup();
                // Checked only after Setup, because the registry is filled by
                // SceneCatalog.RegisterAll.
                if (!SceneRegistry.Names.Contains(scene))
                {
                    Console.Error.WriteLine($"host: no scene '{scene}'. Scenes: {string.Join(", ", SceneRegistry.Names)}");
                    return 2;
                }

                // Prefs go in after Setup and before LoadScene, in command-line order, so a
                // repeated key ends with its last value.
                foreach (var kv in prefs)
                    SetPref(kv.Key, kv.Value);
                if (prefs.Count > 0)
                    PlayerPrefs.Save();

                Console.WriteLine($"[host] loading scene {scene}");
                SceneManager.LoadScene(scene);

                // List<T>.Sort is not stable, so the order field is what keeps cues at the same
                // time in the order they were given.
                cues.Sort((x, y) => x.time != y.time ? x.time.CompareTo(y.time) : x.order.CompareTo(y.order));
                // Frames are the rounded quotient with a floor of one; if FrameTime were 0.02, 5 s
                // would give 250 frames and 0.005 s would still give 1.
                int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
                int next = 0;
                for (int frame = 0; frame < frames; frame++)
                {
                    // The host's clock counts frames, so cues land on time even while the game pauses.
                    float now = frame * Engine.FrameTime;
                    // A cue fires on the frame whose start is nearest its time, before that
                    // frame's Step; with a 0.02 frame time a cue at 0.025 fires on frame 1 (0.025
                    // <= 0.02 + 0.01).
                    while (next < cues.Count && cues[next].time <= now + Engine.FrameTime * 0.5f)
                        Fire(cues[next++]);
                    // The extra Steps in the loading loop below don't advance frame, so the host's
                    // frame count and clock leave out the time spent loading the profile.
                    Engine.Step();
                    // The game's start: a ProfileManager that comes up signs in and loads the
                    // profile before the host's clock goes on, so the player's input meets it.
                    while (ProfileManager.Instance && !ProfileManager.Instance.IsLoaded)
                        Engine.Step();
                }
                // Releases that fall at or after the end still run, so nothing stays held.
                while (next < cues.Count)
                {
                    // Only releases run here; presses, clicks and sets timed at or after the end
                    // are dropped without output.
                    if (cues[next].kind == "release")
                        Fire(cues[next]);
                    next++;
                }

                // The frame count is the host's, not the number of engine steps; the scene name is
                // the active one, which can differ from the scene loaded if the game has moved on.
                Console.WriteLine($"[host] ran {frames} frames ({seconds.ToString("0.###", CultureInfo.InvariantCulture)} s), scene {SceneManager.GetActiveScene().name}");
                if (dump)
                {
                    Console.WriteLine("[host] UI:");
                    foreach (string line in UIDriver.Dump())
                        Console.WriteLine("  " + line);
                }
            }
            finally
            {
                Application.logMessageReceived -= Print;
            }
            return 0;
        }

        /// <summary>Blank engine, the content catalogue and the scene builders, as a player start has them.</summary>
        public static void Setup()
        {
            // The engine is reset first so the drivers, content and scene registrations that
            // follow start from a blank state; the same order serves both Run and List.
            Engine.Reset();
            Engine.InstallSynchronizationContext();
            UIDriver.Reset();
            InputDriver.Reset();
            GameContent.Build();
            SceneCatalog.RegisterAll();
        }

        private static int List()
        {
            // Needs Setup so SceneRegistry and the input action names are filled before printing
            // them.
            Setup();
            Console.WriteLine("scenes:");
            foreach (string name in SceneRegistry.Names)
                Console.WriteLine("  " + name);
            Console.WriteLine("input actions (Map/Action):");
            foreach (string name in GameContent.InputActionNames())
                Console.WriteLine("  " + name);
            return 0;
        }

        private static void AddPress(List<Cue> cues, string spec)
        {
            // T:Action[:HOLD]; an action name may hold '/', never ':'.
            string[] parts = spec.Split(':');
            // Splitting on every ':' means an action name with ':' gives too many parts; an empty
            // third part fails in ParseFloat.
            if (parts.Length < 2 || parts.Length > 3 || parts[1].Length == 0)
                throw new ArgumentException($"--press needs T:Action[:HOLD], got '{spec}'");
            float t = ParseFloat(parts[0], "--press time");
            float hold = parts.Length == 3 ? ParseFloat(parts[2], "--press hold") : 0f;
            // Split at the first '=': "2:Player/Move=0.5,-1" gives target "Player/Move" and value
            // "0.5,-1"; the value is only parsed by PressValue when the cue fires, so a bad number
            // throws during the run rather than as an argument error.
            string[] action = parts[1].Split('=', 2);
            cues.Add(new Cue { time = t, order = cues.Count, kind = "press", target = action[0], value = action.Length == 2 ? action[1] : null });
            // No hold: the release comes on the next frame, a tap.
            float release = parts.Length == 3 ? t + hold : t + Engine.FrameTime;
            cues.Add(new Cue { time = release, order = cues.Count, kind = "release", target = action[0] });
        }

        // "x,y" is a stick value, "v" an axis value, none a button press.
        private static object PressValue(string value)
        {
            // Null means a button press; "0.5,-1" gives Vector2(0.5, -1); a value with three
            // parts, such as "1,2,3", goes whole to ParseValue and throws.
            if (value == null) return null;
            string[] xy = value.Split(',');
            if (xy.Length == 2) return new Vector2(ParseValue(xy[0]), ParseValue(xy[1]));
            return ParseValue(value);
        }

        /// <summary>
        /// Unlike ParseFloat, negative values pass, as stick and axis values need.
        /// </summary>
        private static float ParseValue(string s)
        {
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
                throw new ArgumentException($"--press value: '{s}' is not a number");
            return v;
        }

        /// <summary>
        /// The time ends at the first ':' and the value starts after the last '=', so the name may
        /// hold '=' but the value may not; "3:Volume Slider=0.8" sets "Volume Slider" to the string
        /// "0.8", which is not parsed here. The checks reject an empty time, name or value.
        /// </summary>
        private static void AddSet(List<Cue> cues, string spec)
        {
            int colon = spec.IndexOf(':');
            int eq = spec.LastIndexOf('=');
            if (colon <= 0 || eq <= colon + 1 || eq == spec.Length - 1)
                throw new ArgumentException($"--set needs T:ObjectName=VALUE, got '{spec}'");
            float t = ParseFloat(spec.Substring(0, colon), "--set time");
            cues.Add(new Cue { time = t, order = cues.Count, kind = "set", target = spec.Substring(colon + 1, eq - colon - 1), value = spec.Substring(eq + 1) });
        }

        /// <summary>
        /// Everything after the first ':' is the name, so "2:Panel/Apply" targets "Panel/Apply".
        /// </summary>
        private static void AddClick(List<Cue> cues, string spec)
        {
            int colon = spec.IndexOf(':');
            if (colon <= 0 || colon == spec.Length - 1)
                throw new ArgumentException($"--click needs T:ObjectName, got '{spec}'");
            float t = ParseFloat(spec.Substring(0, colon), "--click time");
            cues.Add(new Cue { time = t, order = cues.Count, kind = "click", target = spec.Substring(colon + 1) });
        }

        private static void Fire(Cue cue)
        {
            // Read before this frame's Step, so the printed frame is the one the input is applied
            // to.
            string at = Time.frameCount + "";
            switch (cue.kind)
            {
                case "press":
                {
                    int n = InputDriver.Press(cue.target, PressValue(cue.value));
                    Console.WriteLine($"[host] frame {at}: press {cue.target} ({n} action{(n == 1 ? "" : "s")} took it)");
                    break;
                }
                case "release":
                {
                    int n = InputDriver.Release(cue.target);
                    Console.WriteLine($"[host] frame {at}: release {cue.target} ({n} action{(n == 1 ? "" : "s")} took it)");
                    break;
                }
                case "set":
                {
                    // Find is checked first so a missing object is reported apart from a control
                    // that refused the value; SetValue isn't called when nothing is found.
                    bool found = UIDriver.Find(cue.target) != null;
                    bool taken = found && UIDriver.SetValue(cue.target, cue.value);
                    Console.WriteLine($"[host] frame {at}: set {cue.target}={cue.value}: " +
                        (!found ? "no such active object" : taken ? "set" : "no control took the value"));
                    break;
                }
                case "click":
                {
                    bool found = UIDriver.Find(cue.target) != null;
                    // An active UI object of that name wins over a context menu item of the same
                    // name; with neither, Click is still called and the message says no such
                    // active object.
                    if (!found && InvokeContextMenu(cue.target, out string on))
                    {
                        Console.WriteLine($"[host] frame {at}: click {cue.target}: context menu of {on}");
                        break;
                    }
                    bool taken = UIDriver.Click(cue.target);
                    Console.WriteLine($"[host] frame {at}: click {cue.target}: " +
                        (!found ? "no such active object" : taken ? "clicked" : "nothing took the click"));
                    break;
                }
            }
        }

        /// <summary>
        /// A [ContextMenu] item of that name on the first active script that has one, invoked as the
        /// editor's component menu would ("Spawn Rings In Target Box").
        /// </summary>
        private static bool InvokeContextMenu(string item, out string on)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            on = null;
            // Sorted by instance ID, so "first" means the lowest ID among active, enabled scripts;
            // the first matching item ends the search.
            foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.InstanceID))
            {
                if (!mb.isActiveAndEnabled)
                    continue;
                // Walks from the script's own type up to, but not including, MonoBehaviour;
                // DeclaredOnly shows each method once, on the type that declares it, so a
                // subclass's items are checked before its base's.
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (System.Reflection.MethodInfo m in t.GetMethods(flags | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        var menu = (ContextMenu)Attribute.GetCustomAttribute(m, typeof(ContextMenu));
                        // Matches the menu text exactly, and only for methods with no parameters,
                        // since Invoke is given no arguments.
                        if (menu == null || menu.menuItem != item || m.GetParameters().Length != 0)
                            continue;
                        on = mb.gameObject.name + " (" + mb.GetType().Name + ")";
                        // An exception thrown by the item is logged through Debug.LogException, so
                        // Print shows it as [Exception] and the run goes on; the item still counts
                        // as invoked.
                        try { m.Invoke(mb, null); }
                        catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
                        return true;
                    }
                }
            }
            return false;
        }

        private static void SetPref(string key, string value)
        {
            // Tried in this order: "3" and "-2" go to SetInt, "3.0" and "1e3" to SetFloat, "true"
            // to SetString.
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                PlayerPrefs.SetInt(key, i);
            else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                PlayerPrefs.SetFloat(key, f);
            else
                PlayerPrefs.SetString(key, value);
        }

        private static float ParseFloat(string s, string what)
        {
            // Any parse failure or negative value throws ArgumentException, which Run turns into
            // exit code 2.
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) || v < 0f)
                throw new ArgumentException($"{what}: '{s}' is not a number of seconds");
            return v;
        }

        private static void Print(string condition, string stackTrace, LogType type)
        {
            // Unknown LogType values fall back to their enum name in brackets.
            string tag = type switch
            {
                LogType.Log => "[Log]",
                LogType.Warning => "[Warning]",
                LogType.Error => "[Error]",
                LogType.Assert => "[Assert]",
                LogType.Exception => "[Exception]",
                _ => "[" + type + "]",
            };
            Console.WriteLine($"{tag} {condition}");
            // Stack traces print only for exceptions: the first six lines, trimmed, with blank
            // ones dropped, so fewer than six may appear.
            if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
            {
                foreach (string line in stackTrace.Split('\n').Take(6))
                    if (line.Trim().Length > 0)
                        Console.WriteLine("      " + line.Trim());
            }
        }
    }
}
