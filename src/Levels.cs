/*
 * Builds each level in code. It creates the level's objects, adds their components and fills the
 * fields the scripts read, all before any script runs: the engine calls a builder at startup or at
 * the end of a frame and sends Start only on the next frame. The game level wires one Story, one
 * StarMap, a Writer and the player's Movement to shared scene objects. Many of those objects are
 * made early and handed to StarMap later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene files would hold: each level's objects with their components, the fields set as
/// the inspector would. Level 0 is the game, level 1 the tween examples and the ship mover.
/// </summary>
public static class Levels {
	/// <summary>
	/// The index is the level number. Engine.Run calls builders[level] before the first frame, and
	/// a pending SceneManager.LoadScene index calls one at the end of a frame, so reordering this
	/// array renumbers the levels.
	/// </summary>
	public static readonly Action[] builders = { Game, Examples };

	public static void Game () {
		// The listener starts silent; Story fades it in to its maxVolume.
		AudioListener.volume = 0f;
		// At z -10 the camera is behind everything made here at z 0. The stub's world-to-screen
		// mapping uses only the camera's x and y, so with the camera at (0, 0), world (0, 0) lands
		// at the centre of the screen.
		GameObject cam = Make ("Main Camera", null, 0f, 0f);
		cam.transform.position = new Vector3 (0f, 0f, -10f);
		cam.AddComponent<Camera> ();
		cam.AddComponent<CameraUtils> ();

		RectTransform canvas = new GameObject ("canvas").AddComponent<RectTransform> ();
		canvas.sizeDelta = new Vector2 (Screen.width, Screen.height);
		Text message = Ui<Text> ("message", canvas);
		Text description = Ui<Text> ("description", canvas);
		Text toasters = Ui<Text> ("toasters", canvas);
		toasters.text = "0";
		Text storyText = Ui<Text> ("story", canvas);
		Image splash = Ui<Image> ("splash", canvas);
		Image blackScreen = Ui<Image> ("black screen", canvas);
		blackScreen.color = new Color (0f, 0f, 0f, 0f);

		Story story = new GameObject ("Story").AddComponent<Story> ();
		story.storyText = storyText;
		story.statsText = Ui<Text> ("stats", canvas);
		story.helpText = Ui<Text> ("help", canvas);
		story.splashScreen = splash;
		story.blackScreen = blackScreen;
		story.splashFadeOutStart = 1f;
		story.splashFadeOutDuration = 1f;
		story.dialogues = new[] {
			new Story.Dialogue { name = "You sell toasters from star to star.", fadeTime = 0.5f, eventName = "intro", timeToEnd = 2f },
			new Story.Dialogue { name = "Greet each leader the way its people do.", timeToStart = 0.5f, timeToEnd = 2f, end = true }
		};

		GameObject ship = Make ("ship", null, 0f, 0f);
		// Shake keeps the local position it has at Start and jitters around it. The ship and the
		// map must therefore stand where they belong before the first frame, because a later move
		// would be undone by the next Update.
		Shake shipShake = ship.AddComponent<Shake> ();
		SpriteRenderer detailPlane = Sprite ("detail plane", ship.transform, 0f, 0f);
		detailPlane.color = new Color (1f, 1f, 1f, 0f);
		SpriteRenderer shadow = Sprite ("shadow", ship.transform, 0f, -1.4f);
		shadow.color = new Color (1f, 1f, 1f, 0f);
		// Along the ship: the door on the left, the map console and the cockpit on the right; the
		// player starts between the door and the console, in no trigger.
		Box (Make ("trigger_Exit", null, -4f, 0f), 2f, true);
		Box (Make ("trigger_StarMap", null, 3f, 0f), 2f, true);
		Box (Make ("trigger_Cockpit", null, 7f, 0f), 2f, true);

		GameObject map = Make ("star map", null, 0f, 3f);
		Shake starShake = map.AddComponent<Shake> ();
		Transform starField = Make ("stars", map.transform, -4f, -3f).transform;
		GameObject frame = Sprite ("frame", map.transform, 0f, 0f).gameObject;
		Transform cursor = Sprite ("cursor", map.transform, 0f, 0f).transform;
		Transform selector = Sprite ("selector", map.transform, 0f, 0f).transform;
		Transform moves = Make ("moves", map.transform, -2f, -4f).transform;
		Transform descriptionAnchor = Make ("description anchor", map.transform, 5f, 2f).transform;

		Transform prefabs = Make ("prefabs", null, 0f, 0f).transform;
		// Running and Physics take only objects active in the hierarchy, so while this root is
		// inactive they skip every template under it.
		prefabs.gameObject.SetActive (false);
		GameObject[] planets = { Sprite ("planet A", prefabs, 0f, 0f).gameObject, Sprite ("planet B", prefabs, 0f, 0f).gameObject };
		GameObject[] arrows = new[] { "Up", "Bow", "Left", "Right" }.Select (n => Sprite (n, prefabs, 0f, 0f).gameObject).ToArray ();
		StarMap.Species[] species = {
			new StarMap.Species { name = "Glorbs", leaderPrefab = Leader ("Glorb leader", prefabs), skinColor = new Color (0.3f, 0.9f, 0.4f) },
			new StarMap.Species { name = "Vexians", leaderPrefab = Leader ("Vexian leader", prefabs), skinColor = new Color (0.8f, 0.3f, 0.9f) }
		};

		GameObject player = Make ("player", null, 0f, 0f);
		// Stub physics divides velocity by 1 + 5/60 each frame, so with no force the speed falls
		// to 12/13 of itself per frame. A steady force of 20 levels off where v/12 = 20/60, at 4
		// units a second.
		player.AddComponent<Rigidbody2D> ().drag = 5f;
		Box (player, 1f, false);
		SpriteRenderer guy = Sprite ("guy", player.transform, 0f, 0f);
		guy.sortingOrder = 1;
		GameObject deadGuy = Sprite ("dead body", null, 0f, 0f).gameObject;
		deadGuy.SetActive (false);

		// The map is added before Writer and Movement: its Start message is cleared by Writer's,
		// and the space that opens it is not read again as "set destination".
		StarMap starMap = new GameObject ("StarMap").AddComponent<StarMap> ();
		starMap.gridWidth = 4;
		starMap.gridHeight = 3;
		starMap.cellWidthPixels = 32f;
		starMap.cellHeightPixels = 32f;
		starMap.starWiggle = 8f;
		starMap.starFieldRoot = starField;
		starMap.starFieldCellPrefab = Sprite ("star cell", prefabs, 0f, 0f).gameObject;
		starMap.planetMapPrefab = Sprite ("star", prefabs, 0f, 0f).gameObject;
		starMap.starCursor = cursor;
		starMap.starSelector = selector;
		starMap.starFieldGraphical = frame;
		starMap.toasterCounter = toasters;
		starMap.shipShake = shipShake;
		starMap.starShake = starShake;
		starMap.detailPlaneSprite = detailPlane;
		starMap.shadowSprite = shadow;
		starMap.desciptionLockPosition = descriptionAnchor;
		starMap.descriptionText = description;
		starMap.planetPrefixes = new List<string> { "Zar", "Omb", "Kel" };
		starMap.planetSuffixes = new List<string> { "ion", "ux", "ara" };
		starMap.planetPrefabs = planets;
		starMap.alienLeaderPivot = Make ("leader pivot", null, 0f, -8f).transform;
		starMap.alienMinions = Sprite ("minions", null, 3f, -8f);
		// Each public AudioClip field of StarMap gets a clip named after the field, so a new clip
		// field needs no line here. 11025 samples at 44100 Hz make 0.25 s, which the stub
		// AudioSource counts as playing for 15 frames at pitch 1.
		foreach (FieldInfo clip in typeof (StarMap).GetFields ().Where (f => f.FieldType == typeof (AudioClip))) {
			clip.SetValue (starMap, AudioClip.Create (clip.Name, 11025, 1, 44100, false));
		}
		starMap.deadGuy = deadGuy.transform;
		starMap.movesStartPivot = moves;
		starMap.movesPrefabs = arrows;
		starMap.behindTheShipPivot = Make ("behind the ship", null, -4f, -2f).transform;
		starMap.faceOffWalkTarget = Make ("face-off", null, -3f, -8f).transform;
		starMap.faceOffCamTarget = Make ("camera target", null, 0f, -6f).transform;
		starMap.doorEnterPivot = Make ("door", null, -4f, 0f).transform;
		starMap.canvas = canvas;
		starMap.species = species;

		new GameObject ("Writer").AddComponent<Writer> ().text = message;
		Movement movement = player.AddComponent<Movement> ();
		movement.animator = guy.gameObject.AddComponent<Animator> ();
		movement.forceMult = 20f;
		movement.maxSpeed = 3f;
	}

	/// <summary>
	/// Nothing here sets AudioListener.volume. After a load from the game it keeps the game's
	/// value, while a run started on this level has 1.
	/// </summary>
	public static void Examples () {
		Make ("Main Camera", null, 0f, 0f).AddComponent<Camera> ();
		Basics basics = new GameObject ("Basics").AddComponent<Basics> ();
		basics.cubeA = Make ("Cube A", null, 0f, 2f).transform;
		basics.cubeB = Make ("Cube B", null, 0f, -2f).transform;
		new GameObject ("Sequences").AddComponent<Sequences> ().target = Make ("Target", null, -4f, 0f).transform;
		new GameObject ("Ship").AddComponent<ShipControl> ().speedMult = 0.1f;
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are offsets from the parent, or world
	/// coordinates when the parent is null.
	/// </summary>
	static GameObject Make (string name, Transform parent, float x, float y) {
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (x, y);
		return go;
	}

	static SpriteRenderer Sprite (string name, Transform parent, float x, float y) {
		return Make (name, parent, x, y).AddComponent<SpriteRenderer> ();
	}

	static GameObject Leader (string name, Transform prefabs) {
		GameObject leader = Sprite (name, prefabs, 0f, 0f).gameObject;
		leader.AddComponent<Animator> ();
		return leader;
	}

	/// <summary>
	/// The name given is the label the frame loop prints in front of a Text's changed content.
	/// </summary>
	static T Ui<T> (string name, RectTransform canvas) where T : Graphic, new () {
		GameObject go = new GameObject (name);
		go.AddComponent<RectTransform> ().parent = canvas;
		return go.AddComponent<T> ();
	}

	static void Box (GameObject go, float width, bool isTrigger) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (width, 2f);
		box.isTrigger = isTrigger;
	}
}
