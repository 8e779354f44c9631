// Plain stand-in of the game engine's host (not the engine itself): loads a level through the
// builder the start hands it, runs the frame loop on text commands and prints the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine {

	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<MonoBehaviour> scripts = new List<MonoBehaviour> ();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>> ();
		internal static int levelToLoad = -1;
		static Action[] levels;
		static TextWriter output;
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Starts anew with the given level, then runs each command line of the input.</summary>
		public static void Run (Action[] levelBuilders, int level, TextReader input, TextWriter screen) {
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			foreach (GameObject o in objects) o.destroyed = true;
			objects.Clear ();
			scripts.Clear ();
			destroys.Clear ();
			touching.Clear ();
			Input.axes.Clear ();
			Time.frameCount = 0;
			Random.InitState (0);
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			AudioListener.volume = 1f;
			levels = levelBuilders;
			output = screen;
			levels[level] ();
			for (string line; (line = input.ReadLine ()) != null;) Command (line.Trim ());
		}

		public static void Command (string line) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			float seconds = words.Length > 1 && float.TryParse (words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 0f;
			int frames = Math.Max (1, (int)Math.Round (seconds * 60f));
			switch (words[0]) {
			case "left": case "right": case "up": case "down":
				string axis = words[0] == "left" || words[0] == "right" ? "Horizontal" : "Vertical";
				Input.SetAxis (axis, words[0] == "left" || words[0] == "down" ? -1f : 1f);
				Frames (frames);
				Input.SetAxis (axis, 0f);
				Frames (1);
				break;
			case "space":
				Input.buttonsDown.Add ("Confirm");
				Frames (1);
				break;
			case "esc":
				Input.buttonsDown.Add ("Back");
				Input.keysDown.Add (KeyCode.Escape);
				Frames (1);
				break;
			case "wait":
				Frames ((int)Math.Round (seconds * 60f));
				break;
			case "send" when words.Length > 2:
				Send (words[1], words[2], words.Length > 3 ? string.Join (" ", words.Skip (3)) : null);
				break;
			case "show":
				Show (line.Substring (4).Trim ());
				break;
			default:
				Print ("unknown command: " + line);
				break;
			}
		}

		/// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, destroys, level load, screen.</summary>
		public static void Frames (int count) {
			for (int i = 0; i < count; i++) {
				Time.frameCount++;
				foreach (MonoBehaviour b in Running ().Where (b => !b.started)) {
					b.Wake ();
					b.started = true;
					Send (b, "Start");
				}
				// FixedUpdate runs exactly once a frame here. Unity runs it zero or more times per
				// frame on its fixed timestep.
				foreach (MonoBehaviour b in Running ()) Send (b, "FixedUpdate");
				Physics ();
				foreach (MonoBehaviour b in Running ()) Send (b, "Update");
				foreach (MonoBehaviour b in Running ()) {
					foreach (Routine r in b.routines.ToArray ()) {
						if (b.routines.Contains (r) && Time.frameCount >= r.wakeFrame && Time.time >= r.wakeTime - 0.0001f) r.Step (b);
					}
				}
				foreach (var d in destroys.Where (d => Time.time >= d.Value - 0.0001f).ToArray ()) {
					destroys.Remove (d);
					if (d.Key is GameObject go) Remove (go);
				}
				if (levelToLoad >= 0) {
					foreach (GameObject o in objects.Where (o => o.transform.parent == null && !o.keep).ToArray ()) Remove (o);
					int level = levelToLoad;
					levelToLoad = -1;
					levels[level] ();
				}
				Input.buttonsDown.Clear ();
				Input.keysDown.Clear ();
				foreach (Text t in scripts.OfType<Text> ()) {
					if (t.visible == t.shown) continue;
					t.shown = t.visible;
					Print (t.name + ": " + t.shown.Replace ("\n", " | "));
				}
			}
		}

		internal static void Print (string line) {
			output?.WriteLine (Time.time.ToString ("0.00") + " " + line);
		}

		static MonoBehaviour[] Running () {
			return scripts.Where (b => b.enabled && b.gameObject.activeInHierarchy).ToArray ();
		}

		static void Remove (GameObject go) {
			foreach (Transform child in go.transform.children.ToArray ()) Remove (child.gameObject);
			go.transform.parent = null;
			go.destroyed = true;
			objects.Remove (go);
			scripts.RemoveAll (b => b.gameObject == go);
		}

		/// <summary>Calls a script's message method, whatever its access, as the engine does.</summary>
		internal static void Send (MonoBehaviour b, string message, params object[] args) {
			if (!b) return;
			Type type = b.GetType ();
			if (!messages.TryGetValue ((type, message), out MethodInfo m)) {
				messages[(type, message)] = m = type.GetMethod (message, Flags);
			}
			m?.Invoke (b, args);
		}

		/// <summary>Bodies move by velocity, force and drag; box overlaps with triggers send the trigger messages to both objects.</summary>
		static void Physics () {
			float dt = Time.deltaTime;
			List<GameObject> active = objects.Where (o => o.activeInHierarchy).ToList ();
			List<BoxCollider2D> triggers = active.SelectMany (o => o.components.OfType<BoxCollider2D> ()).Where (c => c.isTrigger).ToList ();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)> ();
			foreach (Rigidbody2D body in active.Select (o => o.GetComponent<Rigidbody2D> ()).Where (r => r != null)) {
				// No gravity acts here. Unity's 2D bodies fall under gravity unless their gravity
				// scale is 0.
				body.velocity = (body.velocity + body.force * dt) * (1f / (1f + body.drag * dt));
				body.force = new Vector2 (0f, 0f);
				body.transform.position += (Vector3)(body.velocity * dt);
				BoxCollider2D own = body.GetComponent<BoxCollider2D> ();
				if (own == null) continue;
				// Bodies are tested only against colliders marked as triggers and never block one
				// another. Unity's solid 2D colliders push bodies apart.
				foreach (BoxCollider2D trigger in triggers.Where (c => c != own)) {
					Vector3 d = trigger.transform.position - own.transform.position;
					if (Math.Abs (d.x) * 2f < own.size.x + trigger.size.x && Math.Abs (d.y) * 2f < own.size.y + trigger.size.y) now.Add ((own, trigger));
				}
			}
			foreach (var pair in now) Touch (pair, touching.Contains (pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var pair in touching.Where (p => !now.Contains (p))) Touch (pair, "OnTriggerExit2D");
			touching = now;
		}

		static void Touch ((Collider2D body, Collider2D trigger) pair, string message) {
			foreach (MonoBehaviour b in pair.body.gameObject.components.OfType<MonoBehaviour> ().ToArray ()) Send (b, message, pair.trigger);
			foreach (MonoBehaviour b in pair.trigger.gameObject.components.OfType<MonoBehaviour> ().ToArray ()) Send (b, message, pair.body);
		}

		/// <summary>Calls a public method of a component on the named object, as the engine's event wiring would.</summary>
		static void Send (string objectName, string method, string argument) {
			GameObject go = GameObject.Find (objectName);
			int count = argument == null ? 0 : 1;
			foreach (Component c in go?.components ?? new List<Component> ()) {
				MethodInfo m = c.GetType ().GetMethods ().FirstOrDefault (i => i.Name == method && i.GetParameters ().Length == count);
				if (m == null) continue;
				m.Invoke (c, count == 0 ? null : new[] { Convert.ChangeType (argument, m.GetParameters ()[0].ParameterType, CultureInfo.InvariantCulture) });
				return;
			}
			Print ("send: no " + method + " on " + objectName);
		}

		/// <summary>An object's components with their public fields and properties and its children; without a name the time, cursor and volume.</summary>
		static void Show (string objectName) {
			if (objectName.Length == 0) {
				Print ("show: cursor visible " + Cursor.visible + ", " + Cursor.lockState + ", volume " + AudioListener.volume);
				return;
			}
			GameObject go = GameObject.Find (objectName);
			if (go == null) {
				Print ("show: no " + objectName);
				return;
			}
			Print ("show: " + objectName + (go.activeInHierarchy ? "" : " (inactive)"));
			foreach (Component c in go.components) {
				IEnumerable<string> members = c.GetType ().GetMembers (BindingFlags.Instance | BindingFlags.Public)
					.Where (m => m.DeclaringType != typeof (Component) && m.DeclaringType != typeof (Object))
					.Select (m => m is FieldInfo f ? f.Name + "=" + Format (f.GetValue (c))
						: m is PropertyInfo p && p.GetIndexParameters ().Length == 0 ? p.Name + "=" + Format (p.GetValue (c)) : null)
					.Where (m => m != null);
				output.WriteLine ("  " + c.GetType ().Name + ": " + string.Join (", ", members));
			}
			output.WriteLine ("  children: " + string.Join (", ", go.transform.children.Select (t => t.name)));
		}

		static string Format (object value) {
			if (value is Object o) return o ? o.name : "null";
			if (value is ICollection list && !(value is string)) return "[" + list.Count + "]";
			return value == null ? "null" : Convert.ToString (value, CultureInfo.InvariantCulture);
		}
	}
}
