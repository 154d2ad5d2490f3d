/*
 * Turns script text into tasks on named threads and steps each thread once per frame, in the order
 * the threads were created. QueueScript collects function definitions and hands every other line
 * to Queue, which builds a task through CreateTask and appends it to its thread. Update runs the
 * threads from a copy of their list and drops threads whose queues have emptied. It also applies
 * any interrupt aimed at the thread that was running.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Neighbor
{
    // Runs blocking scripts: named threads of tasks, each thread one task at a time, all threads each frame.
    //
    // A script is lines of "<thread> <Command> <arguments>", split on white space. "@Name args" calls a
    // function at once; "function Name $a $b" up to a line "end" defines one, its body lines queued with the
    // arguments put in place of $a and $b. Blank lines and lines starting with '#' are skipped. Macros are
    // replaced word for word before a script is queued. A placement is "[x,y,z]" or "[x,y,z,ex,ey,ez]".
    public class BlockingManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it is null until a manager has woken, and after that it refers to the
        /// last one to wake.
        /// </summary>
        public static BlockingManager main;

        // Scripts queued when the manager wakes: the function definitions, such as GameOver.
        public TextAsset[] startupScripts;
        public bool verbose;

        public Dictionary<string, BlockingThread> threads = new Dictionary<string, BlockingThread>();
        public Dictionary<string, BlockingFunction> functions = new Dictionary<string, BlockingFunction>();

        /// <summary>
        /// Threads in creation order, which is the order Update steps them in. GetOrCreateThread
        /// adds to this list and to the threads dictionary together, and Update removes from both
        /// together.
        /// </summary>
        private List<BlockingThread> order = new List<BlockingThread>();
        private BlockingThread running;
        /// <summary>
        /// While a thread's Update runs, running holds that thread. An Interrupt aimed at it only
        /// sets interruptRunning, so the interrupt is applied after that step returns rather than
        /// in the middle of it.
        /// </summary>
        private bool interruptRunning;

        public IEnumerable<BlockingThread> orderedThreads
        {
            get { return order; }
        }

        void Awake()
        {
            main = this;
            // Replaces the shared list with an empty one each time a manager wakes.
            StateTask.deactivated = new List<GameObject>();
            foreach (TextAsset script in startupScripts)
            {
                QueueScript(script.text);
            }
        }

        void Update()
        {
            // Iterates a copy because finished threads are removed from order inside the loop.
            // Threads created during this pass are not in the copy and first run next frame.
            foreach (BlockingThread thread in order.ToList())
            {
                running = thread;
                thread.Update();
                running = null;
                if (interruptRunning)
                {
                    interruptRunning = false;
                    thread.Interrupt();
                }
                if (thread.isEmpty)
                {
                    threads.Remove(thread.name);
                    order.Remove(thread);
                }
            }
        }

        /// <summary>
        /// Each line is trimmed and read in turn. Between a "function Name args" line and a line
        /// that is exactly "end", lines go into the body instead of being queued, including any
        /// nested "function" line. A definition with no "end" is never registered. Example:
        /// "function Greet $who" makes a function named Greet with args ["$who"].
        /// </summary>
        public void QueueScript(string scriptText)
        {
            BlockingFunction function = null;
            foreach (string raw in scriptText.Split('\n'))
            {
                string line = raw.Trim();
                List<string> tokens = Tokenize(line);
                if (function != null)
                {
                    if (line == "end")
                    {
                        functions[function.name] = function;
                        function = null;
                    }
                    else if (line.Length > 0 && !line.StartsWith("#"))
                    {
                        function.body.Add(line);
                    }
                }
                else if (tokens.Count >= 2 && tokens[0] == "function")
                {
                    function = new BlockingFunction { name = tokens[1], args = tokens.Skip(2).ToList(), body = new List<string>() };
                }
                else
                {
                    Queue(line);
                }
            }
        }

        /// <summary>
        /// Example: "npc Sleep 2" queues a SleepTask on thread npc with args ["2"]. A line with
        /// fewer than two words, or with an unknown command, is logged as an error and dropped.
        /// Init runs before the task joins its thread's queue, and the thread is created if it does
        /// not exist yet.
        /// </summary>
        public void Queue(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            if (line.StartsWith("@"))
            {
                FunctionTask.Queue(line.Substring(1));
                return;
            }

            List<string> tokens = Tokenize(line);
            BlockingTask task = tokens.Count >= 2 ? CreateTask(tokens[1]) : null;
            if (task == null)
            {
                LogError("unknown command: " + line);
                return;
            }
            task.thread = tokens[0];
            task.cmd = tokens[1];
            task.args = tokens.Skip(2).ToList();
            task.raw = line;
            task.condition = string.Empty;
            task.Init();
            GetOrCreateThread(task.thread).queue.Add(task);
        }

        /// <summary>
        /// Matches the command word exactly, case included, and returns a new task each time.
        /// LogTime reuses LogTask with a setting, and Enable and Disable reuse StateTask with a
        /// setting. An unknown word gives null.
        /// </summary>
        static BlockingTask CreateTask(string cmd)
        {
            switch (cmd)
            {
                case "ExamineThing": return new ExamineThingTask();
                case "Fork": return new ForkTask();
                case "Semaphore": return new SemaphoreTask();
                case "Function": return new FunctionTask();
                case "Interact": return new InteractTask();
                case "Interrupt": return new InterruptTask();
                case "Listen": return new ListenTask();
                case "Log": return new LogTask();
                case "LogTime": return new LogTask { timestamp = true };
                case "Marker": return new MarkerTask();
                case "Message": return new MessageTask();
                case "Parent": return new ParentTask();
                case "Queue": return new QueueTask();
                case "Sleep": return new SleepTask();
                case "Wake": return new WakeTask();
                case "Enable": return new StateTask(1);
                case "Disable": return new StateTask(0);
                case "Sync": return new SyncTask();
                case "Tag": return new TagTask();
                case "Transform": return new TransformTask();
                case "Wait": return new WaitTask();
                default: return null;
            }
        }

        public BlockingThread GetOrCreateThread(string name)
        {
            BlockingThread thread;
            if (!threads.TryGetValue(name, out thread))
            {
                thread = new BlockingThread(name);
                threads[name] = thread;
                // New threads go to the end of the order, so they run after every existing thread.
                order.Add(thread);
            }
            return thread;
        }

        public void Interrupt()
        {
            // Goes through Interrupt(string) by name, so the running thread, if any, is deferred
            // the same way.
            foreach (BlockingThread thread in order.ToList())
            {
                Interrupt(thread.name);
            }
        }

        // The thread that is running the interrupt is stopped once its step is over.
        public void Interrupt(string thread)
        {
            BlockingThread target;
            if (!threads.TryGetValue(thread, out target))
            {
                return;
            }
            if (target == running)
            {
                interruptRunning = true;
            }
            else
            {
                target.Interrupt();
            }
        }

        // Lets a script fire an event: "<thread> Message <manager object> TriggerEvent <event>".
        public void TriggerEvent(string eventName)
        {
            EventManager.TriggerEvent(eventName);
        }

        /// <summary>
        /// Messages with verboseOnly are written only when verbose is set, and every message
        /// carries the [blocking] prefix.
        /// </summary>
        public void Log(string msg, bool verboseOnly = false)
        {
            if (!verboseOnly || verbose)
            {
                Debug.Log("[blocking] " + msg);
            }
        }

        public void LogError(string msg)
        {
            Debug.LogError("[blocking] " + msg);
        }

        public static Transform Find(string nameOrPath)
        {
            // Unity's GameObject.Find finds only active objects; null is returned when nothing
            // matches.
            GameObject go = GameObject.Find(nameOrPath);
            return go != null ? go.transform : null;
        }

        public static string GetAbsName(Transform t)
        {
            return TransformUtils.GetPath(t);
        }

        /// <summary>
        /// Each key is replaced wherever it appears as a substring, one macro after another in the
        /// dictionary's order, so text put in by one macro can be changed by a later one. Example:
        /// {"$door": "FrontDoor"} turns "npc Open $door" into "npc Open FrontDoor".
        /// </summary>
        public static string ApplyMacros(string text, Dictionary<string, string> macros)
        {
            foreach (KeyValuePair<string, string> macro in macros)
            {
                text = text.Replace(macro.Key, macro.Value);
            }
            return text;
        }

        public static List<string> Tokenize(string line)
        {
            // A null separator array splits on any white space and drops empty entries, so "npc
            // Sleep   2" gives three tokens and an empty line gives an empty list.
            return line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static bool IsPlacement(string token)
        {
            return token.StartsWith("[") && token.EndsWith("]");
        }

        public static BlockingPlacement ParsePlacement(string token)
        {
            // Strips the brackets and parses each comma-separated part with the invariant culture,
            // so '.' is the decimal mark whatever the locale. Any unreadable part gives null.
            string[] parts = token.Substring(1, token.Length - 2).Split(',');
            float[] values = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                {
                    return null;
                }
            }
            // Three numbers give a position with no rotation, and six add Euler angles in degrees;
            // any other count gives null. Example: "[1,0,2.5,0,90,0]" is position (1,0,2.5) turned
            // 90 degrees about y.
            if (values.Length == 3)
            {
                return new BlockingPlacement(new Vector3(values[0], values[1], values[2]), Quaternion.identity);
            }
            if (values.Length == 6)
            {
                return new BlockingPlacement(new Vector3(values[0], values[1], values[2]), Quaternion.Euler(values[3], values[4], values[5]));
            }
            return null;
        }
    }
}
