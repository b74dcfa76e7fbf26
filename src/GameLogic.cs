/**
 *  GameLogic.cs
 *  Script attached to the game controller
 *  Controls the flow of the game
 */

using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using PlayerPrefs = PreviewLabs.PlayerPrefs;
using Random = UnityEngine.Random;

public class GameLogic : MonoBehaviour {

	/// <summary>
	/// Chosen once when the class is first used. Every platform other than Android gets the iOS id.
	/// </summary>
	private static readonly string GAME_ID = Application.platform == RuntimePlatform.Android ? "YOUR_ANDROID_GAME_ID" : "YOUR_IOS_GAME_ID";

	/**
	 * Devices that are shown test ads.
	 */
	private static readonly List<string> exemptDevices = new List<string>
	{
		"TEST_DEVICE_ID_1",
		"TEST_DEVICE_ID_2",
		"TEST_DEVICE_ID_3",
		"TEST_DEVICE_ID_4",
	};

	/// <summary>
	/// Normal flow: Main_Menu, then Starting_Game after a start or restart tap, then New_Wave,
	/// Playing and Wind_Down, which loops back to New_Wave. checkForGameOver moves play to
	/// Ending_Game, and Ending_Game moves to Game_Over. States 1 to 4 count as in-game, so a tap or
	/// Escape there pauses instead of acting on buttons.
	/// </summary>
	public enum GameState : int {
		Main_Menu    = 0,
		Starting_Game = 1,
		New_Wave 	 = 2,
		Playing 	 = 3,
		Wind_Down 	 = 4,
		Ending_Game  = 5,
		Game_Over    = 6,
	}

	/// <summary>
	/// Set from bonusWaves when Wind_Down advances the wave, and cleared on game start and game
	/// end. Any value other than None raises the distance a wave needs from 42 to 66. In New_Wave,
	/// BridgeBlizzard and the three storm types queue weather and skip the level's usual preset;
	/// Holes and IcyWindStorm fall through to the level preset.
	/// </summary>
	public enum BonusWaveType : int {
		None = 0,
		BridgeBlizzard = 1,
		BridgeRainStorm = 2,
		BridgeWindStorm = 3,
		SlushStorm = 4,
		Holes = 5,
		IcyWindStorm = 6,
	}

	/// <summary>
	/// Object tagged GameScripts. It holds UpgradeScreenScript and InputHandlerScript and receives
	/// the SendMessage calls.
	/// </summary>
	private GameObject gameScripts;
	private SpawnAnimals spawnAnimals;
	private SpawnPowerUps spawnPowerups;
	private SpawnGems spawnGems;
	private EnvironmentScript environmentScript;
	private LifeBarScript lifeBar;
	/// <summary>
	/// Held at -2 through Starting_Game; SaveHighscore clamps negatives to 0 before storing.
	/// </summary>
	public int currentScore = 0;
	public int gemCount = 0;
	public int distance = 0;
	/// <summary>
	/// Value the gem digits show. UpdateGemCounter steps it up toward gemCount and snaps it down at
	/// once when gemCount falls.
	/// </summary>
	public int displayGemCount = 0;
	/// <summary>
	/// Time banked toward the next one-gem step of displayGemCount.
	/// </summary>
	private float gemCounterTimer;
	/// <summary>
	/// Seconds left on the 0.5 s highlight that plays when displayGemCount catches up with
	/// gemCount.
	/// </summary>
	private float gemCounterEffectTimer;
	/// <summary>
	/// Base ground speed for the current wave: 4 + 2 * (wave - 1) / 100. Wave 1 gives 4.0, wave 51
	/// gives 5.0 and wave 100 gives 5.98.
	/// </summary>
	public float groundSpeed = 0.0f;
	/// <summary>
	/// A constant multiplier of 1.0.
	/// </summary>
	public float gemSpawnMultiplier
	{
		get
		{
			return 1.0f;
		}
	}
	private float _currentGroundSpeed;
	/// <summary>
	/// Never reads lower than groundSpeed. During the super speed ramp-down a stored value of 3.0
	/// with groundSpeed 4.2 reads as 4.2.
	/// </summary>
	public float currentGroundSpeed
	{
		get
		{
			return Mathf.Max(_currentGroundSpeed, groundSpeed);
		}
		set
		{
			_currentGroundSpeed = value;
		}
	}
	/// <summary>
	/// Time spent in the current state. Each state transition resets it to 0, and the fades and
	/// slides below use it as their clock.
	/// </summary>
	private float timer;
	/// <summary>
	/// Time banked toward the next score point; see the rate math in Update.
	/// </summary>
	private float scoreTimer;
	/// <summary>
	/// Distance time scaled by the current speed ratio; each whole unit adds 1 to distance.
	/// </summary>
	private float distanceTimer;
	/// <summary>
	/// Best wave per level, with index level - 1. Start allocates two entries, and EnterMainMenu
	/// fills them from prefs capped at 100.
	/// </summary>
	private int[] maxWave;
	/// <summary>
	/// Highest unlocked level. It reaches 2 when level 1 wave 30 begins.
	/// </summary>
	private int maxLevel = 1;
	public bool superSpeed = false;
	/// <summary>
	/// Time since super speed began. Values up to 1 are the ramp-up, and the phases run until
	/// speedDuration.
	/// </summary>
	private float speedTimer;
	/// <summary>
	/// Total super speed length in seconds, set from the Rampage upgrade level by startSuperSpeed.
	/// </summary>
	private float speedDuration;
	public bool paused = false;
	/// <summary>
	/// Gap between the reading stored at the last calibration and the reading taken when the game
	/// paused. It is reapplied on resume.
	/// </summary>
	private Vector3 pauseOffset;
	public GameState currentState = GameState.Main_Menu; //current state of the game
	public int waveNumber; //the current wave of animals to spawn
	/// <summary>
	/// Wave reached when the player died. The share text and the gameOver analytics use it after
	/// waveNumber is reset to 0.
	/// </summary>
	public int saveWaveNumber;
	public int levelNumber = 1; //the current level of animals to spawn
	/// <summary>
	/// Wave the next run starts on. EnterMainMenu zeroes it, and setStartWaveNumber then sets it to
	/// 1 or a multiple of 5.
	/// </summary>
	private int startWaveNumber = 0;
	private int startLevelNumber = 1;
	/// <summary>
	/// Baseline copied from SpawnAnimals in Start. Each run restores it, and each wave scales from
	/// it.
	/// </summary>
	private float startSpeedMultiplier;
	private int startSpawnRate;
	public GameObject player;
	/// <summary>
	/// Five-digit high score display. Start fills indexes 0 to 4, with 0 as the ten-thousands
	/// digit.
	/// </summary>
	private ScoreScript[] highScoreCounter = new ScoreScript[6];
	/// <summary>
	/// Gem count digits. Index 4 is the ones digit, so highlights count from index 4 downward.
	/// </summary>
	private GameObject[] gemCounter = new GameObject[5];
	public AudioClip smallClick;
	public AudioClip bigClick;
	public AudioClip[] music;
	public AudioSource BGMusic;
	public Texture2D musicOn;
	public Texture2D musicOff;
	/// <summary>
	/// Inverse of the calibration rotation. Until Calibrate runs it is the identity, so readings
	/// pass through unchanged.
	/// </summary>
	private Matrix4x4 baseMatrix = Matrix4x4.identity;
	private Vector3 accelerationAtCalibration = Vector3.zero;
	/// <summary>
	/// While true, tapUI ignores every tap.
	/// </summary>
	private bool busyInSocial = false;
	public BonusWaveType bonusType = BonusWaveType.None;
	/// <summary>
	/// Maps (level, wave) to a bonus type. Tuple compares by value, so the new Tuple built in
	/// Wind_Down finds these entries. The lookup runs after waveNumber has been incremented, so
	/// reaching level 1 wave 29 makes that wave a BridgeBlizzard.
	/// </summary>
	private Dictionary<Tuple<int,int>,BonusWaveType> bonusWaves = 
		new Dictionary<Tuple<int, int>, BonusWaveType>
		{
			{ new Tuple<int, int>(1, 29), BonusWaveType.BridgeBlizzard },
			{ new Tuple<int, int>(1, 64), BonusWaveType.BridgeRainStorm },
			{ new Tuple<int, int>(1, 99), BonusWaveType.BridgeWindStorm },
			{ new Tuple<int, int>(2, 29), BonusWaveType.SlushStorm },
			{ new Tuple<int, int>(2, 64), BonusWaveType.Holes },
			{ new Tuple<int, int>(2, 99), BonusWaveType.IcyWindStorm },
		};

	/// <summary>
	/// Runs before Start.
	/// </summary>
	void Awake()
	{
		KeepAwakeScript.KeepAwake();
	}
 
