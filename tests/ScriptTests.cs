/*
 * Checks single scripts in a running game: the camera size, the story's cursor, sound and splash
 * fades, its captions, and the two sound helpers. Each test starts level 0 with Play.Game, then
 * drives it with commands, Engine.Frames or direct calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests {
	[Fact]
	public void TheMainCameraShowsMaxPixelHeightAtPPU () {
		Play.Game ("wait 0.02");
		Assert.Equal (10.7f, Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void StoryHidesAndLocksTheCursorFadesInTheSoundAndOutTheSplashAndEscapeFreesTheCursor () {
		// A tenth of a second in, the volume has barely faded in. It reaches the maximum within
		// 2.5 s more, when the splash is fully transparent.
		Play.Game ("wait 0.1");
		Assert.False (Cursor.visible);
		Assert.Equal (CursorLockMode.Locked, Cursor.lockState);
		Assert.InRange (AudioListener.volume, 0f, 0.1f);
		Play.Then ("wait 2.5");
		Assert.Equal (Story.entity.maxVolume, AudioListener.volume);
		Assert.Equal (0f, Story.entity.splashScreen.color.a);
		Play.Then ("esc");
		Assert.True (Cursor.visible);
		Assert.Equal (CursorLockMode.None, Cursor.lockState);
	}

	[Fact]
	public void StoryPlaysEachCaptionOfTheEventInTurnAndLogsAnUnknownEvent () {
		Play.Game ("wait 0.1", "send Story StartSequenceByEventName intro", "wait 7", "send Story StartSequenceByEventName outro");
		// Each caption is written, then cleared to an empty line, because a Text shows nothing
		// once it is inactive or at alpha 0.
		var captions = Play.Screen.Split ('\n').Where (l => l.Contains (" story:")).Select (l => l.Substring (l.IndexOf (':') + 1).Trim ());
		Assert.Equal (new[] { Story.entity.dialogues[0].name, "", Story.entity.dialogues[1].name, "" }, captions);
		Assert.Equal (0f, Story.entity.dialogues[1].fadeTime);
		Assert.EndsWith ("log: Sequence with eventName outro not found", Play.Screen.Trim ());
	}

	[Fact]
	public void Play2DRemovesItsSoundAfterLengthOverPitch () {
		Play.Game ("wait 1");
		Aud.Play2D (StarMap.entity.cashClip, 0.4f, 0.5f);
		Assert.EndsWith ("sound: cashClip", Play.Screen.Trim ());
		// The sound object is still found after 29 frames and gone after 31, so Destroy took it
		// out only after its delay.
		Engine.Frames (29);
		Assert.NotNull (GameObject.Find ("OneTimeSount"));
		Engine.Frames (2);
		Assert.Null (GameObject.Find ("OneTimeSount"));
	}

	[Fact]
	public void CreateSource2DLoopsTheClipAtTheVolume () {
		Play.Game ("wait 0.1");
		AudioSource source = Aud.CreateSource2D (StarMap.entity.walkingClip, 0.3f);
		Engine.Frames (60);
		Assert.Equal (StarMap.entity.walkingClip, source.clip);
		Assert.Equal (0.3f, source.volume);
		Assert.True (source.loop && source.isPlaying);
		Assert.Contains ("sound: walkingClip", Play.Screen);
	}
}
