// Plain stand-in of the engine's UI (not the engine itself): graphics with a colour and a cross
// fade, texts shown on the text screen, images.
namespace UnityEngine.UI {

	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		float fadeFrom, fadeTo, fadeStart, fadeDuration;
		bool fading;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>Moves the alpha to the target over the duration; at once for 0.</summary>
		public void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale) {
			fadeFrom = color.a;
			fadeTo = alpha;
			fadeStart = Time.time;
			fadeDuration = duration;
			fading = true;
			Update ();
		}

		protected void Update () {
			if (!fading) return;
			float progress = fadeDuration > 0f ? Mathf.Clamp ((Time.time - fadeStart) / fadeDuration, 0f, 1f) : 1f;
			color.a = fadeFrom + (fadeTo - fadeFrom) * progress;
			fading = progress < 1f;
		}
	}

	/// <summary>What it shows (its text while active and not fully transparent) goes on the screen when it changes.</summary>
	public class Text : Graphic {
		public string text = string.Empty;
		internal string shown = string.Empty;

		internal string visible { get { return gameObject.activeInHierarchy && color.a > 0f ? text : string.Empty; } }
	}

	public class Image : Graphic {
	}
}
