/*
 * Moves the player by device tilt and handles its power-ups and visuals. Each unpaused physics
 * step runs the hit-flash countdown and the magnet countdown and shows or hides the halo. Once the
 * player has landed, it senses holes, mud, bushes and the ground type, turns tilt into velocity
 * adjusted by friction, ice and wind, and keeps the player inside lane walls and a z-window. It
 * also collects and attracts gems and picks an animation. Upgrade levels from UpgradeScreenScript
 * on the GameScripts object scale several of these effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerScript : MonoBehaviour {
    float startingY;
    /// <summary>
    /// Stays true until the player first drops below y 0.5025; until then no surface, movement or
    /// gem logic runs.
    /// </summary>
    bool falling = true;

	public GameObject rocket;
	
	public List<AudioClip> grassFootstep;
	public List<AudioClip> woodFootstep;
	public List<AudioClip> iceFootstep;
	public List<AudioClip> snowFootstep;
	
	public int powerUp;
	public int currentLane;
	int wind;
	
	bool magnetOn;
	float magnetTimer;
	
	public bool extraLife;
	public bool noWalls = false;
	public bool onMud;
	public bool onIce;
	public bool onHole;
	public bool inBush;
	public bool onGrass;
	public bool onWood;
	public bool onSnow;
	
	float flashTimer;

    public Shader outlineShader;

    GameLogic gameLogic;
    // Use this for initialization
    void Start () {
        gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
        // Starts five seconds of blinking with collisions between layers 9 and 10 ignored.
        flashTimer = 5;
    }
	
	public void airStrike(Vector3 position, int numberOfRockets = 1)
	{
		int upgradeLevel = GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.AirStrike];
		// Only a single-rocket request is upgraded: level 2 gives two rockets and level 3 or more
		// gives three, while larger explicit counts pass through.
		if(numberOfRockets == 1)
		{
			if(upgradeLevel >= 2)
				numberOfRockets = 2;
			if(upgradeLevel > 2)
				numberOfRockets = 3;
		}

		for (int i = 0; i < numberOfRockets; i++)
		{
			// The integer Random.Range excludes its upper bound, so the direction is -1, 0 or 1.
			int direction = Random.Range(-1,2);
			// Each rocket starts 15 units up, 6 units to the side, with z staggered -8, -4, 0. The
			// force below pushes it back across x and forward in z.
			Vector3 position2 = position + new Vector3(6 * direction, 15, -8 + i * 4);
			GameObject rocketG = Instantiate(rocket, position2, Quaternion.Euler(Vector3.zero)) as GameObject;
			rocketG.GetComponent<Rigidbody>().AddForce(new Vector3(150 * -direction + Random.Range(-10f,10f), i * 200, 150 + Random.Range(-15f,15f)));
		}
	}

    public void footStep() {
        AudioSource a = GetComponent<AudioSource>();
        // The list for the active surface must be non-empty. If no surface flag is set, the clip
        // from the previous step is replayed.
        if (onGrass)
        {
            a.clip = grassFootstep[Random.Range(0, grassFootstep.Count)];
        }
        else if (onWood)
        {
            a.clip = woodFootstep[Random.Range(0, woodFootstep.Count)];
        }
        else if (onIce)
        {
            a.clip = iceFootstep[Random.Range(0, iceFootstep.Count)];
        }
        else if (onSnow)
        {
            a.clip = snowFootstep[Random.Range(0, snowFootstep.Count)];
        }

        a.pitch = Random.Range(0.8f, 1.2f);
        a.volume = Random.Range(0.3f, 0.45f);
        a.Play();

    }

	public void airStrike()
	{
		// Aims the strike 8 units ahead of the player.
		Vector3 position1 = transform.position + new Vector3(0,0,8);
		airStrike(position1);
    }

	public void magnet()
	{
		magnetOn = true;
		int upgradeLevel = GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.GemMagnet];
		// Duration is 18 + 4 × level seconds for levels 0 to 4. Any other level leaves the
		// previous timer, while the magnet still turns on.
		switch(upgradeLevel)
		{
		case 0:
			magnetTimer = 18;
			break;
		case 1:
			magnetTimer = 22;
			break;
		case 2:
			magnetTimer = 26;
			break;
		case 3:
			magnetTimer = 30;
			break;
		case 4:
			magnetTimer = 34;
			break;
		}
	}

    Vector3 dir = Vector3.zero;
    /// <summary>
    /// Keeps the last applied velocity so ice can blend it into the next step.
    /// </summary>
    Vector3 oldVelocity = Vector3.zero;
    public Vector3 correctedVector = Vector3.zero;

    // Update is called once per frame
    void FixedUpdate () {

		if(gameLogic.paused)
			return;

		int directionAnimation = -1;

		if (flashTimer > 0) {
			flashTimer -= Time.deltaTime;
			if (flashTimer < 0)
				flashTimer = 0;
			// The renderer is shown when the truncated product is odd. The factor grows with the
			// timer above 1.7 s, so early blinks are faster; below that it toggles about 4.25
			// times a second.
			transform.Find("Mesh").GetComponent<Renderer>().enabled = ((int)(flashTimer * Mathf.Max(1.7f, flashTimer) * 2.5f) % 2 != 0);
			Physics.IgnoreLayerCollision(9, 10, true);
		} else {
			transform.Find("Mesh").GetComponent<Renderer>().enabled = true;
			Physics.IgnoreLayerCollision(9, 10, false);
		}
		
		if(magnetTimer > 0)
		{
			magnetTimer -= Time.deltaTime;
			if(magnetTimer <= 0)
			{
				magnetTimer = 0;
				magnetOn = false;
			}
		}
		
		if(magnetOn)
		{
			transform.Find("MagnetWave").GetComponent<Renderer>().enabled = true;
			transform.Find("MagnetWave2").GetComponent<Renderer>().enabled = true;
		}
		else
		{
			transform.Find("MagnetWave").GetComponent<Renderer>().enabled = false;
			transform.Find("MagnetWave2").GetComponent<Renderer>().enabled = false;
		}
		
		if(extraLife)
		{
			transform.Find("HaloModelPrefab").GetComponent<Renderer>().enabled = true;
			transform.Find("HaloModelPrefab/HaloLight").GetComponent<Light>().enabled = true;
		}
		else
		{
			transform.Find("HaloModelPrefab").GetComponent<Renderer>().enabled = false;
			transform.Find("HaloModelPrefab/HaloLight").GetComponent<Light>().enabled = false;
		}

		// The cast truncates toward zero: x 0 gives 3, x 1.95 gives 5, and x -2 gives 0.
		currentLane = (int)((transform.localPosition.x + 2) * 1.5f); // maps lane 0-3 to x: -2 - 2
		
		if(!falling)
		{
			onHole = false;
			foreach (GameObject hole in GameObject.FindGameObjectsWithTag("Hole")) {
				onHole |= new Rect(hole.transform.position.x - hole.transform.localScale.x * 0.5f,hole.transform.position.z - hole.transform.localScale.z * 0.5f,hole.transform.localScale.x,hole.transform.localScale.z).Overlaps(
				new Rect(transform.position.x - 0.5f, transform.position.z-0.5f,1, 1));
			}
						
			// Collisions between layers 9 and 11 are off only while the 1x1 player square overlaps
			// some hole rectangle.
			Physics.IgnoreLayerCollision(9, 11, onHole);
			
			//check mud
			onMud = false;
			foreach (GameObject mud in GameObject.FindGameObjectsWithTag("Mud")) {
				// Distance is measured in 3D against a radius of half the mud's x-scale.
				if((transform.position - mud.transform.position).sqrMagnitude < mud.transform.localScale.x * mud.transform.localScale.x * 0.5f * 0.5f){
					onMud = true;
					break;
				}
			}
			
			//check plant
			inBush = false;
			foreach (GameObject plant in GameObject.FindGameObjectsWithTag("Obstacle")) {
				if(plant.name == "Plant")
				{
					if((transform.position - plant.transform.position).sqrMagnitude < 0.5f * 0.5f){
						inBush = true;
						break;
					}
				}
			}
			
			noWalls = false;
			onIce = false;
			onWood = false;
			onGrass = false;
			onSnow = false;
			wind = 0;
			foreach (GameObject ground in GameObject.FindGameObjectsWithTag("Ground")) {
				// Only the first ground segment within 2.5 units in z is used, and its first
				// child's tag, then its name, picks the surface. Ice and bridges remove the side
				// walls.
				if(transform.position.z < ground.transform.position.z + 2.5f && transform.position.z > ground.transform.position.z - 2.5f)
				{
					GameObject currentGround = ground.transform.GetChild(0).gameObject;
					switch(currentGround.tag)
					{
					case "Ice":
						onIce = true;
						noWalls = true;
						break;
					case "Bridge":
						wind = ground.GetComponent<GroundScript>().windDirection;
						onWood = true;
						noWalls = true;
						break;
					default:
						switch(currentGround.name)
						{
						case "SimpleGroundPrefab":
						case "SimpleGroundEndPrefab":
							onGrass = true;
							break;
						case "SnowGroundPrefab":
							onSnow = true;
							break;
						}
						break;
					}
					break;
				}
			}
			int wayfarerLevel = gameLogic.GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.Wayfarer];
			//MOVEMENT
			Vector3 accel = gameLogic.CalibratedAcceleration;
            // Example: tilt (0.3, 0.2) gives dir (0.525, 0.4). Its length of 0.66 passes the 0.1
            // dead zone, and x above 0.2 chooses the right-walk animation.
            dir.x = accel.x * 1.75f;
            dir.z = accel.y * 2;
			dir.x=Mathf.Clamp(dir.x,-0.85f,.85f);
			dir.z=Mathf.Clamp(dir.z,-1,0.55f);
			
			if(dir.sqrMagnitude > 1){
				dir.Normalize();
			}
			if(dir.magnitude < 0.1f)
				dir = Vector3.zero;
					
			if(dir.x > 0.2f)
			{
				directionAnimation = 0;
			}
			else if(dir.x < -0.2f)
			{
				directionAnimation = 1;
			}
			else if(dir.z < 0)
			{
				directionAnimation = 2;
			}
			else if(dir.z > 0.25)
			{
				directionAnimation = 3;
			}
			
			
			
			// The player is held between z -9 and -5.5 by removing backward or forward motion at
			// each edge, both in the tilt and in the current body velocity.
			if(transform.position.z <= -9)
			{
				dir.z = Mathf.Max(dir.z, 0);
				GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x,GetComponent<Rigidbody>().velocity.y,Mathf.Max(GetComponent<Rigidbody>().velocity.z,0));
			}
			if(transform.position.z > -5.5f)
			{
				dir.z = Mathf.Min(dir.z, 0);
				GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x,GetComponent<Rigidbody>().velocity.y,Mathf.Min(GetComponent<Rigidbody>().velocity.z,0));
			}
			
			// At the default fixed step of 0.02 s this factor equals 6.
			dir.x *= 6.0f * Time.deltaTime * 50;
			dir.z *= 6.0f * Time.deltaTime * 50;
			float friction = 0;
			float windForce = 0;
			float iceSlipper = 0;


			switch(wayfarerLevel)
			{
			case 0:
				windForce = wind * 1.25f;
				break;
			case 1:
				windForce = wind * 1.25f;
				break;
			case 2:
				windForce = wind * 1;
				break;
			case 3:
			default:
				windForce = wind * 0.75f;
				break;
			}


			// A bush overrides mud, but ice can combine with either.
			if(inBush)
			{
				if(wayfarerLevel < 3)
					friction = 0.6f;
				else
					friction = 0.4f;
			}
			else if(onMud)
			{
				switch(wayfarerLevel)
				{
				case 0:
					friction = 0.55f;
					break;
				case 1:
					friction = 0.40f;
					break;
				case 2:
					friction = 0.40f;
					break;
				case 3:
				default:
					friction = 0.20f;
					break;
				}
			}
			if(onIce)
			{
				switch(wayfarerLevel)
				{
				case 0:
					iceSlipper = 0.85f;
					break;
				case 1:
					iceSlipper = 0.70f;
					break;
				case 2:
					iceSlipper = 0.55f;
					break;
				default:
					iceSlipper =0.35f;
					break;
				}
			}

			// Example: on mud at level 0 with no ice, z = 0.45·dir.z - 1.65, so the player drifts
			// back even with no tilt. On ice at level 0, 85% of the last velocity is kept. Wind is
			// added to x unscaled by friction or ice.
			GetComponent<Rigidbody>().velocity = new Vector3(oldVelocity.x * iceSlipper + dir.x * (1-friction) * (1-iceSlipper)  + windForce ,GetComponent<Rigidbody>().velocity.y,oldVelocity.z * iceSlipper + (dir.z * (1-friction) - 3 * friction) * (1-iceSlipper));
			oldVelocity = GetComponent<Rigidbody>().velocity;

			if(!noWalls)
			{
				if(transform.position.x > 1.95f)
				{
					transform.position = new Vector3(1.95f, transform.position.y, transform.position.z);
					directionAnimation = 4;
				}
				if(transform.position.x < -1.95f)
				{
					transform.position = new Vector3(-1.95f, transform.position.y, transform.position.z);
					directionAnimation = 4;
				}
			}
			
			foreach (GameObject gem in GameObject.FindGameObjectsWithTag("Gem")) {
				
				// The pickup point sits 0.5 up and 0.5 behind the player; gems within about 1.1
				// units of it are collected.
				Vector3 magnet = transform.position + new Vector3(0,0.5f,-0.5f);
				if((gem.transform.position - magnet).sqrMagnitude < 1.2f)
				{
					gem.GetComponent<GemScript>().Collect();
				}

				if(gem.GetComponent<GemScript>().AffectedByMagnet() && magnetOn)
				{
					if(GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.GemMagnet] > 2)
					{
						if((gem.transform.position - magnet).sqrMagnitude < 10 * 10){
							// The pull speed is k divided by squared distance: at level 3 or more
							// k is 10 within 10 units, otherwise 8 within 8 units. A gem 4 units
							// away at a low level moves 8/16 = 0.5 units per second.
							gem.transform.position -= (gem.transform.position - magnet).normalized * (10.0f / (gem.transform.position - magnet).sqrMagnitude) * Time.deltaTime;
						}
					}
					else if((gem.transform.position - magnet).sqrMagnitude < 8 * 8){
						gem.transform.position -= (gem.transform.position - magnet).normalized * (8.0f / (gem.transform.position - magnet).sqrMagnitude) * Time.deltaTime;
					}
				}
				
			}

			if(GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.GemMagnet] >= 4 && magnetOn)
			{
				Vector3 magnet = transform.position + new Vector3(0,0.5f,-0.5f);
				foreach (GameObject powerUp in GameObject.FindGameObjectsWithTag("PowerUp")) {
					if((powerUp.transform.position - magnet).sqrMagnitude < 10 * 10){
						powerUp.transform.position -= (powerUp.transform.position - magnet).normalized * (8.0f / (powerUp.transform.position - magnet).sqrMagnitude) * Time.deltaTime;
					}
				}
				
			}
				
		}
		
		// Checked after the landed block, so surface and movement logic begins on the step after
		// landing.
		if (transform.position.y < 0.5025f)
		{
			falling = false;
		
		}

        if (!falling) {
            // Once the ground scrolls at twice its base speed or faster, only RunCycle plays,
            // whatever the tilt.
            if (gameLogic.currentGroundSpeed < gameLogic.groundSpeed * 2)
            {
                switch (directionAnimation)
                {
                    case -1:
                        GetComponent<Animation>()["RunCycle"].speed = 0.95f;
                        GetComponent<Animation>().CrossFade("RunCycle", 0.25f);
                        break;
                    case 0:
                        if (!onIce)
                            GetComponent<Animation>()["WalkCycleRight"].speed = 1;
                        else
                            GetComponent<Animation>()["WalkCycleRight"].speed = 2;
                        GetComponent<Animation>().CrossFade("WalkCycleRight", 0.35f);
                        break;
                    case 1:
                        if (!onIce)
                            GetComponent<Animation>()["WalkCycleLeft"].speed = 1;
                        else
                            GetComponent<Animation>()["WalkCycleLeft"].speed = 2;
                        GetComponent<Animation>().CrossFade("WalkCycleLeft", 0.35f);
                        break;
                    case 2:
                        GetComponent<Animation>().CrossFade("WalkCycleBack", 0.2f);
                        break;
                    case 3:
                        GetComponent<Animation>()["RunCycle"].speed = 1.3f;
                        GetComponent<Animation>().CrossFade("RunCycle", 0.2f);
                        break;
                    case 4:
                        GetComponent<Animation>()["RunCycle"].speed = 0.95f;
                        GetComponent<Animation>().CrossFade("RunCycle", 0.15f);
                        break;
                }
            }
            else
                GetComponent<Animation>().CrossFade("RunCycle", 0.35f);
        }
    }
}
