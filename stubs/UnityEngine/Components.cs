// Plain stand-in of the game engine (not the engine itself): physics bodies and colliders, the
// animator, sprites, camera, sound, time, input and the other engine services the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float drag;
		internal Vector2 force;

		public void AddForce (Vector2 force) {
			this.force += force;
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2 (1f, 1f);
	}

	public class Animator : Behaviour {
		Dictionary<string, int> integers = new Dictionary<string, int> ();
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		/// <summary>
		/// This stub stores any name, and a name never set reads 0 or false. Unity's Animator keeps
		/// only the parameters its controller defines and warns on other names.
		/// </summary>
		public void SetInteger (string name, int value) { integers[name] = value; }
		public void SetBool (string name, bool value) { bools[name] = value; }
		public int GetInteger (string name) { return integers.GetValueOrDefault (name); }
		public bool GetBool (string name) { return bools.GetValueOrDefault (name); }

		internal override Component CloneTo (GameObject go) {
			Animator a = (Animator)base.CloneTo (go);
			a.integers = new Dictionary<string, int> (integers);
			a.bools = new Dictionary<string, bool> (bools);
			return a;
		}
	}

	public class SpriteRenderer : Component {
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		/// <summary>
		/// This stub returns the first active camera in object order, with no tag check. Unity's
		/// main is the enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Engine.objects.Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c && c.gameObject.activeInHierarchy); } }
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public enum CursorLockMode {
		None,
		Locked,
		Confined
	}

	public static class Cursor {
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class AudioClip : Object {
		public float length { get; private set; }

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Play writes the clip's name on the screen; it plays for length / pitch, or for ever when looping.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		float playedAt = -1f;

		public void Play () {
			playedAt = Time.time;
			Engine.Print ("sound: " + clip?.name);
		}

		public bool isPlaying { get { return playedAt >= 0f && clip != null && (loop || Time.time - playedAt < clip.length / pitch); } }
	}

	public static class Time {
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Fixed at 1/60 s here, so every frame advances time equally. Unity's deltaTime varies per
		/// frame and with timeScale.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return frameCount / 60f; } }
		public static float realtimeSinceStartup { get { return time; } }
	}

	public enum KeyCode {
		None,
		Escape
	}

	/// <summary>Axes and buttons as the start's commands set them; downs last one frame.</summary>
	public static class Input {
		internal static Dictionary<string, float> axes = new Dictionary<string, float> ();
		internal static HashSet<string> buttonsDown = new HashSet<string> ();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();

		/// <summary>
		/// This stub returns the set value at once. Unity's GetAxis smooths toward the input, and
		/// only GetAxisRaw jumps straight to it.
		/// </summary>
		public static float GetAxis (string axisName) { return axes.GetValueOrDefault (axisName); }
		public static float GetAxisRaw (string axisName) { return axes.GetValueOrDefault (axisName); }
		public static bool GetButtonDown (string buttonName) { return buttonsDown.Contains (buttonName); }
		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains (key); }
		public static void SetAxis (string axisName, float value) { axes[axisName] = value; }
	}

	public static class Debug {
		public static void Log (object message) {
			Engine.Print ("log: " + message);
		}
	}

	public static class Application {
		public static void LoadLevel (int index) {
			SceneManagement.SceneManager.LoadScene (index);
		}
	}

	public static class RectTransformUtility {
		/// <summary>Pixels from the screen's lower left corner for an orthographic camera.</summary>
		public static Vector2 WorldToScreenPoint (Camera cam, Vector3 worldPoint) {
			float pixelsPerUnit = Screen.height / (2f * cam.orthographicSize);
			Vector3 offset = worldPoint - cam.transform.position;
			return new Vector2 (Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit);
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) {}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		public RangeAttribute (float min, float max) {}
	}
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		/// <summary>The level is built anew at the end of the frame.</summary>
		public static void LoadScene (int sceneBuildIndex) {
			Engine.levelToLoad = sceneBuildIndex;
		}
	}
}
