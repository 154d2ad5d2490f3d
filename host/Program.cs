// The start: registers the scenes, loads "Main" (or the scene named on the command line, alone, as pressing
// play in it would) and runs frames on the commands typed on standard input; it quits at the end of input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Seconds per frame, used only to turn durations into frame counts: a click holds the
        /// button for 0.1 / 0.02 = 5 frames.
        /// </summary>
        const float Frame = 0.02f;

        public static int Main(string[] args)
        {
            string scene = "Main";
            string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "anthology", "playerprefs.txt");
            // "--prefs" followed by a value sets the prefs file, and any other argument becomes
            // the scene name, so the last one wins. A trailing "--prefs" with nothing after it is
            // taken as a scene name.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
                else scene = args[i];
            }
            // GetFullPath comes first because GetDirectoryName of a bare name like "prefs.txt" is
            // empty, and CreateDirectory rejects an empty path.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));

            Engine.Reset(Environment.TickCount);
            Engine.Echo = true;
            Assets.PrefsFile(prefs);
            Scenes.Register();
            SceneManager.LoadScene(scene);
            // One frame runs after the load, before any command is read.
            Engine.Step();

            string line;
            // The loop ends on a quit request or when ReadLine returns null at the end of input.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // A null separator splits on any whitespace, and RemoveEmptyEntries drops the
                // gaps, so "click  1   2" gives three words. Blank lines and lines starting with #
                // are skipped.
                string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || w[0].StartsWith("#")) continue;
                Console.WriteLine("> " + string.Join(" ", w));
                // A missing argument throws IndexOutOfRangeException, an unparsable number
                // FormatException, and an unknown key name ArgumentException. Only these three are
                // reported and the loop goes on; any other exception leaves Main.
                try
                {
                    if (!Run(w)) Console.WriteLine("unknown command: " + w[0]);
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    Console.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
                }
            }
            return 0;
        }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same under any locale.
        /// </summary>
        static float N(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        /// <summary>
        /// Reads an optional finger index at position at, defaulting to finger 0 when the command
        /// is shorter.
        /// </summary>
        static int Finger(string[] w, int at) { return w.Length > at ? int.Parse(w[at], CultureInfo.InvariantCulture) : 0; }

        static void Frames(int n)
        {
            // Stops early once a quit is requested, so a long "frames" run does not outlast
            // "quit".
            for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
        }

        /// <summary>
        /// Returns false only for an unknown command word. Each input command sets device state and
        /// then steps a frame so the scene sees the change.
        /// </summary>
        public static bool Run(string[] w)
        {
            switch (w[0])
            {
                case "wait": Engine.Run(N(w[1])); break;
                case "frames": Frames(int.Parse(w[1], CultureInfo.InvariantCulture)); break;
                case "mouse": Devices.SetMouse(N(w[1]), N(w[2])); Frames(1); break;
                case "press": Devices.SetButton(int.Parse(w[1], CultureInfo.InvariantCulture), true); Frames(1); break;
                case "release": Devices.SetButton(int.Parse(w[1], CultureInfo.InvariantCulture), false); Frames(1); break;
                case "click":
                    Devices.SetMouse(N(w[1]), N(w[2]));
                    Devices.SetButton(0, true);
                    Frames((int)Math.Round(0.1 / Frame)); // a quick tap lasts about a tenth of a second
                    Devices.SetButton(0, false);
                    Frames(1);
                    break;
                case "drag":
                    {
                        float x1 = N(w[1]), y1 = N(w[2]), x2 = N(w[3]), y2 = N(w[4]);
                        // The fifth word is the drag's length in seconds: 0.5 gives 25 steps, and
                        // anything under 0.01 still gives 1.
                        int steps = Math.Max(1, (int)Math.Round(N(w[5]) / Frame));
                        Devices.SetMouse(x1, y1);
                        Devices.SetButton(0, true);
                        Frames(1);
                        for (int i = 1; i <= steps; i++)
                        {
                            // Linear steps from start to end, with the last step exactly on the
                            // end point: x1=0, x2=1, steps=4 gives 0.25, 0.5, 0.75, 1.
                            Devices.SetMouse(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
                            Frames(1);
                        }
                        Devices.SetButton(0, false);
                        Frames(1);
                        break;
                    }
                case "touch":
                // "touch" and "move" do the same thing: position, then an optional finger as the
                // third argument.
                case "move": Devices.SetTouch(Finger(w, 3), N(w[1]), N(w[2])); Frames(1); break;
                case "lift": Devices.LiftTouch(Finger(w, 1)); Frames(1); break;
                // A tap: the key is down for one frame, and its release is seen only in the next
                // frame that a later command steps.
                case "key":
                    Devices.SetKey(Key(w[1]), true);
                    Frames(1);
                    Devices.SetKey(Key(w[1]), false);
                    break;
                case "hold": Devices.SetKey(Key(w[1]), true); Frames(1); break;
                case "let": Devices.SetKey(Key(w[1]), false); Frames(1); break;
                case "tilt": Devices.SetAcceleration(new Vector3(N(w[1]), N(w[2]), N(w[3]))); Frames(1); break;
                case "screen": Console.WriteLine(StandIn.Screen.Describe()); break;
                case "prefs": Console.WriteLine(Engine.Prefs()); break;
                case "load": SceneManager.LoadScene(w[1]); Frames(1); break;
                case "quit": Engine.QuitRequested = true; break;
                default: return false;
            }
            return true;
        }

        /// <summary>
        /// Key names are matched case-insensitively against KeyCode, so "space" and "Space" both
        /// work.
        /// </summary>
        static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
    }
}
