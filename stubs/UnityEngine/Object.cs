// Plain stand-in of the game engine (not the engine itself): objects, components and the
// transform hierarchy, with the members that the game's scripts, its start and its tests call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool (Object o) {
			return o != null && !(o is Component c ? c.gameObject : o).destroyed;
		}

		/// <summary>A clone of the object with its components and children; behaviours on it get Awake.</summary>
		public static GameObject Instantiate (GameObject original) {
			GameObject copy = original.Copy (null);
			foreach (MonoBehaviour b in copy.GetComponentsInChildren<MonoBehaviour> ()) b.Wake ();
			return copy;
		}

		/// <summary>Taken out at the end of the frame, or when the delay is over.</summary>
		public static void Destroy (Object obj, float seconds = 0f) {
			if (obj) Engine.destroys.Add (new KeyValuePair<Object, float> (obj, Time.time + seconds));
		}

		public static void DontDestroyOnLoad (Object obj) {
			((GameObject)obj).keep = true;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		internal bool keep;
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject (string name) {
			this.name = name;
			components.Add (new Transform { gameObject = this });
			Engine.objects.Add (this);
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		/// <summary>A Transform type (a RectTransform, added first) replaces the object's transform; a behaviour gets Awake at once on an active object.</summary>
		public T AddComponent<T> () where T : Component, new () {
			T c = new T { gameObject = this };
			if (c is Transform) components[0] = c;
			else components.Add (c);
			if (c is MonoBehaviour b) {
				Engine.scripts.Add (b);
				if (activeInHierarchy) b.Wake ();
			}
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>The components of this object and its active descendants, when this one is active.</summary>
		public T[] GetComponentsInChildren<T> () {
			List<T> found = new List<T> ();
			if (activeInHierarchy) Collect (found);
			return found.ToArray ();
		}

		void Collect<T> (List<T> found) {
			if (!activeSelf) return;
			found.AddRange (components.OfType<T> ());
			foreach (Transform child in transform.children) child.gameObject.Collect (found);
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		internal GameObject Copy (Transform parent) {
			GameObject copy = new GameObject (name + (parent == null ? "(Clone)" : ""));
			copy.activeSelf = activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			foreach (Component c in components.Skip (1)) {
				Component clone = c.CloneTo (copy);
				copy.components.Add (clone);
				if (clone is MonoBehaviour b) Engine.scripts.Add (b);
			}
			foreach (Transform child in transform.children) child.gameObject.Copy (copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		internal virtual Component CloneTo (GameObject go) {
			Component c = (Component)MemberwiseClone ();
			c.gameObject = go;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<Routine> routines = new List<Routine> ();

		internal void Wake () {
			if (awoken) return;
			awoken = true;
			Engine.Send (this, "Awake");
		}

		/// <summary>Runs the routine to its first yield at once; the frame loop resumes it when it is due.</summary>
		public void StartCoroutine (IEnumerator routine) {
			Routine r = new Routine { routine = routine };
			routines.Add (r);
			r.Step (this);
		}

		public void StopAllCoroutines () {
			routines.Clear ();
		}

		internal override Component CloneTo (GameObject go) {
			MonoBehaviour b = (MonoBehaviour)base.CloneTo (go);
			b.awoken = b.started = false;
			b.routines = new List<Routine> ();
			return b;
		}
	}

	internal class Routine {
		internal IEnumerator routine;
		internal int wakeFrame;
		internal float wakeTime;

		internal void Step (MonoBehaviour owner) {
			if (!routine.MoveNext ()) {
				owner.routines.Remove (this);
				return;
			}
			wakeFrame = Time.frameCount + 1;
			wakeTime = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>The world position is the parent's plus the local one; a new parent keeps the world position.</summary>
	public class Transform : Component {
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = world;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
}