 	// Use this for initialization
	void Start ()
	{
		// gameScripts must be found before LoadUnlockedUpgrades, which reads UpgradeScreenScript
		// from it.
		gameScripts = GameObject.FindWithTag("GameScripts");
		spawnAnimals = GameObject.Find("Animal Group").GetComponent<SpawnAnimals>();
		spawnPowerups = GameObject.Find("Powerup Group").GetComponent<SpawnPowerUps>();
		spawnGems = GameObject.Find("Gem Group").GetComponent<SpawnGems>();
		environmentScript = GameObject.Find("Environment Group").GetComponent<EnvironmentScript>();
		lifeBar = GameObject.Find("lifeBarFull").GetComponent<LifeBarScript>();
		BGMusic = GameObject.Find("BGMusic").GetComponent<AudioSource>();
		// Restores the saved music choice. Absent prefs mean on, and the music button texture is
		// matched to it.
		BGMusic.enabled = LoadMusicEnabled();
		GameObject.Find("music").GetComponent<GUITexture>().texture = BGMusic.enabled ? musicOn : musicOff;
		maxWave = new int[2];

		// Ads are set up on mobile only. The listed devices and debug builds get test ads.
		if (Application.isMobilePlatform)
		{
			bool testMode = exemptDevices.Contains(SystemInfo.deviceUniqueIdentifier) || Debug.isDebugBuild;
			Advertisement.Initialize(GAME_ID, testMode);
			Advertisement.Banner.SetPosition(BannerPosition.TOP_CENTER);
			Advertisement.Banner.Load("MainMenu");
		}

		// Captures the inspector values before any wave changes them, so every run can be reset to
		// them.
		startSpeedMultiplier = spawnAnimals.speedMultiplier;
		startSpawnRate = spawnAnimals.spawnRate;
		_currentGroundSpeed = groundSpeed;		
		// Upgrade levels must be loaded before the upgrade screen is drawn and before anything
		// indexes upgradeLevel.
		LoadUnlockedUpgrades();
		// Fetched with GetComponentInParent, not through gameScripts.
		GetComponentInParent<UpgradeScreenScript>().updateUpgradeScreen();
		gemCount = GetGemCount();
		// Starting equal keeps the gem counter from counting up from 0 on launch.
		displayGemCount = gemCount;
		timer = 0;
		highScoreCounter[0] = GameObject.Find("highscore0").GetComponent<ScoreScript>();
		highScoreCounter[1] = GameObject.Find("highscore1").GetComponent<ScoreScript>();
		highScoreCounter[2] = GameObject.Find("highscore2").GetComponent<ScoreScript>();
		highScoreCounter[3] = GameObject.Find("highscore3").GetComponent<ScoreScript>();
		highScoreCounter[4] = GameObject.Find("highscore4").GetComponent<ScoreScript>();
		gemCounter[0] = GameObject.Find("gems0");
		gemCounter[1] = GameObject.Find("gems1");
		gemCounter[2] = GameObject.Find("gems2");
		gemCounter[3] = GameObject.Find("gems3");
		gemCounter[4] = GameObject.Find("gems4");
		// Called last because it reads maxWave, BGMusic and highScoreCounter, all set above.
		EnterMainMenu();
	}

	public int GetHighScore()
	{
		// Returns 0 when no score has been saved.
		return PlayerPrefs.HasKey("highscore") ? PlayerPrefs.GetInt("highscore") : 0;
	}

	/// <summary>
	/// Best wave for a level counted from 1. It returns 0 when nothing is stored.
	/// </summary>
	public int GetMaxWave(int whichLevel)
	{
		// Start converting from old PlayerPrefs if needed.
		if (PlayerPrefs.HasKey("maxWave"))
		{
			// Moves a value stored under the single unnumbered key into level 1's key. Deleting
			// the old key limits this to one run.
			PlayerPrefs.SetInt("maxWave1", PlayerPrefs.GetInt("maxWave"));
			PlayerPrefs.DeleteKey("maxWave");
		}

		return PlayerPrefs.HasKey("maxWave" + whichLevel) ? PlayerPrefs.GetInt("maxWave" + whichLevel) : 0;
	}

	public int GetMaxLevel()
	{
		// Defaults to 1, so level 1 is always selectable.
		return PlayerPrefs.HasKey("maxLevel") ? PlayerPrefs.GetInt("maxLevel") : 1;
	}

	public int GetGemCount()
	{
		// Returns 0 when no count has been saved.
		return PlayerPrefs.HasKey("gemCount") ? PlayerPrefs.GetInt("gemCount") : 0;
	}

	/**
	 * Saves all of the player pref data owned by this class.
	 */
	public void SavePlayerPrefs()
	{
		// The high score, wave and level savers only raise stored values. The gem count is
		// overwritten. This runs after each wave, on every Ending_Game frame, and on quit or app
		// pause.
		SaveHighscore(currentScore);
		// Writes maxWave1 and maxWave2 from maxWave[0] and maxWave[1].
		for (int level = 0; level < maxWave.Length; level++)
		{
			SaveMaxWave(level + 1, maxWave[level]);
		}
		SaveMaxLevel(maxLevel);
		SaveGemCount(gemCount);
		SaveUnlockedUpgrades();
		PlayerPrefs.SetString("version", Application.version);
		// Pushes the buffered values out to storage.
		PlayerPrefs.Flush();
	}

	/**
	 * Loads all the upgrades that are unlocked.
	 */
	public void LoadUnlockedUpgrades()
	{
		// upgradeLevel is cleared first so the Add calls below do not meet keys already present. A
		// missing pref loads as level 0.
		var upgradeScreen = gameScripts.GetComponent<UpgradeScreenScript>();
		// After this all five upgrade types are present, which the direct upgradeLevel[...]
		// indexing elsewhere depends on.
		upgradeScreen.upgradeLevel.Clear();
		upgradeScreen.upgradeLevel.Add(UpgradeScreenScript.UpgradeType.AirStrike, PlayerPrefs.GetInt("airStrikeUpgrade", 0));
		upgradeScreen.upgradeLevel.Add(UpgradeScreenScript.UpgradeType.Rampage, PlayerPrefs.GetInt("rampageUpgrade", 0));
		upgradeScreen.upgradeLevel.Add(UpgradeScreenScript.UpgradeType.GemMagnet, PlayerPrefs.GetInt("gemMagnetUpgrade", 0));
		upgradeScreen.upgradeLevel.Add(UpgradeScreenScript.UpgradeType.GemMultiplier, PlayerPrefs.GetInt("gemMultiplierUpgrade", 0));
		upgradeScreen.upgradeLevel.Add(UpgradeScreenScript.UpgradeType.Wayfarer, PlayerPrefs.GetInt("wayfarerUpgrade", 0));
	}

	/**
	 * Saves all the upgrades that are unlocked.
	 */
	public void SaveUnlockedUpgrades()
	{
		// A type absent from upgradeLevel is saved as 0.
		var upgradeScreen = gameScripts.GetComponent<UpgradeScreenScript>();
		PlayerPrefs.SetInt("airStrikeUpgrade", upgradeScreen.upgradeLevel.GetValueOrDefault(UpgradeScreenScript.UpgradeType.AirStrike, 0));
		PlayerPrefs.SetInt("rampageUpgrade", upgradeScreen.upgradeLevel.GetValueOrDefault(UpgradeScreenScript.UpgradeType.Rampage, 0));
		PlayerPrefs.SetInt("gemMagnetUpgrade", upgradeScreen.upgradeLevel.GetValueOrDefault(UpgradeScreenScript.UpgradeType.GemMagnet, 0));
		PlayerPrefs.SetInt("gemMultiplierUpgrade", upgradeScreen.upgradeLevel.GetValueOrDefault(UpgradeScreenScript.UpgradeType.GemMultiplier, 0));
		PlayerPrefs.SetInt("wayfarerUpgrade", upgradeScreen.upgradeLevel.GetValueOrDefault(UpgradeScreenScript.UpgradeType.Wayfarer, 0));
	}

	/**
	 * Saves the player's new highscore if it'd better than their current one.
	 * @param myHighScore the highscore to attempt to save.
	 */
	public void SaveHighscore(int myHighScore)
	{
		// A score below 0, such as the -2 held during Starting_Game, is stored as 0. An existing
		// value is replaced only by a strictly higher one: stored 120 with 95 offered stays 120.
		string scoreString = "highscore";
		int thisHighScore;

		if (myHighScore < 0)
		{
			thisHighScore = 0;
		}
		else
		{
			thisHighScore = myHighScore;
		}
		
		if (PlayerPrefs.HasKey(scoreString))
		{
			if (PlayerPrefs.GetInt(scoreString) < thisHighScore)
			{
				PlayerPrefs.SetInt(scoreString, thisHighScore);
			}
		}
		else
		{
			PlayerPrefs.SetInt(scoreString, thisHighScore);
		}
	}

	public void SaveMaxWave(int whichLevel, int thisMaxWave)
	{
		// Same rules as SaveHighscore, keyed per level. Level 2 uses "maxWave2".
		string waveString = "maxWave" + whichLevel;

		if (thisMaxWave < 0)
		{
			thisMaxWave = 0;
		}
		
		if (PlayerPrefs.HasKey(waveString))
		{
			if (PlayerPrefs.GetInt(waveString) < thisMaxWave)
			{
				PlayerPrefs.SetInt(waveString, thisMaxWave);
			}
		}
		else
		{
			PlayerPrefs.SetInt(waveString, thisMaxWave);
		}
	}
	
	public void SaveMaxLevel(int thisMaxLevel)
	{
		// Only raises the stored level, and clamps negatives to 0.
		string levelString = "maxLevel";

		if (thisMaxLevel < 0)
		{
			thisMaxLevel = 0;
		}
		
		if (PlayerPrefs.HasKey(levelString))
		{
			if (PlayerPrefs.GetInt(levelString) < thisMaxLevel)
			{
				PlayerPrefs.SetInt(levelString, thisMaxLevel);
			}
		}
		else
		{
			PlayerPrefs.SetInt(levelString, thisMaxLevel);
		}
	}

	public void SaveGemCount(int howMany)
	{
		// Overwrites the stored count, unlike the other savers, so spending gems lowers it.
		// Negatives become 0.
		string gemString = "gemCount";

		if (howMany < 0)
		{
			howMany = 0;
		}

		PlayerPrefs.SetInt(gemString, howMany);	
	}

	public void SaveMusicEnabled(bool enabled)
	{
		PlayerPrefs.SetBool("musicOn", enabled);	
	}

	public bool LoadMusicEnabled()
	{
		// Defaults to true when the key is absent.
		return PlayerPrefs.GetBool("musicOn", true);	
	}

	/// <summary>
	/// Removes animals only, and does it at once within this frame. Gems, power-ups and weather are
	/// left in place. Used when a run starts.
	/// </summary>
	private void clearMobs()
	{
		//delete ALL the mobby-bois
		GameObject[] mobs = GameObject.FindGameObjectsWithTag("Animal");
		foreach(GameObject mob in mobs)
		{
			DestroyImmediate(mob);
		}
	}

