/*
 * Builds a grid of randomly generated star systems that the player browses on a map screen, then
 * runs landing, an on-foot greeting ritual with an alien leader, and take-off. Start fills stars
 * with one Star per grid cell; Update moves the cursor through SelectStar and stores the
 * highlighted star as destinationStar on Confirm. UseCockpit drives shipState through Landing,
 * Landed and Ascending with coroutines, and AttemptToLeaveShip walks the character out to face the
 * leader. While guyState is PerformingRitual, Update sends axis presses to DoGesture, which checks
 * them against the destination's first ritual. AlienOutcome then starts Murder, which reloads
 * scene 0, or MissionSuccess, which adds the population to the toaster total and walks back to the
 * ship.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class StarMap : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake to this instance, so any script can reach the map through the static field
	/// without holding a reference.
	/// </summary>
	public static StarMap entity;
	public bool active;
	public int gridHeight = 10;
	public int gridWidth = 10;
	public float cellHeightPixels = 1f;
	public float cellWidthPixels = 1f;
	/// <summary>
	/// Filled row by row, so cell (x, y) sits at index y * gridWidth + x; Refresh falls back to
	/// stars[0], so the grid needs at least one cell.
	/// </summary>
	public List<Star> stars = new List<Star>();
	/// <summary>
	/// Gathered once after generation and faded in by Show.
	/// </summary>
	public List<SpriteRenderer> starMapRenderers = new List<SpriteRenderer>();
	public float starWiggle = 10f;
	public Transform starFieldRoot;
	public GameObject planetMapPrefab;
	public GameObject starFieldCellPrefab;
	public Transform starCursor;
	public Transform starSelector;
	public GameObject starFieldGraphical;
	public bool starNavigationActive = true;
	public Text toasterCounter;
	public Shake shipShake;
	public Shake starShake;
	public ShipState shipState;
	public bool landed;
	public SpriteRenderer detailPlaneSprite;
	public SpriteRenderer shadowSprite;
	/// <summary>
	/// Arrow objects for the highlighted star's ritual; destroyed and rebuilt on every
	/// SelectStar(Star).
	/// </summary>
	List<GameObject> movesArrowsObjects = new List<GameObject>();

	public Vector2 starMapPixelPosition;
	public Transform desciptionLockPosition;
	public Text descriptionText;
	public List<string> planetPrefixes = new List<string>();
	public List<string> planetSuffixes = new List<string>();

	public GameObject[] planetPrefabs;
	public GameObject[] alienLeaderPrefabs;
	public Transform alienLeaderPivot;
	public SpriteRenderer alienMinions;
	public Image splash;

	[Header ("Audio")]
	public AudioClip selectClip;
	public AudioClip confirmClip;
	public AudioClip landingClip;
	public AudioClip takeOffClip;
	public AudioClip doorClip;
	public AudioClip singClip;
	public AudioClip laserClip;
	public AudioClip dieClip;
	public AudioClip errorClip;
	public AudioClip cashClip;
	public AudioClip walkingClip;
	public AudioClip screenOnClip;
	public AudioClip screenOffClip;
	[Range(0f, 1f)]
	public float selectVolume = 0.4f;
	[Range(0f, 1f)]
	public float confirmVolume = 0.2f;
	[Range (0f, 1f)]
	public float landingVolume = 1f;
	[Range (0f, 1f)]
	public float takeOffVolume = 0.4f;
	[Range (0f, 1f)]
	public float doorVolume = 0.4f;
	[Range (0f, 1f)]
	public float singVolume = 0.4f;
	[Range(0f, 1f)]
	public float laserVolume = 0.4f;
	[Range(0f, 1f)]
	public float dieVolume = 0.4f;
	[Range(0f, 1f)]
	public float errorVolume = 0.4f;
	[Range(0f, 1f)]
	public float cashVolume = 0.4f;
	[Range(0f, 1f)]
	public float walkingVolume = 0.4f;
	[Range(0f, 1f)]
	public float screenOnVolume = 0.4f;
	[Range(0f, 1f)]
	public float screenOffVolume = 0.4f;
	public Transform deadGuy;

	/// <summary>
	/// Cursor cell; both start at 0, matching the stars[0] that Refresh selects first.
	/// </summary>
	private int currentStarX;
	private int currentStarY;
	private Star currentStar;
	/// <summary>
	/// Stays null until SetDestination, and landing is refused while it is null.
	/// </summary>
	private Star destinationStar;
	public Transform movesStartPivot;
	public float planetMoveTime = 5f;
	public float planetScaleDelay = 1f;
	public float planetScaleTime = 7f;
	public float planetFinalScale = 20f;
	public float planetStartScale = 0.3f;
	public Ease planetMoveInEase = Ease.InOutSine;
	public Ease planetMoveOutEase = Ease.InOutSine;
	public Ease planetScaleEase = Ease.InOutSine;
	public float offScreenPointDistance = 15f;
	public Transform offScreenPlanetPoint;
	public GameObject[] movesPrefabs;
	GameObject curPlanetGO;
	/// <summary>
	/// 1 in space, tweened to 0 during landing and back to 1 on take-off; Update copies it into
	/// both Shake components each frame.
	/// </summary>
	float shakeMult = 1f;
	public float strideTime = 3f;
	public float cameraTime = 2f;
	bool gettingOut;
	public Transform behindTheShipPivot;
	public Transform faceOffWalkTarget;
	public Transform faceOffCamTarget;
	public GuyState guyState;
	public GameObject alienLeaderGO;
	public Transform doorEnterPivot;
	/// <summary>
	/// Cleared by any wrong gesture and reset to true by AlienOutcome after each ritual.
	/// </summary>
	bool allFine = true;

	public RectTransform canvas;

	private bool hAxisInUse;
	private bool vAxisInUse;

	[Header ("Rest")]
	public Species[] species;
	/// <summary>
	/// Index of the next expected gesture in the destination's ritual sequence.
	/// </summary>
	int atGesture;
	/// <summary>
	/// long because each visit adds a population that can exceed int range.
	/// </summary>
	long toastersSold;
	long currentSold;

	[System.Serializable]
	public class Species {
		public string name;
		public GameObject leaderPrefab;
		public Color skinColor;
		public float agressiveness;
		public Disability disability;
		public enum Disability {
			None,
			Blind,
			Deaf
		}
	}
	
	public class Ritual {
		public Type type;
		public int modes;
		public List<int> sequence = new List<int>();
		public enum Type {
			HandGesture
		}
		/// <summary>
		/// Random.Range on ints excludes max, so (3, 7) yields 3 to 6 gestures, each from 0 to
		/// modes - 1; values are appended, so a second call lengthens the sequence.
		/// </summary>
		public void CreateSequence (int min, int max) {
			if (type == Type.HandGesture) {
				modes = 4;
			}
			int length = Random.Range (min,max);
			for (int i = 0; i < length; i++) {
				sequence.Add (Random.Range (0,modes));
			}
		}
	}

	public enum GuyState {
		InShip,
		GoingToFaceoff,
		ReturningToShip,
		PerformingRitual
	}

	public enum ShipState {
		InSpace,
		Landing,
		Landed,
		Ascending
	}

	// class

	[System.Serializable]
	public class Star {
		// position on map
		public int coordX;
		public int coordY;

		public bool beenThere;

		public int planetPrefabNum;
		public Transform starMapSprite; //representation on the map

		public int speciesNum;
		public long population;
		public string planetName;
		public string description;
		public Color skinColor;
		public List<Ritual> rituals = new List<Ritual>();

		public enum RitualType {
			HandGesture
		}

		/// <summary>
		/// Order lines up with the gesture codes DoGesture receives from Update: 0 up, 1 down, 2
		/// left, 3 right.
		/// </summary>
		public enum HandSequence {
			Up,
			Bow,
			Left,
			Right
		}

		/// <summary>
		/// Only one ritual is added, and every reader uses rituals[0].
		/// </summary>
		public void CreateRituals () {
			Ritual firstRitual = new Ritual();
			firstRitual.type = Ritual.Type.HandGesture;
			firstRitual.CreateSequence (3,7);
			rituals.Add (firstRitual);
		}
	}

	// script

	void Awake () {
		entity = this;
	}

	/// <summary>
	/// Generation has to run before Hide, since Hide calls Refresh, which selects stars[0] and
	/// reads its map sprite.
	/// </summary>
	void Start () {
		GenerateStarfield();
		Hide ();
	}

	/// <summary>
	/// Pixel sizes are divided by 16 to get local units; e.g. cellWidthPixels 32 gives cellWidth 2,
	/// so cell x = 3 is centred at 3 * 2 + 1 = 7.
	/// </summary>
	void GenerateStarfield () {
		float divisor = 16f;
		float cellHeight = cellHeightPixels / divisor;
		float cellWidth = cellWidthPixels / divisor;
		float starWiggleFlat = starWiggle / divisor;
		for (int y = 0; y < gridHeight; y++) {
			for (int x = 0; x < gridWidth; x++) {
				GameObject starFieldCell;
				starFieldCell = Instantiate (starFieldCellPrefab);

				starFieldCell.transform.parent = starFieldRoot;
				// Height alone sets a uniform scale, so non-square cells still get square cell
				// sprites.
				starFieldCell.transform.localScale = Vector3.one * (cellHeight*2.9f);
				starFieldCell.transform.localPosition = new Vector3 (x * cellWidth + cellWidth/2f, y * cellHeight + cellHeight/2f);
				Star newStar = new Star();
				newStar.coordX = x;
				newStar.coordY = y;
				newStar.planetPrefabNum = Random.Range (0,planetPrefabs.Length);
				newStar.speciesNum = Random.Range (0,species.Length);
				newStar.planetName = planetPrefixes[Random.Range (0,planetPrefixes.Count)] + planetSuffixes[Random.Range (0,planetSuffixes.Count)];
				// The 31L operand turns this into a long multiplication; the int part runs from
				// 1,000,000,000 to int.MaxValue - 1, so the smallest result is 31,000,000,000.
				newStar.population = Random.Range (1000000000, int.MaxValue) * 31L;
				newStar.CreateRituals ();
				// The hue is random, and HSVToRGB clamps each channel into 0..1.
				newStar.skinColor = HSVToRGB (Random.value, 1.3473685f, 1.2610837438423645320197044334975f);
				
				GameObject newPlanetMap;
				newPlanetMap = Instantiate (planetMapPrefab);
				newPlanetMap.transform.parent = starFieldRoot;
				// Keeps the planet sprite at least starWiggleFlat inside each edge of its cell.
				float xWiggle = Random.Range (0f + starWiggleFlat,cellWidth - starWiggleFlat);
				float yWiggle = Random.Range (0f + starWiggleFlat,cellHeight - starWiggleFlat);
				Vector3 starPos = new Vector3 (x * cellWidth + xWiggle, y * cellHeight + yWiggle);
				newPlanetMap.transform.localPosition = starPos;
				
				newStar.starMapSprite = newPlanetMap.transform;

				stars.Add (newStar);
			}
		}
		// GetComponentsInChildren without arguments skips inactive objects, so this list holds
		// what is active now, before Start calls Hide.
		Transform[] childrenOfStarShake = starShake.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in childrenOfStarShake) {
			if (t.GetComponent<SpriteRenderer>()) {
				starMapRenderers.Add (t.GetComponent<SpriteRenderer>());
			}
		}
	}

	public void Toggle () {
		active = !active;
		Refresh();
	}

	/// <summary>
	/// The fade and the horizontal open run only when the map was hidden; calling it while shown
	/// just refreshes.
	/// </summary>
	public void Show () {
		if (!active) {
			foreach (SpriteRenderer r in starMapRenderers) {
				r.color = new Color (r.color.r, r.color.g, r.color.b, 0f);
				r.DOFade (1f, 0.5f).SetEase (Ease.InCirc);
			}
			descriptionText.color = new Color (descriptionText.color.r, descriptionText.color.g, descriptionText.color.b, 0f);
			descriptionText.DOFade (1f, 0.5f).SetEase (Ease.InCirc);
			starShake.transform.localScale = new Vector3 (0f,1f,1f);
			starShake.transform.DOScaleX (1f, 0.5f);
			Aud.Play2D (screenOnClip, screenOnVolume);
		}
		active = true;
		Refresh();
	}

	public void Hide () {
		active = false;
		Refresh();
		Aud.Play2D (screenOffClip, screenOffVolume);
	}
	
	/// <summary>
	/// Map visibility and input ownership switch together: while the map is active, star navigation
	/// is on and character movement input is off, and the reverse when hidden.
	/// </summary>
	public void Refresh () {
		if (currentStar == null) SelectStar (stars[0]);
		if (destinationStar == null) {starSelector.gameObject.SetActive (false);}

		starFieldRoot.gameObject.SetActive (active);
		starFieldGraphical.SetActive (active);
		descriptionText.gameObject.SetActive (active);

		starNavigationActive = active;
		Movement.entity.input = !active;

		if (active) {
			Writer.entity.ShowMessage("Space - set destination, Esc - leave");
		}
		else {
			Writer.entity.ShowMessage("Press space to starmap");
		}
	}

	/// <summary>
	/// Moves the cursor by an offset; a step off the grid returns before anything changes, e.g. x =
	/// gridWidth - 1 with byX = 1.
	/// </summary>
	private void SelectStar (int byX, int byY) {
		int newX = currentStarX + byX;
		int newY = currentStarY + byY;
		if (newX < 0 || newX > gridWidth - 1) return;
		if (newY < 0 || newY > gridHeight - 1) return;
		// Linear search over all stars for the cell at the new coordinates.
		foreach (Star s in stars) {
			if (s.coordX == newX && s.coordY == newY) SelectStar (s);
		}
		currentStarX = newX;
		currentStarY = newY;
	}

	/// <summary>
	/// Rebuilds the description text and the ritual arrows for the newly highlighted star.
	/// </summary>
	private void SelectStar (Star s) {
		for (int i = 0; i < movesArrowsObjects.Count; i++) {
			Destroy (movesArrowsObjects[i]);
		}
		Aud.Play2D (selectClip, selectVolume);
		descriptionText.text = "System name: " + s.planetName + "\n"
			+ "Species: " + species[s.speciesNum].name + "\n"
			+ "Populagtion: " + string.Format ("{0:n0}", s.population) + "\n"
			+ "Ritual greeting: ";
		movesArrowsObjects.Clear ();
		currentStar = s;
		starCursor.position = currentStar.starMapSprite.position;
		// Arrows sit 0.625 units apart along movesStartPivot's local x: 0, 0.625, 1.25 and so on.
		float division = 5f / 8f;
		for (int i = 0; i < s.rituals[0].sequence.Count; i++) {
			Vector3 movePos = Vector3.right * i * division;
			GameObject moveObj; 
			// Each gesture value 0–3 picks the arrow prefab at that index.
			moveObj = Instantiate(movesPrefabs[s.rituals[0].sequence[i]]);
			moveObj.transform.parent = movesStartPivot;
			moveObj.transform.localPosition = movePos;
			movesArrowsObjects.Add (moveObj);
		}
	}

	/// <summary>
	/// Landed takes off and InSpace tries to land; Landing and Ascending fall through with no
	/// effect.
	/// </summary>
	public void UseCockpit () {
		if (shipState == ShipState.Landed) {
			FlyAway();
		}
		else if (shipState == ShipState.InSpace) {
			if (destinationStar != null) {
				Writer.entity.Hide ();
				FlyToSurface ();
			}
			else {
				if (currentStar.beenThere) {
					Writer.entity.ShowMessage ("Toasters already sold there");
					Aud.Play2D (errorClip, errorVolume);
				} else {
					Writer.entity.ShowMessage ("Destination not set");
					Aud.Play2D (errorClip, errorVolume);
				}
			}
		}
	}

	/// <summary>
	/// Overwrites any earlier destination with the highlighted star and moves the selector marker
	/// onto it.
	/// </summary>
	private void SetDestination () {
		destinationStar = currentStar;
		starSelector.gameObject.SetActive (true);
		starSelector.position = currentStar.starMapSprite.position;
		Debug.Log ("Destination set to: " + destinationStar.coordX + ", " + destinationStar.coordY);
		Aud.Play2D (confirmClip, confirmVolume);
	}

	public void FlyToSurface () {
		if (shipState != ShipState.InSpace) return;
		if (destinationStar == null) {
			Writer.entity.ShowMessage ("Destination not selected");
			return;
		}
		Debug.Log ("Flying to surface..");
		// The state changes before the coroutine starts, so a repeated call is stopped by the
		// InSpace guard.
		shipState = ShipState.Landing;
		StartCoroutine(FlyToSequence());
	}

	public void FlyAway () {
		if (shipState != ShipState.Landed) return;
		Debug.Log ("Flying from surface..");
		shipState = ShipState.Ascending;
		StartCoroutine(FlyAwaySequence());
	}

	/// <summary>
	/// With defaults, the planet moves in over 0–5 s, scales over 1–8 s, touchdown effects start at
	/// 5 s (1 + 7 − 3), shipState becomes Landed at 8 s and the message clears at 11 s.
	/// </summary>
	public IEnumerator FlyToSequence () {
		if (curPlanetGO) Destroy (curPlanetGO);
		curPlanetGO = Instantiate (planetPrefabs[destinationStar.planetPrefabNum]);
		Transform t = curPlanetGO.transform;
		// Normalizing a point from insideUnitCircle gives a random direction on the unit circle,
		// so the planet starts exactly offScreenPointDistance units from the origin.
		Vector3 offScreenPos = Random.insideUnitCircle.normalized * offScreenPointDistance;
		t.position = offScreenPos;
		t.DOMove (Vector3.zero, planetMoveTime).SetEase (planetMoveInEase);
		yield return new WaitForSeconds (planetScaleDelay);
		t.DOScale (planetFinalScale, planetScaleTime).SetEase (planetScaleEase);
		yield return new WaitForSeconds (planetScaleTime - 3f);
		detailPlaneSprite.DOFade (1f, 1f);
		shadowSprite.transform.DOLocalMoveY (0f, 2f);
		shadowSprite.DOFade (1f, 1f);
		Aud.Play2D (landingClip, landingVolume);
		// Fades the shake out over the same 3 s that end with touchdown.
		DOTween.To (()=>shakeMult, x=> shakeMult = x, 0f, 3f);
		yield return new WaitForSeconds (3f);
		shipState = ShipState.Landed;
		Writer.entity.ShowMessage ("Landed!");
		yield return new WaitForSeconds (3f);
		Writer.entity.Hide ();
	}

	/// <summary>
	/// Reverses the landing with the durations swapped: with defaults the planet shrinks over 0–5 s
	/// and moves out over 1–8 s, and only then is shipState InSpace.
	/// </summary>
	public IEnumerator FlyAwaySequence () {
		Aud.Play2D (takeOffClip, takeOffVolume);
		DOTween.To (()=>shakeMult, x=> shakeMult = x, 1f, 3f);
		detailPlaneSprite.DOFade (0f, 0.8f);
		shadowSprite.transform.DOLocalMoveY (-1.4f, 0.8f).SetEase (Ease.InCubic);
		Transform t = curPlanetGO.transform;
		t.DOScale (planetStartScale, planetMoveTime).SetEase (planetScaleEase);
		yield return new WaitForSeconds (planetScaleDelay);
		// A new random direction, so the planet can leave on a different side from where it came
		// in.
		Vector3 offScreenPos = Random.insideUnitCircle.normalized * offScreenPointDistance;
		t.DOMove (offScreenPos, planetScaleTime).SetEase (planetMoveOutEase);
		yield return new WaitForSeconds (planetScaleTime);
		shipState = ShipState.InSpace;
		Movement.entity.CheckTriggers ();
		if (curPlanetGO) Destroy (curPlanetGO);
	}

	/// <summary>
	/// Only Landed gets past the state checks, and a landing always had a destination, so
	/// destinationStar is set here.
	/// </summary>
	public void AttemptToLeaveShip () {
		if (shipState == ShipState.InSpace || shipState == ShipState.Ascending) {
			Writer.entity.ShowMessage ("You are in outer space");
			Aud.Play2D (errorClip, errorVolume);
			return;
		} else {
			if (shipState == ShipState.Landing) {
				Writer.entity.ShowMessage ("Landing in progress");
				Aud.Play2D (errorClip, errorVolume);
				return;
			}
		}
		
		// A star marked by MissionSuccess cannot be visited on foot again.
		if (destinationStar.beenThere) {
			Writer.entity.ShowMessage ("Toasters already sold there");
			Aud.Play2D (errorClip, errorVolume);
			return;
		}
		gettingOut = true;
		StartCoroutine(GetOutToFaceoff());
	}

	IEnumerator GetOutToFaceoff () {
		// Stops a second walk from starting while one is running or the ritual is under way.
		if (guyState != GuyState.InShip) yield break;
		guyState = GuyState.GoingToFaceoff;
		Aud.Play2D (doorClip, doorVolume);
		if (alienLeaderGO != null) Destroy (alienLeaderGO);
		// The leader's prefab and the minions' tint come from the destination's species.
		alienLeaderGO = Instantiate (species[destinationStar.speciesNum].leaderPrefab);
		alienLeaderGO.transform.position = alienLeaderPivot.position;
		alienMinions.color = species[destinationStar.speciesNum].skinColor;
		Movement.entity.input = false;
		yield return new WaitForSeconds (1f);
		Aud.Play2D (walkingClip, walkingVolume);
		Animator ani = Movement.entity.animator;
		Transform guyT = ani.transform;
		// Sorting order -1 draws the character behind the ship while it walks out from behind it.
		ani.GetComponent<SpriteRenderer>().sortingOrder = -1;
		guyT.position = behindTheShipPivot.position;
		guyT.DOMove (faceOffWalkTarget.position, strideTime).SetEase(Ease.InOutSine);
		ani.SetBool ("outside", true);
		// Waits one frame between setting outside and setting the stride.
		yield return null;
		ani.SetInteger ("stride", 1);
		Camera.main.transform.DOMoveY (faceOffCamTarget.position.y, cameraTime);
		yield return new WaitForSeconds (strideTime);
		ani.SetInteger ("stride", 0);
		gettingOut = false;
		yield return new WaitForSeconds (0.5f);
		ani.SetBool ("handSequence", true);
		// Setting this last is what makes Update start turning axis presses into gestures.
		guyState = GuyState.PerformingRitual;
	}

	IEnumerator ReturnToShip () {
		// Starts only from PerformingRitual, which is why MissionSuccess sets that state back
		// before calling it.
		if (guyState != GuyState.PerformingRitual) yield break;
		guyState = GuyState.ReturningToShip;
		Movement.entity.input = false;
		Animator ani = Movement.entity.animator;
		Transform guyT = Movement.entity.transform;
		ani.SetInteger ("handHorizontal", 0);
		ani.SetInteger ("handVertical", 0);
		yield return null;
		ani.SetBool ("handSequence", false);
		ani.GetComponent<SpriteRenderer>().sortingOrder = -1;
		ani.transform.DOMove (behindTheShipPivot.position, strideTime).SetEase(Ease.InOutSine);
		ani.SetBool ("outside", true);
		yield return null;
		ani.SetInteger ("stride", -1);
		Camera.main.transform.DOMoveY (0f, cameraTime);
		yield return new WaitForSeconds (strideTime);
		ani.SetInteger ("stride", 0);
		yield return new WaitForSeconds (0.5f);
		ani.SetBool ("outside", false);
		yield return null;
		// The animator's transform is reset to local zero and the Movement root is placed at the
		// door, so the character sprite lines up with its root again.
		ani.transform.localPosition = Vector3.zero;
		guyT.position = doorEnterPivot.position;
		ani.GetComponent<SpriteRenderer>().sortingOrder = 1;
		Destroy (alienLeaderGO);
		Aud.Play2D (doorClip, doorVolume);
		guyState = GuyState.InShip;
		Movement.entity.CheckTriggers ();
		Movement.entity.input = true;
	}

	void Update () {
		// Screen position minus half the canvas size gives an offset from the canvas centre; e.g.
		// screen point (960, 540) on a 1920×1080 canvas gives (0, 0).
		descriptionText.rectTransform.anchoredPosition = RectTransformUtility.WorldToScreenPoint (Camera.main, desciptionLockPosition.position) - (canvas.sizeDelta / 2f);

		Vector2 movementAxis = new Vector2 (Input.GetAxis ("Horizontal"), Input.GetAxis ("Vertical"));
		if (guyState == GuyState.PerformingRitual) {
			Animator guyAni = Movement.entity.animator;
			// vAxisInUse latches, so holding the stick gives one gesture until the raw axis
			// returns to 0.
			if (Input.GetAxisRaw ("Vertical") != 0 && !vAxisInUse) {
				if (movementAxis.y > 0) {
					DoGesture (0);
				} else if (movementAxis.y < 0) {
					DoGesture (1);
				}
				vAxisInUse = true;
			}
			if (Input.GetAxisRaw ("Vertical") == 0) {
				vAxisInUse = false;
			}
			// Left is 2 and right is 3, matching the codes stored in ritual sequences.
			if (Input.GetAxisRaw ("Horizontal") != 0 && !hAxisInUse) {
				if (movementAxis.x < 0) {
					DoGesture (2);
				} else if (movementAxis.x > 0) {
					DoGesture (3);
				}
				hAxisInUse = true;
			}
			if (Input.GetAxisRaw("Horizontal") == 0) {
				hAxisInUse = false;
			}
			// The hand pose follows the smoothed axis every frame, independent of the latches.
			if (movementAxis.y > 0) guyAni.SetInteger ("handVertical",1);
			else if (movementAxis.y < 0) guyAni.SetInteger ("handVertical",-1);
			else guyAni.SetInteger ("handVertical", 0);
			if (movementAxis.x > 0) guyAni.SetInteger ("handHorizontal",1);
			else if (movementAxis.x < 0) guyAni.SetInteger ("handHorizontal",-1);
			else guyAni.SetInteger ("handHorizontal", 0);
		}
		// Copied every frame, so tweening shakeMult alone drives both shakers.
		shipShake.masterMult = starShake.masterMult = shakeMult;
		if (!starNavigationActive) return;
		
		
		// Uses the same latch flags as the gesture block above, so one press never both gestures
		// and moves the cursor in the same frame.
		if (Input.GetAxisRaw ("Vertical") != 0 && !vAxisInUse) {
			if (movementAxis.y > 0) {
				SelectStar (0,1);
			} else if (movementAxis.y < 0) {
				SelectStar (0,-1);
			}
			vAxisInUse = true;
		}
		if (Input.GetAxisRaw ("Vertical") == 0) {
			vAxisInUse = false;
		}
		if (Input.GetAxisRaw ("Horizontal") != 0 && !hAxisInUse) {
			if (movementAxis.x < 0) {
				SelectStar (-1,0);
			} else if (movementAxis.x > 0) {
				SelectStar (1,0);
			}
			hAxisInUse = true;
		}
		if (Input.GetAxisRaw("Horizontal") == 0) {
			hAxisInUse = false;
		}

		if (Input.GetButtonDown ("Confirm")) {
			SetDestination ();
		}

		if (Input.GetButtonDown ("Back")) {
			Hide ();
		}
	}

	/// <summary>
	/// A wrong gesture only clears allFine; the player still has to enter the full length before
	/// the outcome. E.g. with sequence [0, 2, 1] and inputs 0, 3, 1, allFine turns false at the
	/// second input and AlienOutcome runs after the third.
	/// </summary>
	void DoGesture (int gesture) {
		// Pitch drops by 0.1 per gesture code: 1.0, 0.9, 0.8 and 0.7.
		Aud.Play2D (singClip, singVolume, 1f - (gesture * 0.1f));
		if (destinationStar.rituals[0].sequence[atGesture] != gesture) allFine = false;
		Debug.Log ("HandGestureSequence > Correct is: " + destinationStar.rituals[0].sequence[atGesture] + ", you did: " + gesture);
		atGesture++;
		if (atGesture >= destinationStar.rituals[0].sequence.Count) {
			AlienOutcome ();
		}
	}

	/// <summary>
	/// Switching to ReturningToShip first stops Update from sending more gestures, and the counters
	/// are reset for the next ritual.
	/// </summary>
	void AlienOutcome () {
		Animator ani = alienLeaderGO.GetComponent<Animator>();
		guyState = GuyState.ReturningToShip;

		if (!allFine) {
			ani.SetInteger ("happiness", -1);
			StartCoroutine (Murder());
		} else {
			ani.SetInteger ("happiness", 1);
			StartCoroutine (MissionSuccess());
		}
		allFine = true;
		atGesture = 0;
	}

	/// <summary>
	/// Reloads scene index 0 about 6.2 s after the verdict.
	/// </summary>
	IEnumerator Murder () {
		yield return new WaitForSeconds (1f);
		Aud.Play2D (laserClip, laserVolume);
		yield return new WaitForSeconds (0.2f);
		Aud.Play2D (dieClip, dieVolume);
		Writer.entity.ShowMessage ("Such disrespect to our culture! Kill him!");
		Movement.entity.animator.gameObject.SetActive (false);
		deadGuy.gameObject.SetActive (true);
		deadGuy.transform.position = Movement.entity.animator.transform.position;
		yield return new WaitForSeconds (5f);
		Application.LoadLevel (0);
	}

	/// <summary>
	/// Adds the population to the total, marks the star green and sets beenThere, which later
	/// blocks UseCockpit and AttemptToLeaveShip from treating the star as a new destination.
	/// </summary>
	IEnumerator MissionSuccess () {
		yield return new WaitForSeconds (1f);
		Writer.entity.ShowMessage ("The leader is happy! " + string.Format ("{0:n0}", destinationStar.population) + " tosters sold");
		destinationStar.starMapSprite.GetComponent<SpriteRenderer>().color = Color.green;
		Aud.Play2D (cashClip, cashVolume);
		toastersSold += destinationStar.population;
		toasterCounter.text = string.Format("{0:n0}", toastersSold);
		destinationStar.beenThere = true;
		yield return new WaitForSeconds (1f);
		guyState = GuyState.PerformingRitual;
		StartCoroutine (ReturnToShip ());
	}

		/// <summary>
		/// Each channel comes from the hue sector sel = floor(H * 6) and its fraction mod; e.g. H =
		/// 0.5, S = 1, V = 1 gives sel 3 and mod 0, which is case 4 with (0, 1, 1). Case 7 covers H
		/// = 1, which Random.value can return, with the same result as case 1. Case 0 covers H in
		/// [−1/6, 0). S = 0 gives grey and V = 0 gives black.
		/// </summary>
		public static Color HSVToRGB(float H, float S, float V) {
		if (S == 0f)
			return new Color(V,V,V);
		else if (V == 0f)
			return Color.black;
		else {
			Color col = Color.black;
			float Hval = H * 6f;
			int sel = Mathf.FloorToInt(Hval);
			float mod = Hval - sel;
			float v1 = V * (1f - S);
			float v2 = V * (1f - S * mod);
			float v3 = V * (1f - S * (1f - mod));
			switch (sel + 1)
			{
			case 0:
				col.r = V;
				col.g = v1;
				col.b = v2;
				break;
			case 1:
				col.r = V;
				col.g = v3;
				col.b = v1;
				break;
			case 2:
				col.r = v2;
				col.g = V;
				col.b = v1;
				break;
			case 3:
				col.r = v1;
				col.g = V;
				col.b = v3;
				break;
			case 4:
				col.r = v1;
				col.g = v2;
				col.b = V;
				break;
			case 5:
				col.r = v3;
				col.g = v1;
				col.b = V;
				break;
			case 6:
				col.r = V;
				col.g = v1;
				col.b = v2;
				break;
			case 7:
				col.r = V;
				col.g = v3;
				col.b = v1;
				break;
			}
			// S or V above 1 can push v1, v2 or v3 outside 0..1, so each channel is clamped.
			col.r = Mathf.Clamp(col.r, 0f, 1f);
			col.g = Mathf.Clamp(col.g, 0f, 1f);
			col.b = Mathf.Clamp(col.b, 0f, 1f);
			return col;
		}
	}
}
