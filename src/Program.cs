using System;
using UnityEngine;

/// <summary>
/// The host's part and no more: hands the level builders to the engine stand-in, which builds the
/// level given as the first argument (0, the game, by default) and runs the commands read from
/// standard input, printing the screen as text.
/// </summary>
public static class Program {
	public static void Main (string[] args) {
		Engine.Run (Levels.builders, args.Length > 0 ? int.Parse (args[0]) : 0, Console.In, Console.Out);
	}
}
