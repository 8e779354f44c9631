using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Runs a level as the program does, on the same commands, and keeps its screen.</summary>
static class Play {
	public const string AtMap = "right 1\nwait 1";
	public const string DestinationSet = AtMap + "\nspace\nspace\nesc";
	public const string Landed = DestinationSet + "\nright 1\nwait 1\nspace\nwait 9";
	public const string AtLeader = Landed + "\nleft 3.5\nwait 1\nspace\nwait 5";
	static StringWriter screen;

	public static string Screen { get { return screen.ToString (); } }

	public static void Level (int level, string commands) {
		screen = new StringWriter ();
		Engine.Run (Levels.builders, level, new StringReader (commands), screen);
	}

	public static void Game (params string[] commands) {
		Level (0, string.Join ("\n", commands));
	}

	public static void Then (params string[] commands) {
		foreach (string c in commands.SelectMany (c => c.Split ('\n'))) Engine.Command (c);
	}

	/// <summary>The arrows for the first star's greeting, each turned by the given number of places.</summary>
	public static string[] Greeting (int turn) {
		return StarMap.entity.stars[0].rituals[0].sequence.Select (g => new[] { "up", "down", "left", "right" }[(g + turn) % 4]).ToArray ();
	}

	public static void Near (Vector3 expected, Vector3 actual) {
		Assert.True ((expected - actual).magnitude < 0.01f, expected + " is not " + actual);
	}

	public static Transform Find (string name) {
		return GameObject.Find (name).transform;
	}
}
