// Stand-in of the Unity engine: the player loop, driven by commands typed to standard input
// (frames N, screen, click N, type N TEXT, slide N VALUE, key NAME, quit) or given to Player.Command.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Forms = System.Windows.Forms;

namespace UnityEngine
{
    public static class Player
    {
        internal class Control { public int number; public string kind, name, text; public Rect screen; }
        internal class Typed { public string command, text; public int number; public float value; }

        internal static List<Control> controls = new List<Control>();
        static List<Control> lastFrame = new List<Control>();
        // The input of the next frame, and of the frame now running.
        static List<Typed> pending = new List<Typed>();
        internal static List<Typed> inputs = new List<Typed>();
        static KeyCode key;
        static bool quit;

        // Reads commands from standard input until "quit" or its end, keeping open Windows Forms answering meanwhile.
        public static void Run()
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            while (!quit)
            {
                string line;
                while (!lines.TryTake(out line, 20))
                {
                    if (lines.IsCompleted) line = "quit";
                    if (line != null) break;
                    PumpForms();
                }
                Console.Write(Command(line));
            }
        }

        // Runs one command and gives back what it prints.
        public static string Command(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3);
            int number;
            switch (parts[0])
            {
                case "frames":
                    for (int i = int.Parse(parts[1]); i > 0; i--) Frame();
                    return string.Empty;
                case "screen":
                    StringBuilder sb = new StringBuilder();
                    foreach (Control c in lastFrame)
                        sb.AppendLine(c.number + " " + c.kind + (c.name == string.Empty ? string.Empty : " [" + c.name + "]") + " " + c.text);
                    return sb.ToString();
                case "click":
                case "type":
                case "slide":
                    number = int.Parse(parts[1]);
                    Typed t = new Typed { command = parts[0], number = number, text = parts.Length > 2 ? parts[2] : string.Empty };
                    if (parts[0] == "slide") t.value = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    pending.Add(t);
                    return string.Empty;
                case "key":
                    key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true);
                    return string.Empty;
                case "quit":
                    foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationQuit");
                    quit = true;
                    return string.Empty;
                default:
                    return "Unknown command: " + line + Environment.NewLine;
            }
        }

        static List<MonoBehaviour> Live()
        {
            return GameObject.All().SelectMany(go => go.components.ToList()).OfType<MonoBehaviour>().Where(b => b.enabled && b).ToList();
        }

        static void Frame()
        {
            Time.frameCount++;
            inputs = pending;
            pending = new List<Typed>();
            // A click puts the mouse on the middle of its control (y counted from the bottom).
            Control clicked = lastFrame.FirstOrDefault(c => inputs.Any(t => t.command == "click" && t.number == c.number));
            Input.mouseDown = Input.mouseUp = clicked != null;
            if (clicked != null && Camera.main != null)
                Input.mousePosition = new Vector3(clicked.screen.x + clicked.screen.width / 2, Camera.main.pixelHeight - clicked.screen.y - clicked.screen.height / 2);
            foreach (MonoBehaviour b in Live())
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in Live()) Call(b, "Update");
            // As in the engine, a click is two GUI events: the mouse goes down in a first pass and
            // comes up in a second one, which presses the control.
            if (clicked != null)
            {
                List<Typed> given = inputs;
                inputs = new List<Typed>();
                Input.mouseUp = false;
                OnGUI();
                inputs = given;
                Input.mouseDown = false;
                Input.mouseUp = true;
            }
            OnGUI();
            lastFrame = controls;
            key = KeyCode.None;
            PumpForms();
        }

        static void OnGUI()
        {
            controls = new List<Control>();
            // One event for the pass: a component that uses it takes it from those after it.
            Event.current = new Event { type = key != KeyCode.None ? EventType.KeyDown : EventType.Repaint, keyCode = key, mousePosition = new Vector2(Input.mousePosition.x, Camera.main == null ? 0 : Camera.main.pixelHeight - Input.mousePosition.y) };
            foreach (MonoBehaviour b in Live())
            {
                GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
                GUI.color = Color.white;
                GUI.enabled = true;
                GUI.offsets.Clear();
                Call(b, "OnGUI");
            }
        }

        static void PumpForms()
        {
            if (Forms.Application.OpenForms.Count > 0) Forms.Application.DoEvents();
        }

        // Calls the component's own message method, as the engine does; an exception is logged and the loop goes on.
        static void Call(MonoBehaviour b, string message)
        {
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(b, null); }
                catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
                return;
            }
        }
    }

    public enum SystemLanguage { English, German, Spanish, Unknown }

    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}
