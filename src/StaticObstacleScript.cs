/*
 * Moves an obstacle toward negative z every physics step at the game's current ground speed,
 * dragging any trail points and a touching player along with it. It destroys itself once it passes
 * z -13, or when the break timer runs out. A player hit from the lower-z side either breaks it
 * during super speed or marks it as a contact. Trigger contact rolls a one-time gem drop and plays
 * a run-over sound. Break swaps the visuals, starts break particles, disables the collider and
 * starts a three-second delete timer.
 */
using UnityEngine;

public class StaticObstacleScript : MonoBehaviour {
	//OBJECTS
	public bool breakable;
	public AudioClip breakSound;
	public AudioClip runOverSound;
	public float treasureChance;
	public float treasureMultiplier;
	
	//TIMERS
	private float deleteTimer;

	//CONSTRUCTION
	private GameLogic gameLogic;
	private PlayerScript player;
	private SpawnGems spawnGems;
	private bool playerCollision;
	/// <summary>
	/// Guards RollTreasure so a drop is rolled at most once per obstacle, whether through the
	/// trigger or through Break.
	/// </summary>
	private bool droppedTreasure;

	// Use this for initialization
	void Start () {
		//CONSTRUCTION
		gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
		spawnGems = GameObject.Find("Gem Group").GetComponent<SpawnGems>();

		// The player may not exist yet; FixedUpdate calls Start again while player is null, which
		// also re-finds gameLogic and spawnGems.
		if (GameObject.FindWithTag("Player") != null) {
			player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		//TIMERS
		if (transform.position.z < -13) {
			Destroy (gameObject);
		}
		// Zero until Break sets it to 3, so only broken obstacles count down here.
		if (deleteTimer > 0) {
			deleteTimer -= Time.deltaTime;
			if (deleteTimer <= 0) {
				Destroy (gameObject);
			}
		}
	}
	
	//This will be called every physics frame (by default, 50 frames per second)
	void FixedUpdate () {
		//PAUSE
		if (gameLogic.paused) {
			return;
		}
		
		//CONSTRUCTION
		if(player == null) {
			Start ();
		}
		
		if (playerCollision) {
			if (player != null) {
				// While the player rests against the obstacle, they move back by the same
				// distance, so the obstacle pushes them.
				player.transform.position += new Vector3(0, 0, -Time.deltaTime * gameLogic.currentGroundSpeed);
			}
		}
		
		//MOVEMENT
		TrailRenderer trail = GetComponent<TrailRenderer>();
		if (trail != null) {
			// Recorded trail points get the same z offset as the object, so the trail moves with
			// the obstacle instead of stretching behind it.
			Vector3[] positions = new Vector3[trail.positionCount];
			trail.GetPositions(positions);
			trail.enabled = false;
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - Time.deltaTime * gameLogic.currentGroundSpeed);
			for (int i = 0; i < positions.Length; i++) {
				positions[i] = new Vector3(positions[i].x, positions[i].y, positions[i].z - Time.deltaTime * gameLogic.currentGroundSpeed);
			}
			trail.SetPositions(positions);
			trail.enabled = true;
		} else {
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - Time.deltaTime * gameLogic.currentGroundSpeed);
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		if (collider.gameObject.name == "Player") {
			RollTreasure(true);
		}
		else if (GetComponent<Animator>() != null) {
			GetComponent<Animator>().SetTrigger("RunOver");
		}
		if (runOverSound != null) {
			GetComponent<AudioSource>().clip = runOverSound;
			GetComponent<AudioSource>().volume = UnityEngine.Random.Range(0.9f, 1f);
			GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.05f);
			GetComponent<AudioSource>().Play();
		}
	}
	
	void OnCollisionEnter(Collision collisionInfo) {
		//OBSTACLES
		if (collisionInfo.gameObject.name == "Player" && collisionInfo.gameObject.transform.position.z < transform.position.z) {
			if (gameLogic.superSpeed) {
				Break(true);
			} else {
				playerCollision = true;
			}
		}
	}
	
	void OnCollisionExit(Collision collisionInfo) {
		if (collisionInfo.gameObject.name == "Player") {
			playerCollision = false;
		}
	}

	public void RollTreasure(bool immediatePickup = false) {
		if (droppedTreasure) {
			return;
		}
		// The integer Range returns 0 to 99, so a treasureChance of 25 passes on 25 of 100 values.
		if (UnityEngine.Random.Range(0, 100) < treasureChance && spawnGems != null) {
			// The integer Range gives 3, 4 or 5; with a multiplier of 1.5 the truncated counts are
			// 4, 6 or 7.
			int gemCount = (int)(UnityEngine.Random.Range(3, 6) * treasureMultiplier);
			for (int i = 0; i < gemCount; i++) {
				GameObject gem = spawnGems.spawnGem(transform.position, -1);
				gem.GetComponent<GemScript>().bonusGem = true;
				if (immediatePickup) {
					// Staggers collection at 0.55, 0.60, 0.65 seconds and so on.
					gem.GetComponent<GemScript>().DelayedCollect(0.55f + i * 0.05f);
				}
			}
		}
		// Set even when the roll fails, so a failed roll is final.
		droppedTreasure = true;
	}

	public void Break(bool playerBroken = false) {
		//Break event - hide non-broken components, show broken componenets, show break fx
		if (!breakable || deleteTimer > 0) {
			return;
		}
		if (breakSound != null) {
			GetComponent<AudioSource>().clip = breakSound;
			GetComponent<AudioSource>().volume = UnityEngine.Random.Range(0.9f, 1f);
			GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.05f);
			GetComponent<AudioSource>().Play();
		}
		deleteTimer = 3;
		RollTreasure(playerBroken);
		// Rock objects show only child renderers with "Broken" in their names and play the Break
		// animation; other obstacles hide every renderer.
		if (gameObject.name == "Rock") {
			transform.Find("Rock").GetComponent<Renderer>().enabled = false;
			Renderer[] renders = GetComponentsInChildren<Renderer>();
			foreach (Renderer render in renders) {
				if (render.name.Contains("Broken")) {
					render.enabled = true;
				} else {
					render.enabled = false;
				}
			}
			GetComponent<Animator>().SetTrigger("Break");
		}
		else {
			GetComponent<Renderer>().enabled = false;
			Renderer[] renders = GetComponentsInChildren<Renderer>();
			foreach (Renderer render in renders) {
				render.enabled = false;
			}
		}
		// With the collider off, no further collisions or triggers reach this obstacle during its
		// remaining three seconds.
		GetComponent<Collider>().enabled = false;
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem fx in particles) {
			if (fx.name.Contains("Break")) {
				fx.GetComponent<Renderer>().enabled = true;
				fx.Play();
			}
		}
	}
}