	/// <summary>
	/// Animals and power-ups go through their own Die methods. Gems, mud, obstacles and weather
	/// objects are removed with Destroy at the end of the frame.
	/// </summary>
	private void clearPlayField()
	{
		//delete ALL the mobby-bois
		GameObject[] mobs = GameObject.FindGameObjectsWithTag("Animal");
		foreach(GameObject mob in mobs)
		{
			// Random.value lies in 0 to 1, so x and z each shift by between -0.05 and +0.05 before
			// the animal dies.
			mob.GetComponent<AnimalScript>().Die(new Vector3(mob.transform.position.x+Random.value*0.1f-0.05f,
															 mob.transform.position.y,
															 mob.transform.position.z+Random.value*0.1f-0.05f));
		}
		GameObject[] powerups = GameObject.FindGameObjectsWithTag("PowerUp");
		foreach(GameObject power in powerups)
		{
			power.GetComponent<PowerUpScript>().Die();
		}
		//delete ALL the gems
		GameObject[] gems = GameObject.FindGameObjectsWithTag("Gem");
		foreach(GameObject mineral in gems)
		{
			Destroy(mineral);
		}
		//delete ALL the mud
		GameObject[] mudballs = GameObject.FindGameObjectsWithTag("Mud");
		foreach(GameObject mudball in mudballs)
		{
			Destroy(mudball);
		}
		//delete ALL the boulders
		GameObject[] boulders = GameObject.FindGameObjectsWithTag("Obstacle");
		foreach(GameObject boulder in boulders)
		{
			Destroy(boulder);
		}
		//delete ALL the environmental effects
		GameObject[] weather = GameObject.FindGameObjectsWithTag("Environmental");
		foreach(GameObject cloud in weather)
		{
			Destroy(cloud);
		}
	}

	/// <summary>
	/// Creates the player at the origin and then moves it to (0, 7, -7). The name "Player" matters
	/// because pauseGame looks the object up by name.
	/// </summary>
	private GameObject spawnPlayer()
	{
		//spawn player
		GameObject myPlayer = (GameObject) Instantiate(player, 
			                            new Vector3(0, 0, 0), 
			                            Quaternion.Euler(0, 0, 0));
		myPlayer.name = "Player";
		myPlayer.transform.position = new Vector3(0f, 7f, -7f);
		return myPlayer;
	}

