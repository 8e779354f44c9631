// Small replacement of the DOTween tween library (own code, not DOTween's): the members the game's
// scripts call. An object of its own drives every tween by Time.deltaTime each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {

	public delegate T DOGetter<out T> ();
	public delegate void DOSetter<in T> (T pNewValue);

	public enum Ease {
		OutQuad,
		InOutSine,
		InCirc,
		InCubic
	}

	public enum LoopType {
		Restart,
		Yoyo
	}

	public enum LogBehaviour {
		ErrorsOnly
	}

	public static class DOTween {
		static TweenDriver driver;

		internal static List<Tween> tweens {
			get {
				if (!driver) {
					driver = new GameObject ("[DOTween]").AddComponent<TweenDriver> ();
					UnityEngine.Object.DontDestroyOnLoad (driver.gameObject);
				}
				return driver.tweens;
			}
		}

		/// <summary>
		/// This body is empty. DOTween's own Init applies the recycling, safe-mode and log settings
		/// and creates its driver, while this stub ignores all three and makes the driver when the
		/// first tween is created.
		/// </summary>
		public static void Init (bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) {
		}

		public static Tweener To (DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
			return new Tweener (duration, relative => {
				float from = getter (), to = relative ? from + endValue : endValue;
				return p => setter (from + (to - from) * p);
			});
		}

		public static Tweener To (DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) {
			return new Tweener (duration, relative => {
				Vector3 from = getter (), to = relative ? from + endValue : endValue;
				return p => setter (from + (to - from) * p);
			});
		}

		public static Sequence Sequence () {
			return new Sequence ();
		}
	}

	/// <summary>Plays from the frame after it is made; loops and Yoyo map the time on its timeline to a progress of 0 to 1.</summary>
	public class Tween {
		internal float duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool relative, started;
		internal Ease ease = Ease.OutQuad;
		internal int madeInFrame = Time.frameCount;

		internal Tween (float duration) {
			this.duration = duration;
			DOTween.tweens.Add (this);
		}

		/// <summary>The whole length, loops included; infinite for endless loops.</summary>
		public float Duration () {
			return loops < 0 ? float.PositiveInfinity : duration * loops;
		}

		/// <summary>Sets the tween to a time on its timeline; true when it is at the end.</summary>
		internal bool Goto (float time) {
			if (!started) {
				started = true;
				Begin ();
			}
			bool done = time >= Duration ();
			int loop = done ? loops - 1 : duration > 0f ? Mathf.FloorToInt (time / duration) : 0;
			float progress = done || duration <= 0f ? 1f : time / duration - loop;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) progress = 1f - progress;
			Apply (progress);
			return done;
		}

		internal virtual void Begin () {}
		internal virtual void Apply (float progress) {}
	}

	public class Tweener : Tween {
		Func<bool, Action<float>> begin;
		Action<float> set;

		internal Tweener (float duration, Func<bool, Action<float>> begin) : base (duration) {
			this.begin = begin;
		}

		/// <summary>Takes the start value now; relative, the end is the start plus the value.</summary>
		internal override void Begin () {
			set = begin (relative);
		}

		internal override void Apply (float progress) {
			set (Eased (progress));
		}

		float Eased (float t) {
			switch (ease) {
			case Ease.InOutSine: return (float)(1.0 - Math.Cos (Math.PI * t)) / 2f;
			case Ease.InCirc: return 1f - (float)Math.Sqrt (1f - t * t);
			case Ease.InCubic: return t * t * t;
			default: return 1f - (1f - t) * (1f - t);
			}
		}
	}

	/// <summary>Lays its tweens on one timeline and starts each when the timeline reaches it.</summary>
	public class Sequence : Tween {
		List<Tween> parts = new List<Tween> ();
		List<float> starts = new List<float> ();
		float lastStart;

		internal Sequence () : base (0f) {}

		public Sequence Append (Tween t) {
			return Insert (duration, t);
		}

		public Sequence Join (Tween t) {
			return Insert (lastStart, t);
		}

		public Sequence Insert (float atPosition, Tween t) {
			DOTween.tweens.Remove (t);
			parts.Add (t);
			starts.Add (atPosition);
			lastStart = atPosition;
			duration = Math.Max (duration, atPosition + t.Duration ());
			return this;
		}

		internal override void Apply (float progress) {
			for (int i = 0; i < parts.Count; i++) {
				float local = progress * duration - starts[i];
				if (local >= 0f || parts[i].started) parts[i].Goto (Math.Max (local, 0f));
			}
		}
	}

	public static class TweenSettingsExtensions {
		public static T SetRelative<T> (this T t) where T : Tween {
			t.relative = true;
			return t;
		}

		/// <summary>-1 loops for ever.</summary>
		public static T SetLoops<T> (this T t, int loops, LoopType loopType) where T : Tween {
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetEase<T> (this T t, Ease ease) where T : Tween {
			t.ease = ease;
			return t;
		}
	}

	public static class ShortcutExtensions {
		public static Tweener DOMove (this Transform target, Vector3 endValue, float duration) {
			return DOTween.To (() => target.position, x => target.position = x, endValue, duration);
		}

		public static Tweener DOMoveX (this Transform target, float endValue, float duration) {
			return DOTween.To (() => target.position.x, x => target.position = new Vector3 (x, target.position.y, target.position.z), endValue, duration);
		}

		public static Tweener DOMoveY (this Transform target, float endValue, float duration) {
			return DOTween.To (() => target.position.y, y => target.position = new Vector3 (target.position.x, y, target.position.z), endValue, duration);
		}

		public static Tweener DOLocalMoveY (this Transform target, float endValue, float duration) {
			return DOTween.To (() => target.localPosition.y, y => target.localPosition.y = y, endValue, duration);
		}

		public static Tweener DORotate (this Transform target, Vector3 endValue, float duration) {
			return DOTween.To (() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration);
		}

		public static Tweener DOScale (this Transform target, float endValue, float duration) {
			return DOTween.To (() => target.localScale, x => target.localScale = x, Vector3.one * endValue, duration);
		}

		public static Tweener DOScaleX (this Transform target, float endValue, float duration) {
			return DOTween.To (() => target.localScale.x, x => target.localScale.x = x, endValue, duration);
		}

		public static Tweener DOScaleY (this Transform target, float endValue, float duration) {
			return DOTween.To (() => target.localScale.y, y => target.localScale.y = y, endValue, duration);
		}

		public static Tweener DOFade (this SpriteRenderer target, float endValue, float duration) {
			return DOTween.To (() => target.color.a, a => target.color.a = a, endValue, duration);
		}

		public static Tweener DOFade (this Text target, float endValue, float duration) {
			return DOTween.To (() => target.color.a, a => target.color.a = a, endValue, duration);
		}
	}

	/// <summary>The object that drives the tweens; it survives a level load.</summary>
	public class TweenDriver : MonoBehaviour {
		internal List<Tween> tweens = new List<Tween> ();

		void Update () {
			foreach (Tween t in tweens.ToArray ()) {
				if (t.madeInFrame == Time.frameCount) continue;
				t.elapsed += Time.deltaTime;
				if (t.Goto (t.elapsed)) tweens.Remove (t);
			}
		}
	}
}
