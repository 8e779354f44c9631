/*
 * Drives the game scene with the same text commands the program reads, then checks what it does
 * through the screen it writes and the static entities. Play.Game starts a fresh level 0 run on a
 * new screen. Play.Then feeds more commands into that run, and Engine.Frames advances frames
 * directly. The Play constants build on each other, so AtLeader includes every step of Landed,
 * DestinationSet and AtMap. Level 1 tests check positions after fixed waits.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class GameTests {
	[Fact]
	public void WalkingPushesThePlayerUpToMaxSpeedAndSetsWalk () {
		// After 60 frames of full right input, walk is 1 and speed is between 2.5 and 3.1. One
		// frame of left input flips walk to -1. After 90 frames with no input, walk is back to 0
		// and the player is between x 2 and x 4.
		Play.Game ("wait 0.1");
		Animator animator = Movement.entity.animator;
		Input.SetAxis ("Horizontal", 1f);
		Engine.Frames (60);
		Assert.Equal (1, animator.GetInteger ("walk"));
		Assert.InRange (Movement.entity.GetComponent<Rigidbody2D> ().velocity.magnitude, 2.5f, 3.1f);
		Input.SetAxis ("Horizontal", -1f);
		Engine.Frames (1);
		Assert.Equal (-1, animator.GetInteger ("walk"));
		Input.SetAxis ("Horizontal", 0f);
		Engine.Frames (90);
		Assert.Equal (0, animator.GetInteger ("walk"));
		Assert.InRange (Movement.entity.transform.position.x, 2f, 4f);
	}

	[Fact]
	public void EachTriggerShowsItsPromptAndHidesItOnLeaving () {
		Play.Game (Play.AtMap, "right 1", "wait 1", "left 3.5", "wait 1");
		// Keeps the text after the first colon of each message line. Each empty entry is a prompt
		// cleared as the player leaves a trigger, so the list shows the triggers in the order the
		// walk crosses them.
		var messages = Play.Screen.Split ('\n').Where (l => l.Contains ("message:")).Select (l => l.Substring (l.IndexOf (':') + 1).Trim ());
		Assert.Equal (new[] { "Press space to starmap", "", "Press space to fly to planet", "", "Press space to starmap", "", "Press space to leave the ship" }, messages);
	}

	[Fact]
	public void SpaceOpensTheStarMapEscClosesItAndToggleSwitchesIt () {
		Play.Game (Play.AtMap, "space");
		Assert.True (StarMap.entity.active);
		Assert.Equal (12, StarMap.entity.stars.Count);
		Assert.True (Play.Find ("frame").gameObject.activeInHierarchy);
		Assert.False (Movement.entity.input);
		Play.Then ("esc");
		Assert.False (StarMap.entity.active || StarMap.entity.starFieldRoot.gameObject.activeSelf);
		Play.Then ("send StarMap Toggle");
		Assert.True (StarMap.entity.active);
	}

	[Fact]
	public void ArrowsMoveTheCursorAndDescribeTheStarButNotOffTheGrid () {
		Play.Game (Play.AtMap, "space", "left", "down", "right", "up", "show moves");
		StarMap.Star star = StarMap.entity.stars.Single (s => s.coordX == 1 && s.coordY == 1);
		Play.Near (star.starMapSprite.position, Play.Find ("cursor").position);
		// The cursor ends on star (1, 1) after four presses. Only three select sounds are written,
		// so one press moved nothing.
		Assert.Equal (3, Play.Screen.Split ('\n').Count (l => l.Contains ("sound: selectClip")));
		Assert.Contains ("description: System name: " + star.planetName + " | Species: " + StarMap.entity.species[star.speciesNum].name
			+ " | Populagtion: " + star.population.ToString ("n0") + " | Ritual greeting: ", Play.Screen);
		// Casting each gesture number to the enum gives the arrow names; Instantiate adds (Clone)
		// to each copied root.
		string[] arrows = star.rituals[0].sequence.Select (g => (StarMap.Star.HandSequence)g + "(Clone)").ToArray ();
		Assert.Contains ("children: " + string.Join (", ", arrows), Play.Screen);
	}

	[Fact]
	public void SpaceInTheOpenMapMarksTheStarWithTheSelector () {
		Play.Game (Play.AtMap, "space", "right", "space");
		// One right press puts the cursor on stars[1], which is logged as coordinates 1, 0.
		Assert.Contains ("log: Destination set to: 1, 0", Play.Screen);
		Assert.True (Play.Find ("selector").gameObject.activeSelf);
		Play.Near (StarMap.entity.stars[1].starMapSprite.position, Play.Find ("selector").position);
	}

	[Fact]
	public void TheCockpitLandsOnlyWithADestination () {
		Play.Game (Play.AtMap, "right 1", "wait 1", "space");
		// EndsWith on the trimmed screen checks the last line written.
		Assert.EndsWith ("message: Destination not set", Play.Screen.Trim ());
		Play.Game (Play.Landed);
		Assert.Equal (StarMap.ShipState.Landed, StarMap.entity.shipState);
		Assert.Contains ("message: Landed!", Play.Screen);
	}

	[Fact]
	public void TheCockpitFliesBackToOrbitAndRechecksTheTriggers () {
		// The ascent is still running 7.9 s after the press and is over by 8.1 s. The cockpit
		// prompt then comes back without another walk.
		Play.Game (Play.Landed, "space", "wait 7.9");
		Assert.Equal (StarMap.ShipState.Ascending, StarMap.entity.shipState);
		Play.Then ("wait 0.2");
		Assert.Equal (StarMap.ShipState.InSpace, StarMap.entity.shipState);
		Assert.EndsWith ("message: Press space to fly to planet", Play.Screen.Trim ());
	}

	[Fact]
	public void LeavingTheShipWorksOnlyWhenLanded () {
		Play.Game ("left 1", "wait 1", "space");
		Assert.EndsWith ("message: You are in outer space", Play.Screen.Trim ());
		Play.Game (Play.DestinationSet, "right 1", "wait 1", "space", "left 3.5", "wait 1", "space");
		// Space at the cockpit starts the landing. The walk to the exit takes 4.5 s, so the second
		// space comes while the ship is still landing.
		Assert.EndsWith ("message: Landing in progress", Play.Screen.Trim ());
		Play.Game (Play.AtLeader);
		Assert.Equal (StarMap.GuyState.PerformingRitual, StarMap.entity.guyState);
		StarMap.Species species = StarMap.entity.species[StarMap.entity.stars[0].speciesNum];
		Assert.Equal (species.leaderPrefab.name + "(Clone)", StarMap.entity.alienLeaderGO.name);
		Assert.Equal (species.skinColor, StarMap.entity.alienMinions.color);
		Play.Near (Play.Find ("leader pivot").position, StarMap.entity.alienLeaderGO.transform.position);
		// The cursor moved on after the destination was set: the leader and his greeting are still the destination's.
		Play.Game (Play.AtLeader.Replace ("space\nesc", "space\nright\nesc"));
		Assert.Equal (species.leaderPrefab.name + "(Clone)", StarMap.entity.alienLeaderGO.name);
		// Greeting(0) keeps each gesture's own arrow, which is the right answer.
		Play.Then (Play.Greeting (0));
		Play.Then ("wait 2");
		// n0 formats the population with group separators and no decimals, as the message does.
		Assert.Contains ("message: The leader is happy! " + StarMap.entity.stars[0].population.ToString ("n0") + " tosters sold", Play.Screen);
	}

	[Fact]
	public void TheRightGreetingSellsToastersAndWalksBackIn () {
		Play.Game (Play.AtLeader);
		Play.Then (Play.Greeting (0));
		Play.Then ("wait 7");
		StarMap.Star star = StarMap.entity.stars[0];
		Assert.Contains ("message: The leader is happy! " + star.population.ToString ("n0") + " tosters sold", Play.Screen);
		Assert.Contains ("toasters: " + star.population.ToString ("n0"), Play.Screen);
		// A star where toasters were sold turns green on the map.
		Assert.Equal (Color.green, star.starMapSprite.GetComponent<SpriteRenderer> ().color);
		Assert.Equal (StarMap.GuyState.InShip, StarMap.entity.guyState);
		Assert.True (Movement.entity.input);
		// A second visit: toasters were sold there, so the player stays in the ship.
		Play.Then ("right 3.5", "wait 1", "space", "wait 9", "space", "wait 9", "left 3.5", "wait 1", "space");
		Assert.EndsWith ("message: Toasters already sold there", Play.Screen.Trim ());
	}

	[Fact]
	public void AWrongGreetingGetsThePlayerShotAndRestartsTheGame () {
		Play.Game (Play.AtLeader);
		StarMap firstMap = StarMap.entity;
		// Greeting(1) turns each arrow one place, so gesture 0 becomes down and gesture 3 becomes
		// up: every arrow is wrong.
		Play.Then (Play.Greeting (1));
		Play.Then ("wait 1.3");
		Assert.Contains ("message: Such disrespect to our culture! Kill him!", Play.Screen);
		Assert.True (Play.Find ("dead body").gameObject.activeSelf);
		Play.Then ("wait 5");
		// Five seconds later the level has been built again: there is a new StarMap entity, no
		// active dead body, and the ship is back in space. GameObject.Find matches only active
		// objects.
		Assert.NotSame (firstMap, StarMap.entity);
		Assert.Null (GameObject.Find ("dead body"));
		Assert.Equal (StarMap.ShipState.InSpace, StarMap.entity.shipState);
	}

	[Fact]
	public void TheShipAndMapShakeInSpaceAndSettleWhenLanded () {
		Play.Game (Play.Landed);
		Vector3 landed = Play.Find ("ship").position;
		Play.Then ("wait 0.1");
		// While landed, the star shake multiplier is 0 and the ship keeps its place over 0.1 s.
		// One second after take-off, the ship shake is between 0.1 and 1 and the ship has moved.
		Assert.Equal (0f, StarMap.entity.starShake.masterMult);
		Assert.Equal (landed, Play.Find ("ship").position);
		Play.Then ("space", "wait 1");
		Assert.InRange (StarMap.entity.shipShake.masterMult, 0.1f, 1f);
		Assert.NotEqual (landed, Play.Find ("ship").position);
	}

	[Fact]
	public void ShipControlMovesByHorizontalTimesSpeedEachFixedStep () {
		Play.Level (1, "right 1");
		// One second of full right input on level 1 leaves the ship at x 6, checked to three
		// decimals.
		Assert.Equal (6f, Play.Find ("Ship").position.x, 3);
	}

	[Fact]
	public void BasicsMovesBothCubesThereAndBackForEver () {
		Play.Level (1, "wait 1.02");
		Play.Near (new Vector3 (-2f, 4f, 0f), Play.Find ("Cube A").position);
		Play.Near (new Vector3 (-2f, 0f, 0f), Play.Find ("Cube B").position);
		// Cube A is at the same point again 8 s later, so the motion keeps repeating.
		Play.Then ("wait 8");
		Play.Near (new Vector3 (-2f, 4f, 0f), Play.Find ("Cube A").position);
	}

	[Fact]
	public void SequencesRisesRotatesSquashesAndMovesXThenYoyosFourTimes () {
		Play.Level (1, "wait 2.02");
		Transform target = Play.Find ("Target");
		// Two seconds in, the target has risen to y 2, turned to 135 degrees on y and been
		// squashed to 0.2 in y. Later checks find it alternating between (0, 2, 0) and (-4, 0, 0),
		// with its scale back to one at the end.
		Play.Near (new Vector3 (0f, 2f, 0f), target.position);
		Play.Near (new Vector3 (0f, 135f, 0f), target.eulerAngles);
		Assert.Equal (0.2f, target.localScale.y, 3);
		Play.Then ("wait 2");
		Play.Near (new Vector3 (-4f, 0f, 0f), target.position);
		Play.Then ("wait 2");
		Play.Near (new Vector3 (0f, 2f, 0f), target.position);
		Play.Then ("wait 3");
		Play.Near (new Vector3 (-4f, 0f, 0f), target.position);
		Play.Near (Vector3.one, target.localScale);
	}
}