	/// <summary>
	/// Falling below local y -2 or drifting behind local z -11.85 ends the life. With no player
	/// present nothing happens.
	/// </summary>
	private void checkForGameOver()
	{
		GameObject myPlayer = GameObject.FindWithTag("Player");
		//check to see if player went off the map
		if (myPlayer != null) {
			if (myPlayer.transform.localPosition.y < -2f || myPlayer.transform.localPosition.z < -11.85f)
			{
				//badly moving off screen
				//kill player
				if (myPlayer.GetComponent<PlayerScript>().extraLife) {
					DestroyImmediate(myPlayer);
					GameObject newPlayer = spawnPlayer();
					if (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.AirStrike] >= 4) {
						newPlayer.GetComponent<PlayerScript>().airStrike(new Vector3(0, 0.5f, 0), 1);
					}
					lifeBar.setLife(0.0f);
				} else {
					// Out of lives: the wave reached is kept for sharing and analytics, and
					// Ending_Game starts with its timer at 0.
					timer = 0;
					saveWaveNumber = waveNumber;
					currentState = GameState.Ending_Game;
					Destroy(myPlayer);
				}
			}
		}
	}

	public void startSuperSpeed()
	{
		// Triggering again during super speed sets the timer to 1.0. That skips the ramp-up and
		// restarts the full-speed plateau.
		if (superSpeed)
		{
			// Already happening, just reset the timer to max power.
			speedTimer = 1.0f;
		}
		else
		{
			// Start the super power timer from the beginning
			speedTimer = 0;
			// And signal that we're doing super speed.
			superSpeed = true;
		}

		// Update duration if rampage is improved.
		switch (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage])
		{
			// Rampage 0 gives 7.5 s, 1 or 2 give 8.5 s, and 3 or 4 give 9.0 s. A level outside 0
			// to 4 leaves speedDuration at its previous value.
			case 0:
			{
			   	speedDuration = 7.5f;
			   	break;
		   	}
			case 1:
			{
			   	speedDuration = 8.5f;
			   	break;
		   	}
			case 2:
			{
			   	speedDuration = 8.5f;
			   	break;
		   	}
			case 3:
			{
			   	speedDuration = 9.0f;
			   	break;
		   	}
			case 4:
			{
			   	speedDuration = 9.0f;
			   	break;
		   	}
		}
	}

	/// <summary>
	/// Called each unpaused frame while superSpeed is set. It runs four phases on speedTimer: ramp
	/// up over 0 to 1 s, full speed until speedDuration - 1, ramp down over the last second, then
	/// reset. Speeds are recomputed from the current groundSpeed every frame.
	/// </summary>
	public void handleSuperSpeed()
	{
		speedTimer += Time.deltaTime;
		GameObject myPlayer = GameObject.FindWithTag("Player");

		// If we're still in the power up phase...
		if (speedTimer <= 1.0f)
		{
			// Gradually increase the speed
			if (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage] > 1)
			{
				// Rampage 0 with groundSpeed 4 at t = 0.5 gives 4 * 0.5 * 2 + 4 = 8. At t = 1 the
				// speed reaches 12, which is three times base.
				currentGroundSpeed = groundSpeed * speedTimer * 2.5f + groundSpeed;
			} else {
				currentGroundSpeed = groundSpeed * speedTimer * 2.0f + groundSpeed;
			}
			// Gradually increase player size.
			if (myPlayer != null)
			{
				if (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage] >= 4) {
					// Only at Rampage 4 and above does the player grow, scaling from 1.0 to 1.5
					// over the ramp-up.
					myPlayer.transform.localScale = new Vector3(speedTimer*0.5f + 1.0f, speedTimer*0.5f + 1.0f, speedTimer*0.5f + 1.0f);
				}
				// Green and blue fall from 1 to 0, fading the player's Mesh child from white to
				// red.
				myPlayer.transform.Find("Mesh").GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f - speedTimer, 1.0f - speedTimer);
			}
		}
		else if (speedTimer > 1.0f && speedTimer < speedDuration - 1.0f)
		{
			// And set it at full speed
			if (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage] > 1)
			{
				// Plateau: 3x base speed, or 3.5x above Rampage 1.
				currentGroundSpeed = groundSpeed * 3.5f;
			} else {
				currentGroundSpeed = groundSpeed * 3.0f;
			}
			// And set player size.
			if (myPlayer != null)
			{
				if (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage] >= 4) {
					myPlayer.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				}
				myPlayer.transform.Find("Mesh").GetComponent<Renderer>().material.color = Color.red;
			}
		}
		else if (speedTimer >= speedDuration - 1.0f && speedTimer < speedDuration)
		{
			// Gradually decrease the speed
			if (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage] > 1)
			{
				// Ramp-down with d = 7.5 and base 4 at t = 7.0: 12 - 0.5 * 2 * 4 = 8, reaching 4
				// at t = 7.5. The currentGroundSpeed getter keeps this from going below base.
				currentGroundSpeed = groundSpeed * 3.5f - (speedTimer - (speedDuration - 1.0f))*2.5f*groundSpeed;
			} else {
				currentGroundSpeed = groundSpeed * 3.0f - (speedTimer - (speedDuration - 1.0f))*2f*groundSpeed;
			}
			// Gradually decrease player size.
			if (myPlayer != null)
			{
				if (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage] >= 4) {
					myPlayer.transform.localScale = new Vector3((speedDuration-speedTimer) * 0.5f + 1.0f, (speedDuration-speedTimer) * 0.5f + 1.0f, (speedDuration-speedTimer) * 0.5f + 1.0f);
				}
				// Green and blue climb from 0 back to 1, returning red to white.
				myPlayer.transform.Find("Mesh").GetComponent<Renderer>().material.color = new Color(1.0f, speedTimer - (speedDuration - 1.0f), speedTimer - (speedDuration - 1.0f));
			}
		}

		// If we've been super speedy for our duration, revert back to normal.
		if (speedTimer >= speedDuration)
		{
			// And set player size.
			if (myPlayer != null)
			{
				if (gameScripts.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage] >= 4) {
					myPlayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				myPlayer.transform.Find("Mesh").GetComponent<Renderer>().material.color = Color.white;
			}
			currentGroundSpeed = groundSpeed;
			speedTimer = 0;
			// And end super powered state.
			superSpeed = false;
		}
	}

	/**
	 * Recalibrates the accelerometer for current positioning
	 * @param offset optional offset from current device rotation
	 */
	public void Calibrate(Vector3 offset = new Vector3())
	{
		// The raw reading is kept so pauseGame can measure how the device moved while paused.
		accelerationAtCalibration = Input.acceleration;
		
		// Adjusts the quaternion with current device rotation
		Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0f, 0f, -1f), accelerationAtCalibration + offset);
		
		// Creates the rotation matrix from the quaternion and stores the inverted value
		Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1f, 1f, 1f));
		// Storing the inverse means CalibratedAcceleration rotates the calibrated rest reading
		// onto (0, 0, -1), so the pose held at calibration reads as level.
		baseMatrix = matrix.inverse;
	}

	/**
	 * Calibrated accelerometer readings, reflecting
	 *  current movement while in device's original pitch and roll
	 * @return Calibrated Vector3 of accelerometer input
	 */
	public Vector3 CalibratedAcceleration
	{
		get
		{
			// Until the first Calibrate call this returns the raw reading, because baseMatrix
			// starts as the identity.
			return baseMatrix.MultiplyVector(Input.acceleration);
		}
	}

	/// <summary>
	/// Every tap comes through here. During play any tap toggles pause and nothing else is checked.
	/// Outside play, buttons are hit-tested in order. Help, links and music do not return, so later
	/// tests still run; the others return once handled.
	/// </summary>
	public void tapUI(Vector3 position)
	{
		if (busyInSocial)
		{
			return;
		}
		// Pause on tap.
		if (currentState == GameState.Starting_Game ||
			currentState == GameState.New_Wave ||
			currentState == GameState.Playing ||
			currentState == GameState.Wind_Down)
		{
			pauseGame();
			return;
		}

		//menu/pause screen logic//

		//user pressed Help button
		if (GameObject.Find("help").GetComponent<GUITexture>().HitTest(position))
		{
			// Screen changes are requested by sending an AnchorPoint value to the scripts on
			// gameScripts.
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.HELP));
			Analytics.CustomEvent("enterHelp");
		}
		//user pressed Email button
		if (GameObject.Find("issuesorcomments").GetComponent<GUITexture>().HitTest(position) ||
		    GameObject.Find("issuesarrow").GetComponent<GUITexture>().HitTest(position))
		{
			// Opens a mail composer through a mailto link.
			Application.OpenURL ("mailto:feedback@stampede-game.example?subject=Stampede%20Feedback");
		}
		//user pressed Privacy button
		if (GameObject.Find("privacypolicy").GetComponent<GUITexture>().HitTest(position) ||
		    GameObject.Find("privacypolicyarrow").GetComponent<GUITexture>().HitTest(position))
		{
			Application.OpenURL ("https://stampede-game.example/stampede/privacy-policy/");
		}
		//user pressed Credits button
		if (GameObject.Find("credits").GetComponent<GUITexture>().HitTest(position) ||
		    GameObject.Find("creditsarrow").GetComponent<GUITexture>().HitTest(position))
		{
			Application.OpenURL ("https://stampede-game.example/stampede/credits/");
		}
		//user pressed Music button
		if (GameObject.Find("music").GetComponent<GUITexture>().HitTest(position))
		{
			// Flips music on or off, swaps the button texture to match, and saves the choice.
			if (BGMusic.enabled)
			{
				GameObject.Find("music").GetComponent<GUITexture>().texture = musicOff;
				BGMusic.enabled = false;
			}
			else
			{
				GameObject.Find("music").GetComponent<GUITexture>().texture = musicOn;
				BGMusic.enabled = true;
			}
			SaveMusicEnabled(BGMusic.enabled);
		}
		 //user pressed Start button
		if (GameObject.Find("start").GetComponent<GUITexture>().HitTest(position))
		{
			// Start: calibrates so the tilt held now counts as neutral. It resets wave, level and
			// spawner values to the chosen start, clears leftover animals, and enters
			// Starting_Game. Volume and pitch are randomized slightly on each click.
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.START));
			Calibrate();
			timer = 0;
			waveNumber = startWaveNumber;
			levelNumber = startLevelNumber;
			spawnAnimals.spawnRate = startSpawnRate;
			spawnAnimals.speedMultiplier = startSpeedMultiplier;
			clearMobs();
			currentState = GameState.Starting_Game;
			gameObject.GetComponent<AudioSource>().clip = smallClick;
			gameObject.GetComponent<AudioSource>().volume = Random.Range(0.9f, 1.0f);
			gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
			gameObject.GetComponent<AudioSource>().Play();
			return;
		}
		//menu/pause screen logic//

		//main menu logic//

		//user pressed Spend Gems button
		if (GameObject.Find("spendgems").GetComponent<GUITexture>().HitTest(position))
		{
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.UPGRADE));
			timer = 0;
			gameObject.GetComponent<AudioSource>().clip = bigClick;
			gameObject.GetComponent<AudioSource>().volume = Random.Range(0.2f, 0.25f);
			gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
			gameObject.GetComponent<AudioSource>().Play();
			Analytics.CustomEvent("enterSpendGems", new Dictionary<string, object>
			{
				{ "gems", gemCount },
			});
			return;
		}
		//user pressed Air Strike Button
		if (GameObject.Find("airstrikearea").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.AirStrike] < 4)
		{
			Analytics.CustomEvent("enterUpgradeInfo", new Dictionary<string, object>
			{
				{ "type", UpgradeScreenScript.UpgradeType.AirStrike },
			});
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.UPGRADEINFO));
			gameScripts.GetComponent<UpgradeScreenScript>().selectedUpgrade = UpgradeScreenScript.UpgradeType.AirStrike;
			gameScripts.GetComponent<UpgradeScreenScript>().updateInfoScreen();
			return;
		}
		//user pressed Rampage Button
		if (GameObject.Find("rampagearea").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Rampage] < 4)
		{
			Analytics.CustomEvent("enterUpgradeInfo", new Dictionary<string, object>
			{
				{ "type", UpgradeScreenScript.UpgradeType.Rampage },
			});
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.UPGRADEINFO));
			gameScripts.GetComponent<UpgradeScreenScript>().selectedUpgrade = UpgradeScreenScript.UpgradeType.Rampage;
			gameScripts.GetComponent<UpgradeScreenScript>().updateInfoScreen();
			return;
		}
		//user pressed Gem Magnet Button
		if (GameObject.Find("gemmagnetarea").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.GemMagnet] < 4)
		{
			Analytics.CustomEvent("enterUpgradeInfo", new Dictionary<string, object>
			{
				{ "type", UpgradeScreenScript.UpgradeType.GemMagnet },
			});
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.UPGRADEINFO));
			gameScripts.GetComponent<UpgradeScreenScript>().selectedUpgrade = UpgradeScreenScript.UpgradeType.GemMagnet;
			gameScripts.GetComponent<UpgradeScreenScript>().updateInfoScreen();
			return;
		}
		//user pressed Gem Multiplier Button
		if (GameObject.Find("gemmultiplierarea").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.GemMultiplier] < 4)
		{
			Analytics.CustomEvent("enterUpgradeInfo", new Dictionary<string, object>
			{
				{ "type", UpgradeScreenScript.UpgradeType.GemMultiplier },
			});
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.UPGRADEINFO));
			gameScripts.GetComponent<UpgradeScreenScript>().selectedUpgrade = UpgradeScreenScript.UpgradeType.GemMultiplier;
			gameScripts.GetComponent<UpgradeScreenScript>().updateInfoScreen();
			return;
		}

		if (GameObject.Find("wayfarerarea").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Wayfarer] < 4)
		{
			Analytics.CustomEvent("enterUpgradeInfo", new Dictionary<string, object>
			{
				{ "type", UpgradeScreenScript.UpgradeType.Wayfarer },
			});
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.UPGRADEINFO));
			gameScripts.GetComponent<UpgradeScreenScript>().selectedUpgrade = UpgradeScreenScript.UpgradeType.Wayfarer;
			gameScripts.GetComponent<UpgradeScreenScript>().updateInfoScreen();
			return;
		}

		//user pressed Buy Button
		if (GameObject.Find("buy").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().canAfford)
		{
			gameScripts.SendMessage("makePurchase");
			return;
		}
		//user pressed Back Arrow (exiting upgrade screen)
		if (GameObject.Find("back").GetComponent<GUITexture>().HitTest(position) ||
		    GameObject.Find("helpback").GetComponent<GUITexture>().HitTest(position))
		{
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.MAINMENU));
			timer = 0;
			gameObject.GetComponent<AudioSource>().clip = bigClick;
			gameObject.GetComponent<AudioSource>().volume = Random.Range(0.2f, 0.25f);
			gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
			gameObject.GetComponent<AudioSource>().Play();
			Analytics.CustomEvent("enterMainMenu");
			return;
		}
 		//user pressed Back Arrow (exiting upgrade info screen)
		if (GameObject.Find("upgradeinfoback").GetComponent<GUITexture>().HitTest(position))
		{
			gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.UPGRADE));
			timer = 0;
			gameObject.GetComponent<AudioSource>().clip = bigClick;
			gameObject.GetComponent<AudioSource>().volume = Random.Range(0.2f, 0.25f);
			gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
			gameObject.GetComponent<AudioSource>().Play();
			UpdateSpendGemsColor();
			return;
		}
		//user pressed selectLevelLeft
		if (GameObject.Find("selectLevelLeft").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.Find("selectLevelLeft").GetComponent<GUITexture>().enabled)
		{
			// Wraps below 1 to maxLevel. With maxLevel 2 the sequence is 1, then 0, then 2.
			startLevelNumber--;
			if (startLevelNumber < 1)
			{
				startLevelNumber = maxLevel;
			}
			
			if (startLevelNumber > maxLevel)
			{
				startLevelNumber = 1;
			}
			GameObject.Find("selectLevel1").GetComponent<ScoreScript>().forceNumber = startLevelNumber; // This is hacky.
			GameObject.Find("selectLevel1").GetComponent<ScoreScript>().SetTexture();
			// Changing level picks that level's highest checkpoint, rebuilds the ground and speed
			// for it, and fades to the level's preset over 0.1.
			clearPlayField();
			setStartWaveNumber();
			GroundScript.ResetGround(startLevelNumber, startWaveNumber);
			// Start wave 25 gives 4 + 2 * 24 / 100 = 4.48.
			groundSpeed = 4.0f + 2.0f * (startWaveNumber-1) / 100.0f;
			switch (startLevelNumber)
			{
				case 1:
				{
					environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Sunny_Day, 0.1f);
					break;
				}
				case 2:
				{
					environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Icy_Day, 0.1f);
					break;
				}
			}			
			gameObject.GetComponent<AudioSource>().clip = smallClick;
			gameObject.GetComponent<AudioSource>().volume = Random.Range(0.9f, 1.0f);
			gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
			gameObject.GetComponent<AudioSource>().Play();
			return;
		}
		//user pressed selectLevelRight
		if (GameObject.Find("selectLevelRight").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.Find("selectLevelRight").GetComponent<GUITexture>().enabled)
		{
			// Wraps past maxLevel back to 1. With maxLevel 2 the sequence is 2, then 3, then 1.
			startLevelNumber++;
			if (startLevelNumber < 1)
			{
				startLevelNumber = maxLevel;
			}
			
			if (startLevelNumber > maxLevel)
			{
				startLevelNumber = 1;
			}
			GameObject.Find("selectLevel1").GetComponent<ScoreScript>().forceNumber = startLevelNumber; // This is hacky.
			GameObject.Find("selectLevel1").GetComponent<ScoreScript>().SetTexture();
			clearPlayField();
			setStartWaveNumber();
			GroundScript.ResetGround(startLevelNumber, startWaveNumber);
			groundSpeed = 4.0f + 2.0f * (startWaveNumber-1) / 100.0f;
			switch (startLevelNumber)
			{
				case 1:
				{
					environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Sunny_Day, 0.1f);
					break;
				}
				case 2:
				{
					environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Icy_Day, 0.1f);
					break;
				}
			}
			gameObject.GetComponent<AudioSource>().clip = smallClick;
			gameObject.GetComponent<AudioSource>().volume = Random.Range(0.9f, 1.0f);
			gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
			gameObject.GetComponent<AudioSource>().Play();
			return;
		}
		//user pressed selectWaveLeft
		if (GameObject.Find("selectWaveLeft").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.Find("selectWaveLeft").GetComponent<GUITexture>().enabled)
		{
			// Steps down by 5. Going below 0 wraps to the highest multiple of 5 not above the
			// level's best, and 0 becomes 1. With best 37: 35 goes to 30, 5 goes to 0 then 1, and
			// 1 goes to -4 then 35.
			startWaveNumber-=5;
			if (startWaveNumber < 0)
			{
				startWaveNumber = maxWave[startLevelNumber-1]/5 * 5;
			}
			
			if (startWaveNumber == 0)
			{
				startWaveNumber = 1;
			}

			UpdateStartWaveDisplay();
			clearPlayField();
			GroundScript.ResetGround(startLevelNumber, startWaveNumber);
			groundSpeed = 4.0f + 2.0f * (startWaveNumber-1) / 100.0f;
			gameObject.GetComponent<AudioSource>().clip = smallClick;
			gameObject.GetComponent<AudioSource>().volume = Random.Range(0.9f, 1.0f);
			gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
			gameObject.GetComponent<AudioSource>().Play();
			return;
		}
		//user pressed selectWaveRight
		if (GameObject.Find("selectWaveRight").GetComponent<GUITexture>().HitTest(position) &&
			GameObject.Find("selectWaveLeft").GetComponent<GUITexture>().enabled)
		{
			// Steps up by 5 only if the level's best reaches the target, otherwise wraps to 1. The
			// 6-to-5 rule realigns 1 + 5 onto the multiples of 5. With best 37: 1 goes to 6 then
			// 5, and 35 goes to 1.
			if (maxWave[startLevelNumber-1] >= (startWaveNumber + 5))
			{
				startWaveNumber+=5;
			}
			else
			{
				startWaveNumber = 1;
			}
			
			if (startWaveNumber == 6)
			{
				startWaveNumber = 5;
			}
			if (startWaveNumber > 100)
			{
				startWaveNumber = 1;
			}
			UpdateStartWaveDisplay();
			clearPlayField();
			GroundScript.ResetGround(startLevelNumber, startWaveNumber);
			groundSpeed = 4.0f + 2.0f * (startWaveNumber-1) / 100.0f;
			gameObject.GetComponent<AudioSource>().clip = smallClick;
			gameObject.GetComponent<AudioSource>().volume = Random.Range(0.9f, 1.0f);
			gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
			gameObject.GetComponent<AudioSource>().Play();
			return;
		}
		//main menu logic//
		
		//game over screen logic//

		if (currentState == GameState.Game_Over)
		{
			//user pressed backArrow
			if (GameObject.Find("backArrow").GetComponent<GUITexture>().HitTest(position))
			{
				gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.MAINMENU));
				gameObject.GetComponent<AudioSource>().clip = smallClick;
				gameObject.GetComponent<AudioSource>().volume = Random.Range(0.9f, 1.0f);
				gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
				gameObject.GetComponent<AudioSource>().Play();
				GameObject.Find("mmgemicon").GetComponent<GUIElementScript>().MoveToStart(1.0f);
				GameObject.Find("mmgemxicon").GetComponent<GUIElementScript>().MoveToStart(1.0f);
				GameObject.Find("mmgems0").GetComponent<GUIElementScript>().MoveToStart(1.0f);
				GameObject.Find("mmgems1").GetComponent<GUIElementScript>().MoveToStart(1.0f);
				GameObject.Find("mmgems2").GetComponent<GUIElementScript>().MoveToStart(1.0f);
				GameObject.Find("mmgems3").GetComponent<GUIElementScript>().MoveToStart(1.0f);
				GameObject.Find("mmgems4").GetComponent<GUIElementScript>().MoveToStart(1.0f);
				EnterMainMenu();
				return;
			}
			//user pressed restartArrow
			if (GameObject.Find("restartArrow").GetComponent<GUITexture>().HitTest(position))
			{
				//start new game
				gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.START));
				Calibrate();
				timer = 0;
				waveNumber = startWaveNumber;
				levelNumber = startLevelNumber;
				spawnAnimals.spawnRate = startSpawnRate;
				spawnAnimals.speedMultiplier = startSpeedMultiplier;
				clearMobs();
				currentState = GameState.Starting_Game;
				gameObject.GetComponent<AudioSource>().clip = smallClick;
				gameObject.GetComponent<AudioSource>().volume = Random.Range(0.9f, 1.0f);
				gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
				gameObject.GetComponent<AudioSource>().Play();
				return;
			}
			//user pressed twitter
			if (GameObject.Find("twitter").GetComponent<GUITexture>().HitTest(position))
			{
				// Random.Range with int arguments excludes the upper bound, so which is 0 to 6. A
				// value with no matching case leaves append empty.
				int which = Random.Range(0,7);
				string append = "";
				switch (which)
				{
					case 0:
					{
						append = "Beat that!";
						break;
					}
					case 1:
					{
						append = "I bet you can't beat that!";
						break;
					}
					case 3:
					{
						append = "Can you beat that score?";
						break;
					}
					case 4:
					{
						append = "Can you do better?";
						break;
					}
					case 5:
					{
						append = "Top that!";
						break;
					}
					case 6:
					{
						append = "Piece of cake!";
						break;
					}
				}
				// Ending_Game has already saved the score, so equality means this run set or tied
				// the stored best. Only then is the high score wording used.
				if (GetHighScore() == currentScore)
				{
					SocialShareScript.ShareOnTwitter(
                      	"I just got a HIGHSCORE of " + currentScore + " on wave " + saveWaveNumber + " in Stampede!  " + append + " #Stampede bit.ly/1oURhg0",
                      	"bit.ly/1oURhg0",
                      	"examplestudio",
                      	"examplestudio:Developer of Stampede",
                      	"en");
				}
				else
				{
					SocialShareScript.ShareOnTwitter(
                      	"I just got a score of " + currentScore + " on wave " + saveWaveNumber + " in Stampede! #Stampede bit.ly/1oURhg0",
                      	"bit.ly/1oURhg0",
                      	"examplestudio",
                      	"examplestudio:Developer of Stampede",
                      	"en");
				}
				gameObject.GetComponent<AudioSource>().clip = smallClick;
				gameObject.GetComponent<AudioSource>().volume = Random.Range(0.9f, 1.0f);
				gameObject.GetComponent<AudioSource>().pitch = Random.Range(0.975f, 1.025f);
				gameObject.GetComponent<AudioSource>().Play();
				return;
			}
		}
		//game over screen logic//
	}

	/// <summary>
	/// With a best above 5 the run starts at the highest multiple of 5 not above it and the wave
	/// picker shows: best 37 starts at 35. With a best of 5 or less the run starts at wave 1 and
	/// the picker is hidden.
	/// </summary>
	private void setStartWaveNumber()
	{
		if (maxWave[startLevelNumber-1] > 5)
		{
			startWaveNumber = maxWave[startLevelNumber-1]/5 * 5;
			GameObject.Find("selectWave").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("selectWave0").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("selectWave1").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("selectWaveLeft").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("selectWaveRight").GetComponent<GUITexture>().enabled = true;
		}
		else
		{
			startWaveNumber = 1;
			GameObject.Find("selectWave").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("selectWave0").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("selectWave1").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("selectWaveLeft").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("selectWaveRight").GetComponent<GUITexture>().enabled = false;
		}
		UpdateStartWaveDisplay();
	}

	private void UpdateStartWaveDisplay()
	{
		// Wave 100 is shown by giving the ones digit the value 10, with the tens digit hidden
		// below.
		if (startWaveNumber == 100)
		{
			GameObject.Find("selectWave1").GetComponent<ScoreScript>().forceNumber = 10; // This is hacky.
			GameObject.Find("selectWave1").GetComponent<ScoreScript>().SetTexture(); // This is hacky.
		}
		else
		{
			// Two-digit split: 35 gives 3 and 5. For waves under 10 the tens digit is hidden.
			GameObject.Find("selectWave0").GetComponent<ScoreScript>().forceNumber = (startWaveNumber/10)%10; // This is hacky.
			GameObject.Find("selectWave1").GetComponent<ScoreScript>().forceNumber = startWaveNumber%10; // This is hacky.
			GameObject.Find("selectWave0").GetComponent<ScoreScript>().SetTexture(); // This is hacky.
			GameObject.Find("selectWave1").GetComponent<ScoreScript>().SetTexture(); // This is hacky.
		}
		if (startWaveNumber < 10 || startWaveNumber == 100)
		{
			GameObject.Find("selectWave0").GetComponent<GUITexture>().enabled = false;
		}
		else
		{
			GameObject.Find("selectWave0").GetComponent<GUITexture>().enabled = true;
		}
	}

	private void UpdateSpendGemsColor()
	{
		UpgradeScreenScript upgradeScreen = GetComponentInParent<UpgradeScreenScript>();
		// Orange when any of the five upgrades can be bought, grey otherwise.
		if (upgradeScreen.canAffordUpgrade(UpgradeScreenScript.UpgradeType.Rampage)
			|| upgradeScreen.canAffordUpgrade(UpgradeScreenScript.UpgradeType.AirStrike)
			|| upgradeScreen.canAffordUpgrade(UpgradeScreenScript.UpgradeType.GemMagnet)
			|| upgradeScreen.canAffordUpgrade(UpgradeScreenScript.UpgradeType.GemMultiplier)
			|| upgradeScreen.canAffordUpgrade(UpgradeScreenScript.UpgradeType.Wayfarer))
		{
			GameObject.Find("spendgems").GetComponent<GUITexture>().color = new Color(1.0f, 0.6f, 0.0f);
		}
		else
		{
			GameObject.Find("spendgems").GetComponent<GUITexture>().color = new Color(0.47f, 0.47f, 0.47f);
		}
	}
	
	private void EnterMainMenu()
	{
		if (Debug.isDebugBuild)
		{
			// Prints the same identifier that Start matches against exemptDevices.
			Debug.Log(SystemInfo.deviceUniqueIdentifier);
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			Advertisement.Banner.Show("MainMenu");
		}
		currentState = GameState.Main_Menu;
		
		// If music is playing, the menu track is swapped in only in the FadeOut callback.
		// Otherwise it starts at once.
		if (BGMusic.isPlaying)
		{
			BGMusic.FadeOut(2.5f, () => {
				BGMusic.clip = music[0];
				BGMusic.Play();
			});
		}
		else
		{
			BGMusic.clip = music[0];
			BGMusic.Play();
		}

		// Zeroed here and set again by setStartWaveNumber below, once maxWave is loaded.
		// startLevelNumber keeps its previous choice.
		startWaveNumber = 0;
		for (int level = 0; level < maxWave.Length; level++)
		{
			int levelMaxWave = GetMaxWave(level + 1);
			// A stored best above 100 is capped at 100 both in memory and in prefs.
			if (levelMaxWave > 100)
			{
				levelMaxWave = 100;
				PlayerPrefs.SetInt("maxWave" + (level + 1), levelMaxWave);
			}
			maxWave[level] = levelMaxWave;
		}
		maxLevel = GetMaxLevel();
		Analytics.CustomEvent("enterMainMenu");
		// With one level unlocked the level picker is hidden, which also disables its arrows in
		// tapUI.
		if (maxLevel == 1)
		{
			GameObject.Find("selectLevel").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("selectLevel1").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("selectLevelLeft").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("selectLevelRight").GetComponent<GUITexture>().enabled = false;
		}
		else
		{
			GameObject.Find("selectLevel").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("selectLevel1").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("selectLevelLeft").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("selectLevelRight").GetComponent<GUITexture>().enabled = true;
		}
		// Alpha 0 hides the in-game hint banners until Playing fades them in.
		GameObject.Find("getReady").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		GameObject.Find("tiltToMove").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		GameObject.Find("dontGetPushed").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		UpdateSpendGemsColor();
		setStartWaveNumber();
		// Rebuilds the ground and base speed for the default start wave chosen just above.
		GroundScript.ResetGround(startLevelNumber, startWaveNumber);
		groundSpeed = 4.0f + 2.0f * (startWaveNumber-1) / 100.0f;
		updateHighScoreCounter();
	}

	/// <summary>
	/// Toggles pause. Time.timeScale 0 stops the deltaTime-based timers, and Update returns early
	/// while paused. Player Animation and animal Animators are stopped and restarted explicitly.
	/// </summary>
	private void pauseGame()
	{
		if (!paused)
		{
			// Records how far the device has moved from its calibrated pose, so resuming can
			// restore the same neutral tilt.
			pauseOffset = accelerationAtCalibration - Input.acceleration;
 			if (Application.platform == RuntimePlatform.Android)
 			{
 				Screen.fullScreen = false;
			}
			paused = true;
			Time.timeScale = 0;
			if (GameObject.Find("Player") != null)
			{
				GameObject.FindWithTag("Player").GetComponent<Animation>().enabled = false;
			}
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Animal");
			foreach(GameObject mob in mobs)
			{
				mob.GetComponent<Animator>().speed = 0;
			}
		}
		else
		{
			// New reference = current reading + (calibrated reading - paused reading). If the
			// device is back where it was when paused, the reference equals the old calibration.
			Calibrate(pauseOffset);
			if (Application.platform == RuntimePlatform.Android)
 			{
 				Screen.fullScreen = true;
			}
			paused = false;
			Time.timeScale = 1;
			if (GameObject.Find("Player") != null)
			{
				GameObject.FindWithTag("Player").GetComponent<Animation>().enabled = true;
			}
			GameObject[] mobs = GameObject.FindGameObjectsWithTag("Animal");
			foreach(GameObject mob in mobs)
			{
				mob.GetComponent<Animator>().speed = 1;
			}
		}
	}

	private void UpdateGemCounter()
	{
		// Highlight fade: u = (1 - 2t)^2 goes from 0 to 1 as t drops from 0.5 to 0. At t = 0.25, u
		// = 0.25, giving x scale 0.15 - 0.025 * 0.25 = 0.14375. When the timer runs out, all five
		// digits return to their rest scale and colour.
		if (gemCounterEffectTimer > 0)
		{
			gemCounterEffectTimer -= Time.deltaTime;
			if (gemCounterEffectTimer <=0)
			{
				gemCounterEffectTimer = 0;
				Vector3 gemCounterRestScale = new Vector3(0.125f, 0.075f, 1.0f);
				Color gemCounterRestColor = new Color(1.0f, 0.4549019607843137f, 0.0156862745098039f);
				for (int i = 0; i < 5; i++)
				{
					gemCounter[i].transform.localScale = gemCounterRestScale;
					gemCounter[i].GetComponent<GUITexture>().color = gemCounterRestColor;
				}
			}
			else
			{
				// Set collider counter scale.
				Vector3 gemCounterEffectScale = new Vector3(Mathf.Lerp(0.15f, 0.125f, (1-(gemCounterEffectTimer*2))*(1-(gemCounterEffectTimer*2))),
				                                            Mathf.Lerp(0.09f, 0.075f, (1-(gemCounterEffectTimer*2))*(1-(gemCounterEffectTimer*2))),
				                                            1.0f);
				// Start at orange and end at red.
				Color gemCounterEffectColor = new Color(1.0f,
				                                        Mathf.Lerp(0.5725490196078431f, 0.4549019607843137f, (1-(gemCounterEffectTimer*2))*(1-(gemCounterEffectTimer*2))),
				                                        0.0156862745098039f);
				// Only as many digits as displayGemCount has are highlighted, counted from the
				// ones digit at index 4.
				for (int i = 0; i < displayGemCount.ToString().Length; i++)
				{
					gemCounter[4-i].transform.localScale = gemCounterEffectScale;
					gemCounter[4-i].GetComponent<GUITexture>().color = gemCounterEffectColor;
				}
			}
		}
		if (gemCount > displayGemCount)
		{
			gemCounterTimer += Time.deltaTime;
			// Increment no faster than one number per tenth of a second.
			float incrementTimer = 1.0f / (gemCount-displayGemCount);
			if (incrementTimer > 0.1f)
			{
				incrementTimer = 0.1f;
			}
			// Several steps can happen in one long frame. Leftover time carries to the next frame.
			while (gemCounterTimer > incrementTimer && displayGemCount < gemCount)
			{
				gemCounterTimer -= incrementTimer;
				displayGemCount++;
			}
			// Set the scores to effect highlights.
			if (displayGemCount == gemCount)
			{
				gemCounterEffectTimer = 0.5f;
			}
		}
		else
		{
			// A falling count, such as after spending, is shown at once with no animation.
			displayGemCount = gemCount;
			gemCounterTimer = 0;
		}
	}

	private void updateHighScoreCounter()
	{
		// Digits left unchanged when no positive high score is stored.
		int highScore = GetHighScore();
		if (highScore > 0)
		{
			for (int i = 0; i < 5; i++)
			{
				// Digit i is (score / 10^(4 - i)) % 10, so 4321 gives 0, 4, 3, 2, 1. Only five
				// digits fit: 123456 shows as 23456.
				highScoreCounter[i].forceNumber = (highScore / (int)Mathf.Pow(10.0f, 4-i))%10; // This is hacky.
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Handle tap / mouse input.
		gameScripts.GetComponent<InputHandlerScript>().HandleInput();

		// Quit the game / go back to main menu when back button is pressed.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// From any paused state -> main menu
			if (currentState == GameState.Starting_Game ||
				currentState == GameState.New_Wave ||
				currentState == GameState.Playing ||
				currentState == GameState.Wind_Down)
			{
				// Escape in play: a first press pauses. A press while paused unpauses, restoring
				// timeScale, then tears the run down and returns to the menu.
				if (!paused)
				{
					pauseGame();
				}
				else
				{
					pauseGame();
					gameScripts.SendMessage("setActiveAnchorPoint", (int)(AnchorPoint.MAINMENU));
					clearPlayField();
					// Saving here keeps the score, waves and gems from the abandoned run.
					SavePlayerPrefs();
					updateHighScoreCounter();
					// MoveToStart(1.0f) snaps the gem and high score displays straight back to
					// their menu positions.
					GameObject.Find("mmgemicon").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("mmgemxicon").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("mmgems0").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("mmgems1").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("mmgems2").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("mmgems3").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("mmgems4").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("highscore").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("highscore0").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("highscore1").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("highscore2").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("highscore3").GetComponent<GUIElementScript>().MoveToStart(1.0f);
					GameObject.Find("highscore4").GetComponent<GUIElementScript>().MoveToStart(1.0f);

					EnterMainMenu();
					// Destroy is deferred, so the player object survives until the end of this
					// frame.
					if (GameObject.FindWithTag("Player") != null)
					{
						Destroy(GameObject.FindWithTag("Player"));
					}
				}
			}
			// From the main menu state -> quit game.
			else if (currentState == GameState.Main_Menu)
			{
				// Progress is saved before the application quits.
				SavePlayerPrefs();
				Application.Quit();
			}
		}

		// While paused the gem counter, scoring and state machine are all skipped. Input and
		// Escape above still run.
		if (paused)
		{
			return;
		}

		UpdateGemCounter();

		// Score and distance accrue only in Playing and New_Wave, not in Wind_Down. Distance time
		// runs faster by currentGroundSpeed / groundSpeed, so at 3x speed a unit passes every
		// third of a second.
		if (currentState == GameState.Playing || currentState == GameState.New_Wave)
		{
			scoreTimer += Time.deltaTime;
			distanceTimer += Time.deltaTime * (currentGroundSpeed/groundSpeed);
			//calculate score accrual per second.
			//the rate grows with the wave and tops out at one point per second after 10 waves
			float scoreRate = Mathf.Min(waveNumber/10.0f, 1.0f);
			//add score appropriately for rate
			if (scoreTimer > (1/scoreRate))
			{
				scoreTimer-=1/scoreRate;
				currentScore++;
			}
			//add distance appropriately for distance calculation
			if (distanceTimer > 1)
			{
				distanceTimer--;
				distance++;
			}
		}

		// Runs in any unpaused state while super speed is active.
		if (superSpeed)
		{
			handleSuperSpeed();
		}
		
		switch (currentState)
		{
			case GameState.Main_Menu:
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					Advertisement.Banner.Show("MainMenu");
				}
				break;
			}
			case GameState.Starting_Game:
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					Advertisement.Banner.Hide();
				}
				timer += Time.deltaTime;
				// Score is held at -2 and distance at 0 for as long as the run is starting.
				currentScore = -2;
				distance = 0;
				// For the first 0.5 s the high score and gem displays slide toward their in-game
				// positions, with timer * 2 running from 0 to 1. The game over buttons are faded
				// to alpha 0.
				if (timer < 0.5f)
				{
					//move highscore on screen.
					GameObject.Find("highscore").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("highscore0").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("highscore1").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("highscore2").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("highscore3").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("highscore4").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("mmgemicon").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("mmgemxicon").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("mmgems0").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("mmgems1").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("mmgems2").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("mmgems3").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("mmgems4").GetComponent<GUIElementScript>().MoveToDestination(timer*2);
					GameObject.Find("gameover").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					GameObject.Find("backArrow").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					GameObject.Find("restartArrow").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					GameObject.Find("twitter").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
				}
				else
				{
					// After 0.5 s the displays snap into place. The level's track
					// (music[levelNumber], since music[0] is the menu track) replaces the current
					// one, and the first wave begins with its timer at 0.
					timer = 0;
					GameObject.Find("highscore").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("highscore0").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("highscore1").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("highscore2").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("highscore3").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("highscore4").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("mmgemicon").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("mmgemxicon").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("mmgems0").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("mmgems1").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("mmgems2").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("mmgems3").GetComponent<GUIElementScript>().MoveToDestination(1);
					GameObject.Find("mmgems4").GetComponent<GUIElementScript>().MoveToDestination(1);

					if (BGMusic.clip != music[levelNumber])
					{
						BGMusic.FadeOut(2.5f, () => {
							BGMusic.clip = music[levelNumber];
							BGMusic.Play();
						});
					}
					currentState = GameState.New_Wave;
					lifeBar.setLife(0.0f);
					bonusType = BonusWaveType.None;
				}
				break;
			}
			// Waits until no animals remain and fewer than 15 gems are left, then moves to the
			// next wave. checkForGameOver can still end the run meanwhile.
			case GameState.Wind_Down:
			{
				timer += Time.deltaTime;
				checkForGameOver();
				if (GameObject.FindGameObjectsWithTag("Animal").Length == 0 && GameObject.FindGameObjectsWithTag("Gem").Length < 15)
				{
					timer = 0;
					waveNumber++;
					// The wave number is raised first, so maxWave records the wave now starting.
					if (waveNumber > maxWave[levelNumber-1])
					{
						maxWave[levelNumber-1] = waveNumber;
					}
					// Finishing level 1 wave 29 starts wave 30 and unlocks level 2 once. The
					// unlock banner is disabled on every other transition.
					if (levelNumber == 1 &&
					    waveNumber == 30 &&
					    maxLevel < 2)
					{
						maxLevel = 2;
						GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().enabled = true;
					}
					else
					{
						GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().enabled = false;
					}
					SavePlayerPrefs();

					// The key uses the new wave number, so the bonus applies to the wave about to
					// begin.
					var levelWave = new Tuple<int, int>(levelNumber, waveNumber);
					bonusType = bonusWaves.GetValueOrDefault(levelWave, BonusWaveType.None);
					currentState = GameState.New_Wave;
				}
				break;
			}
			// Shows the wave banner: fade in over 0 to 1 s, fade out over 1 to 2 s, then Playing
			// starts with spawner settings scaled to the wave.
			case GameState.New_Wave:
			{
				timer += Time.deltaTime;
				checkForGameOver();
				GameObject wave = GameObject.Find("wave");
				GameObject wave0 = GameObject.Find("wave0");
				GameObject wave1 = GameObject.Find("wave1");
				GameObject bonus = GameObject.Find("bonus");
				// One-digit waves and wave 100 hide the tens digit and pull the label and ones
				// digit inward. Both startingPosition and the transform are set, so
				// GUIElementScript moves keep the new x.
				if (waveNumber < 10 || waveNumber == 100)
				{
					wave0.GetComponent<GUITexture>().enabled = false;
					wave.GetComponent<GUIElementScript>().startingPosition = new Vector3(0.425f, wave.GetComponent<GUIElementScript>().startingPosition.y, wave.GetComponent<GUIElementScript>().startingPosition.z);
					wave.transform.position = new Vector3(0.425f, wave.transform.position.y, wave.transform.position.z);
					wave1.GetComponent<GUIElementScript>().startingPosition = new Vector3(0.700f, wave1.GetComponent<GUIElementScript>().startingPosition.y, wave1.GetComponent<GUIElementScript>().startingPosition.z);
					wave1.transform.position = new Vector3(0.700f, wave.transform.position.y, wave.transform.position.z);
				}
				else
				{
					wave0.GetComponent<GUITexture>().enabled = true;
					wave.GetComponent<GUIElementScript>().startingPosition = new Vector3(0.375f, wave.GetComponent<GUIElementScript>().startingPosition.y, wave.GetComponent<GUIElementScript>().startingPosition.z);
					wave.transform.position = new Vector3(0.375f, wave.transform.position.y, wave.transform.position.z);
					wave1.GetComponent<GUIElementScript>().startingPosition = new Vector3(0.735f, wave1.GetComponent<GUIElementScript>().startingPosition.y, wave1.GetComponent<GUIElementScript>().startingPosition.z);
					wave1.transform.position = new Vector3(0.735f, wave.transform.position.y, wave.transform.position.z);
				}
				// The in-game and paused wave displays both use the value 10 on the ones digit for
				// wave 100.
				if (waveNumber == 100)
				{
					wave1.GetComponent<ScoreScript>().forceNumber = 10; // This is hacky.
					GameObject.Find("pausedWave1").GetComponent<ScoreScript>().forceNumber = 10; // This is hacky.
				}
				else
				{
					wave0.GetComponent<ScoreScript>().forceNumber = (waveNumber/10)%10; // This is hacky.
					wave1.GetComponent<ScoreScript>().forceNumber = waveNumber%10; // This is hacky.
					GameObject.Find("pausedWave0").GetComponent<ScoreScript>().forceNumber = (waveNumber/10)%10; // This is hacky.
					GameObject.Find("pausedWave1").GetComponent<ScoreScript>().forceNumber = waveNumber%10; // This is hacky.
				}
				// The bonus label shows only on bonus waves.
				bonus.GetComponent<GUITexture>().enabled = (bonusType != BonusWaveType.None);
				if (timer < 1.0f)
				{
					wave.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, timer);
					wave0.GetComponent<GUITexture>().color = new Color(1.0f, 1.0f, 1.0f, timer);
					wave1.GetComponent<GUITexture>().color = new Color(1.0f, 1.0f, 1.0f, timer);
					bonus.GetComponent<GUITexture>().color = new Color(0.92f, 0.5f, 1.0f, timer);
					// The checkpoint banner shows only on a new multiple of 5 that is past the
					// start wave and is now the level's best. maxWave was already raised in
					// Wind_Down, so the wave has to reach the value just stored.
					if (waveNumber%5 == 0 &&
					    startWaveNumber < waveNumber &&
					    maxWave[levelNumber-1] <= waveNumber)
					{
						GameObject.Find("checkpoint").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, timer);
					}
					// The unlock banner fades in alongside the wave number on the wave that
					// unlocked level 2.
					if (levelNumber == 1 &&
					    waveNumber == 30 &&
						GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().enabled)
					{
						GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().color = new Color(1.0f, 0.55f, 0.0f, timer);
					}
					// These calls repeat on every frame of the first second. The weather bonuses
					// return from Update, which skips the level preset below. None, Holes and
					// IcyWindStorm continue to it.
					switch (bonusType)
					{
						case BonusWaveType.None:
						{
							break;
						}
						case BonusWaveType.BridgeBlizzard:
						{
							environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Blizzard, 25.0f);
							return;
						}
						case BonusWaveType.BridgeRainStorm:
						case BonusWaveType.BridgeWindStorm:
						case BonusWaveType.SlushStorm:
						{
							environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Rain_Storm, 25.0f);
							return;
						}
					}
					// Level 1 by wave: under 40 sunny, 40 to 49 sunset, 50 to 59 night, 60 to 69
					// sunrise, 70 and up sunny. Level 2: 30 to 49 blizzard, 90 to 99 icy night,
					// otherwise icy day.
					switch (levelNumber)
					{
					case 1:
						{
							if (waveNumber >= 40 &&
						    	waveNumber < 50)
							{
								environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Sunset, 10.0f);
							}
							if (waveNumber >= 50 &&
						    	waveNumber < 60)
							{
								environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Night_Time, 10.0f);
							}
							if (waveNumber >= 60 &&
						    	waveNumber < 70)
							{
								environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Sunrise, 10.0f);
							}
							if (waveNumber < 40 || waveNumber >= 70)
							{
								environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Sunny_Day, 10.0f);
							}
							break;
						}
					case 2:
						{
							if (waveNumber >= 30 &&
						    	waveNumber < 50)
							{
								environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Blizzard, 4.0f);
							}
							else if (waveNumber >= 90 &&
								waveNumber < 100)
							{
								environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Icy_Night, 10.0f);
							}
							else
							{
								environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Icy_Day, 10.0f);
							}
							break;
						}
					}
				}
				else if (timer < 2.0f)
				{
					// Fade out: alpha 2 - timer goes from 1 to 0 over the second second.
					wave.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 2 - timer);
					wave0.GetComponent<GUITexture>().color = new Color(1.0f, 1.0f, 1.0f, 2 - timer);
					wave1.GetComponent<GUITexture>().color = new Color(1.0f, 1.0f, 1.0f, 2 - timer);
					bonus.GetComponent<GUITexture>().color = new Color(0.92f, 0.5f, 1.0f, 2 - timer);
					if (waveNumber%5 == 0 &&
					    startWaveNumber < waveNumber &&
					    maxWave[levelNumber-1] <= waveNumber)
					{
						GameObject.Find("checkpoint").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 2 - timer);
					}
				}
				else
				{
					// After 2 s everything is hidden and Playing begins with a fresh timer.
					wave.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					wave0.GetComponent<GUITexture>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					wave1.GetComponent<GUITexture>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					bonus.GetComponent<GUITexture>().color = new Color(0.92f, 0.5f, 1.0f, 0.0f);
					GameObject.Find("checkpoint").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					timer = 0;
					currentState = GameState.Playing;
					Analytics.CustomEvent("startWave", new Dictionary<string, object>
					{
						{ "wave", waveNumber },
						{ "level", levelNumber },
						{ "bonus", bonusType != BonusWaveType.None },
					});
					// Only the first wave of a run spawns a player, and only if none exists. Later
					// waves keep the same player object.
					if (waveNumber == startWaveNumber && GameObject.FindWithTag("Player") == null)
					{
						spawnPlayer();
					}
					// Speed grows by 0.0025 per wave. Spawn rate grows 1% per wave compounded and
					// truncated: a baseline of 20 on level 2 wave 51 gives (20 + 5) * 1.01^50,
					// about 41.1, stored as 41. Power-up rate at wave 45 is 45 / 20 + 4 = 6.
					spawnAnimals.speedMultiplier = startSpeedMultiplier + (waveNumber-1) * 0.0025f;
					spawnAnimals.spawnRate = (int)((startSpawnRate + (5 * (levelNumber-1))) * Mathf.Pow(1.01f, (waveNumber-1)));
					spawnPowerups.spawnRate = (waveNumber/20)+4;
					groundSpeed = 4.0f + 2.0f * (waveNumber-1) / 100.0f;
					switch (levelNumber)
					{
					case 1:
						{
							spawnGems.spawnRate = 240;
							break;
						}
					case 2:
						{
							spawnGems.spawnRate = 180;
							break;
						}
					}
				}
				break;
			}
			// Game end over about 1.5 s. Prefs are saved and the high score digits refreshed every
			// frame. 0 to 0.5 s slides the high score off, 0.5 to 1 s flashes and fades in the
			// game over buttons, and the next frame under 1.5 s resets the field once and enters
			// Game_Over.
			case GameState.Ending_Game:
			{
				timer += Time.deltaTime;
				SavePlayerPrefs();
				updateHighScoreCounter();
				if (timer < 0.5f)
				{
					//move highscore off screen.
					GameObject.Find("highscore").GetComponent<GUIElementScript>().MoveToStart(timer*2);
					GameObject.Find("highscore0").GetComponent<GUIElementScript>().MoveToStart(timer*2);
					GameObject.Find("highscore1").GetComponent<GUIElementScript>().MoveToStart(timer*2);
					GameObject.Find("highscore2").GetComponent<GUIElementScript>().MoveToStart(timer*2);
					GameObject.Find("highscore3").GetComponent<GUIElementScript>().MoveToStart(timer*2);
					GameObject.Find("highscore4").GetComponent<GUIElementScript>().MoveToStart(timer*2);
				}
				else if (timer < 1.0f)
				{
					if (Application.platform == RuntimePlatform.Android)
					{
						Advertisement.Banner.Show("MainMenu");
					}
					GameObject.Find("gameoverbackground").GetComponent<GameOverBackgroundScript>().Flash(); // This is hacky.
					GameObject.Find("highscore").GetComponent<GUIElementScript>().MoveToStart(1);
					GameObject.Find("highscore0").GetComponent<GUIElementScript>().MoveToStart(1);
					GameObject.Find("highscore1").GetComponent<GUIElementScript>().MoveToStart(1);
					GameObject.Find("highscore2").GetComponent<GUIElementScript>().MoveToStart(1);
					GameObject.Find("highscore3").GetComponent<GUIElementScript>().MoveToStart(1);
					GameObject.Find("highscore4").GetComponent<GUIElementScript>().MoveToStart(1);
					// The alpha peaks at 0.5: timer 0.75 gives (0.25 * 2) * 0.5 = 0.25.
					GameObject.Find("gameover").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, ((timer-0.5f) * 2) * 0.5f);
					GameObject.Find("backArrow").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, ((timer-0.5f) * 2) * 0.5f);
					GameObject.Find("restartArrow").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, ((timer-0.5f) * 2) * 0.5f);
					GameObject.Find("twitter").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, ((timer-0.5f) * 2) * 0.5f);
				}
				else if (timer < 1.5f)
				{
					// Runs once, because the state changes to Game_Over at the end of this branch.
					// The ground is rebuilt for the selected start level and wave, ready for a
					// restart.
					waveNumber = 0;
					bonusType = BonusWaveType.None;
					clearPlayField();
					GroundScript.ResetGround(startLevelNumber, startWaveNumber);
					switch (startLevelNumber)
					{
						case 1:
						{
							environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Sunny_Day, -1);
							break;
						}
						case 2:
						{
							environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Icy_Day, -1);
							break;
						}
					}
					GameObject.Find("getReady").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					GameObject.Find("tiltToMove").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					GameObject.Find("dontGetPushed").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					gameObject.GetComponent<AudioSource>().Stop();
					currentState = GameState.Game_Over;
					// waves counts how many waves this run advanced past its start wave.
					Analytics.CustomEvent("gameOver", new Dictionary<string, object>
					{
						{ "score", currentScore },
						{ "waves", saveWaveNumber - startWaveNumber },
						{ "level", levelNumber },
					});
				}
				break;
			}
			case GameState.Playing:
			{
				timer += Time.deltaTime;
				// Level 1 wave 1 hints: tiltToMove fades in over 1 s, then alpha 8 - timer reaches
				// 0 at 8 s. dontGetPushed fades in over 9 to 10 s and out by 11 s.
				if (waveNumber == 1 && levelNumber == 1)
				{
					if (timer < 1)
					{
						GameObject.Find("tiltToMove").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, timer);
					}
					else if (timer < 9)
					{
						GameObject.Find("tiltToMove").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 8-timer);
					}
					else if (timer < 10)
					{
						GameObject.Find("tiltToMove").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
						GameObject.Find("dontGetPushed").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, timer-9);
					}
					else if (timer < 11)
					{
						GameObject.Find("dontGetPushed").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 11-timer);
					}
					else
					{
						GameObject.Find("dontGetPushed").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					}
				}
				else if (startWaveNumber == waveNumber)
				{
					if (timer < 1)
					{
						GameObject.Find("getReady").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, timer);
					}
					else if (timer < 6)
					{
						GameObject.Find("getReady").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 6-timer);
					}
					else if (GameObject.Find("getReady").GetComponent<GUITexture>().color.a > 0.0f)
					{
						GameObject.Find("getReady").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
					}
				}
				// The unlock banner, already faded in during New_Wave, fades out over the first 6
				// s of wave 30.
				if (levelNumber == 1 &&
				    waveNumber == 30 &&
				    GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().color.a > 0.0f)
				{
					if (timer < 6)
					{
						GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().color = new Color(1.0f, 0.55f, 0.0f, 6-timer);
					}
					else if (GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().color.a > 0.0f)
					{
						GameObject.Find("unlockedlevel2").GetComponent<GUITexture>().color = new Color(1.0f, 0.55f, 0.0f, 0.0f);
					}
				}
				// Spawning waits until distance 7 on level 1 wave 1, giving the player room while
				// the tilt hint shows.
				if (!(levelNumber == 1 && waveNumber == 1 && distance < 7))
				{
					spawnAnimals.spawnAnimal();
					spawnPowerups.spawnPowerUp();
					spawnGems.spawnGem();
				}
				checkForGameOver();
				// Waves below 100 end at distance 42, or 66 on bonus waves. The excess carries
				// over, so 44 leaves 2 for the next wave.
				if (waveNumber < 100)
				{
					int distanceRequired = 42;
					if (bonusType != BonusWaveType.None)
					{
						distanceRequired = 66;
					}
					if (distance >= distanceRequired)
					{
						distance -= distanceRequired;
						currentState = GameState.Wind_Down;
						timer = 0;
					}
				}
				else
				{
					// Wave 100 has no end. Every 126 units, or 84 while the current preset is a
					// dark one, the weather advances.
					int distanceRequired = 126;
					if (environmentScript.currentPreset == EnvironmentScript.EnvironmentPreset.Night_Time ||
					    environmentScript.currentPreset == EnvironmentScript.EnvironmentPreset.Icy_Night ||
					    environmentScript.currentPreset == EnvironmentScript.EnvironmentPreset.Blizzard)
					{
						distanceRequired = 84;
					}
					if (distance >= distanceRequired)
					{
						distance -= distanceRequired;
						switch (levelNumber)
						{
							case 1:
							{
								// Level 1 cycles through the first four presets in enum order,
								// wrapping with % 4.
								environmentScript.queuePreset((EnvironmentScript.EnvironmentPreset)(((int)environmentScript.currentPreset + 1) % 4), 20.0f);
								break;
							}
							case 2:
							{
								switch (environmentScript.currentPreset)
								{
									case EnvironmentScript.EnvironmentPreset.Icy_Day:
									{
										// Random.Range(0, 100) yields 0 to 99, so 30 of 100 values
										// pick Blizzard. Both Blizzard and Icy_Night return to
										// Icy_Day.
										if (Random.Range(0, 100) < 30)
										{
											environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Blizzard, 20.0f);
										}
										else
										{
											environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Icy_Night, 20.0f);
										}
										break;
									}
									case EnvironmentScript.EnvironmentPreset.Blizzard:
									case EnvironmentScript.EnvironmentPreset.Icy_Night:
									{
										environmentScript.queuePreset(EnvironmentScript.EnvironmentPreset.Icy_Day, 20.0f);
										break;
									}
								}

								break;
							}
						}
					}
				}
				break;
			}
			case GameState.Game_Over:
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					Advertisement.Banner.Show("GameOver");
				}
				break;
			}
		}
	}

	/// <summary>
	/// Backgrounding the app during play pauses the game and saves progress. Returning to the app
	/// does not unpause; a tap does that.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && !paused)
		{
			if (currentState == GameState.Starting_Game ||
				currentState == GameState.New_Wave ||
				currentState == GameState.Playing ||
				currentState == GameState.Wind_Down)
			{
				pauseGame();
				SavePlayerPrefs();
			}
		}
	}
}
