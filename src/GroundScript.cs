/*
 * Builds an endless chain of ground tiles along z. Each tile is a copy of this object whose child
 * is a ground prefab. When the spawner tile's z reaches 63.85 or less, it clones itself 4.99 units
 * further on and swaps the clone's child through changeGround; the clone becomes the new spawner.
 * The next prefab depends on the bonus wave type, the name of the current child and the wave
 * number. changeGround also scatters plants, rocks and mud, and from wave 80 bridge and icy-storm
 * tiles blow wind using the shared currentWindDirection.
 */
using UnityEngine;

public class GroundScript : MonoBehaviour {

	public GameObject groundPrefab;
	public GameObject bridgePrefab;
	public GameObject groundEndPrefab;

    public GameObject icePrefab;
    public GameObject iceAPrefab;
    public GameObject iceBPrefab;
    public GameObject iceCPrefab;
    public GameObject snowPrefab;

	public bool spawner;
	private float	windTimer;
    /// <summary>
    /// Shared by every tile: -1, 0 or 1 from Random.Range(-1, 2), copied into a tile's
    /// windDirection by changeGround.
    /// </summary>
    public static int currentWindDirection;
    public int windDirection = 0;

    private GameObject groundObject;
    /// <summary>
    /// Set once this tile has produced its successor, so FixedUpdate spawns at most one next tile
    /// from it.
    /// </summary>
    private bool spawned;

    private GameLogic gameLogic;
	private EnvironmentScript environmentScript;
    // Use this for initialization
    void Start () 
	{
		gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
		environmentScript = GameObject.Find("Environment Group").GetComponent<EnvironmentScript>();

    }
    

    public void changeGround( GameObject whatGround, int waveNumber)
    {
        // Clones made in spawnNewGround receive changeGround before their own Start has run, so
        // the references are fetched here first.
        if (gameLogic == null)
        {
            Start();
        }

        groundObject = Instantiate(whatGround, transform.position, Quaternion.Euler(new Vector3(0, 180, 0))) as GameObject;
        // Instantiate appends "(Clone)" to names; restoring the prefab name lets spawnNextGround
        // recognise the tile with transform.Find and compare child names.
        groundObject.name = whatGround.name;
        // DestroyImmediate removes the old child now, so the new ground becomes child 0 once
        // parented; a deferred Destroy would leave the old one at index 0 until the frame ends.
        DestroyImmediate(transform.GetChild(0).gameObject);
        groundObject.transform.parent = transform;
        windDirection = 0;


        if ( whatGround == groundPrefab || whatGround == groundEndPrefab)
    	{
            //Spawn plants and rocks
            if (gameLogic != null && Random.Range(0, 100) < 20)
            {
                // x uses one of five lanes from Random.Range(0, 5): -1.9, -1.15, -0.4, 0.35 or
                // 1.1; z falls within 1.75 of the tile centre.
                GameObject plant = Instantiate(environmentScript.plant, new Vector3(Random.Range(0, 5) * 0.75f - 1.9f, 0.5f, transform.position.z + (Random.Range(-3.5f, 3.5f) * 0.5f)), Quaternion.identity) as GameObject;
                plant.name = "Plant";
                plant.transform.parent = environmentScript.gameObject.transform;
            }

            if (gameLogic != null && waveNumber >= 5 && Random.Range(0, 100) < 15)
            {
                GameObject rock = Instantiate(environmentScript.rock, new Vector3(Random.Range(0, 5) * 0.75f - 1.9f, 0.65f, transform.position.z + (Random.Range(-3.5f, 3.5f) * 0.5f)), Quaternion.Euler( 0, Random.Range(0,360), 0)) as GameObject;
                rock.name = "Rock";
                rock.transform.parent = environmentScript.gameObject.transform;

                // At exactly wave 100, about one such rock in twenty becomes a gold-tinted
                // treasure rock with a 100 treasure chance and a 3.5 multiplier.
                if( waveNumber == 100 && Random.Range(0, 100) < 5)
                {
                    rock.transform.Find("Rock").GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 0.7f, 0));

                    for (int i = 0; i < rock.transform.childCount; i++)
                    {
                        Transform child = rock.transform.GetChild(i);

                        if (child.name.Contains("Broken"))
                        {
                            child.GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 0.7f, 0));
                        }

                    }

                    if (rock.transform.Find("Sparkle") != null)
                    {
                        rock.transform.Find("Sparkle").GetComponent<ParticleSystem>().Play();
                    }

                    rock.GetComponent<StaticObstacleScript>().treasureChance = 100f;
                    rock.GetComponent<StaticObstacleScript>().treasureMultiplier = 3.5f;
                }
            }

            //Spawn mud
            if (gameLogic != null && waveNumber >= 60 && Random.Range(0, 100) < 25)
            {
                float size = Random.Range(2f,2.75f);
                // x stays within ±(2.5 - size/2), so a patch size units across stays within ±2.5;
                // size 2.5 allows x from -1.25 to 1.25, and z uses half that range.
                GameObject mud = Instantiate(environmentScript.mud, new Vector3(Random.Range(-(2.5f-size*0.5f), 2.5f-size * 0.5f), 0.51f, transform.position.z + (Random.Range(-(2.5f - size * 0.5f), 2.5f - size * 0.5f) * 0.5f)), Quaternion.Euler(90, Random.Range(0, 360), 0)) as GameObject;
                mud.transform.localScale = new Vector3(size, size, 1);
                mud.name = "Mud";
                mud.transform.parent = environmentScript.gameObject.transform;
            }

        }


        // Only bridge tiles and tiles in an icy wind storm carry wind, and only from wave 80; all
        // others get 0.
        if (whatGround == bridgePrefab || gameLogic.bonusType == GameLogic.BonusWaveType.IcyWindStorm)
        {

            if (gameLogic != null && waveNumber >= 80)
            {
                windDirection = currentWindDirection;
            }
            else
            {
                windDirection = 0;
            }
            

        }
        else
        {
            windDirection = 0;
        }

    }
	

    //Restart from the first remaining ground
    public static void ResetGround(int levelNumber, int waveNumber)
    {
        //Find first remaining ground
        var grounds = new System.Collections.Generic.List<GameObject>();
        grounds.AddRange(GameObject.FindGameObjectsWithTag("Ground"));
        // Sorted by z so that index 0 is the tile with the lowest z; it is kept and rebuilt as
        // base ground, and the rest are destroyed.
        grounds.Sort(delegate(GameObject a, GameObject b) { return a.transform.position.z.CompareTo(b.transform.position.z); });

        GroundScript groundScript = grounds[0].GetComponent<GroundScript>();
        grounds.RemoveAt(0);

        // The number of removed tiles, so that the same number is rebuilt after the kept one.
        int number = grounds.Count;

        //Destroy all grounds
        foreach (var ground in  grounds)
        {
            Destroy(ground);
        }

        //Change first ground to be standard ground (to avoid having a small transition)
        switch (levelNumber)
        {
            case 1:
                groundScript.changeGround(groundScript.groundPrefab, waveNumber);
                break;
            case 2:
                groundScript.changeGround(groundScript.icePrefab, waveNumber);
                break;
        }

        for (int i = 0; i < number; i++)
        {
            // Each new tile becomes the next link, because spawnNextGround extends from the tile
            // it is called on.
            GameObject newGround = groundScript.spawnNextGround(waveNumber);

            if (newGround != null)
            {
                groundScript= newGround.GetComponent<GroundScript>();
            }
            else
            {
                break;
            }
        }
    }


    private GameObject spawnNewGround(GameObject whatGround, int waveNumber)
	{
		// The clone copies this tile, including spawned already set to true by spawnNextGround, so
		// the flags are reset below to make the clone the new spawner.
		GameObject newGround = Instantiate(this.gameObject, transform.position + new Vector3(0,0,4.99f), Quaternion.identity) as GameObject;
		
		newGround.GetComponent<GroundScript>().spawner = true;
        newGround.GetComponent<GroundScript>().spawned = false;
        newGround.name = this.name;

        newGround.GetComponent<GroundScript>().changeGround( whatGround, waveNumber);

		return  newGround;
	}

    private GameObject spawnNextGround( int waveNumber)
    {
        // Set before choosing, so this tile never spawns again and only the newest tile extends
        // the chain.
        spawned = true;
        spawner = false;

        GameObject nextGround = null;

        // Bonus waves are checked first and override the child-based choice below.
        if (gameLogic.bonusType == GameLogic.BonusWaveType.BridgeBlizzard || gameLogic.bonusType == GameLogic.BonusWaveType.BridgeRainStorm || gameLogic.bonusType == GameLogic.BonusWaveType.BridgeWindStorm)
        {
            nextGround= bridgePrefab;

            if (gameLogic.bonusType == GameLogic.BonusWaveType.BridgeWindStorm)
            {
                if (currentWindDirection == 0)
                {
                    // With no wind yet, a direction is always rolled (it may come out 0 again);
                    // otherwise it changes with a 20% chance per tile.
                    currentWindDirection = Random.Range(-1, 2);
                }
                else if (Random.Range(0, 100) < 20)
                {
                    currentWindDirection = Random.Range(-1, 2);
                }
            }

        }

        else if (gameLogic.bonusType == GameLogic.BonusWaveType.SlushStorm)
        {
            nextGround = snowPrefab;
        }

        else if (gameLogic.bonusType == GameLogic.BonusWaveType.Holes)
        {
            // A tile without any IceGroundA/B/C child leads to iceCPrefab. Otherwise the choice is
            // random among the hole prefabs whose name differs from the current child, for example
            // A or C at even odds after B.
            if( transform.Find("IceGroundAPrefab") == null && transform.Find("IceGroundBPrefab") == null && transform.Find("IceGroundCPrefab") == null)
            {
                nextGround =  iceCPrefab;
            }
            else
            {
                var prefabList = new System.Collections.Generic.List<GameObject>();
                prefabList.Add(iceAPrefab);
                prefabList.Add(iceBPrefab);
                prefabList.Add(iceCPrefab);
               
                for (var i = prefabList.Count - 1; i >=0; i--)
                {
                    if (prefabList[i].name == transform.GetChild(0).name)
                    {
                        prefabList.RemoveAt(i);
                    }
                }
                nextGround =  prefabList[Random.Range(0, prefabList.Count)];
            }
           
        }

        else if (gameLogic.bonusType == GameLogic.BonusWaveType.IcyWindStorm)
        {
            // A tile without an IceGroundPrefab child is followed by icePrefab; from one, there is
            // a 35% chance of a random hole prefab.
            if( transform.Find("IceGroundPrefab") == null)
            {
                nextGround = icePrefab;
            }
            else if (Random.Range(0, 100) < 35 )
            {
                int number = Random.Range(0, 3);
                if (number == 0)
                {
                    nextGround =  iceAPrefab;
                }
                else if (number == 1)
                {
                    nextGround =  iceBPrefab;
                }
                else
                {
                    nextGround =  iceCPrefab;
                }
            }
            else
            {
                nextGround =  icePrefab;
            }

            if (currentWindDirection == 0)
            {
                currentWindDirection = Random.Range(-1, 2);
            }
            else if (Random.Range(0, 100) < 20)
            {
                currentWindDirection = Random.Range(-1, 2);
            }
        }


        else if (transform.Find("SimpleGroundPrefab") != null)
        {
            if( waveNumber >= 30)
            {
                if( Random.Range(0,100) < 20)
                {
                    nextGround = bridgePrefab;
                }
                else
                {
                    nextGround= groundPrefab;
                }
            }
            else
            {
                nextGround = groundPrefab;
            }       
        }

        else if (transform.Find("SimpleGroundEndPrefab") != null)
        {
            nextGround= groundPrefab;
        }

        else if (transform.Find("BridgeGroundPrefab") != null)
        {
            // The percent chance to continue the bridge grows with integer division: 60 at wave
            // 30, 65 at wave 80 and 67 at wave 100. Otherwise the bridge closes with a ground-end
            // tile.
            if (Random.Range(0, 100) < 60 + ( waveNumber-30)/10 )
            {
                if (Random.Range(0, 100) < 15 )
                {
                    currentWindDirection = Random.Range(-1, 2);
                }

                nextGround= bridgePrefab;
            }
            else
            {
                nextGround= groundEndPrefab;
            }
        }

        else if (transform.Find("IceGroundPrefab") != null)
        {
            // Snow is rolled first at 10%; holes need wave 50 and then a 35% roll, about 31.5% of
            // tiles overall.
            if ( Random.Range(0, 100) < 10)
            {
                nextGround = snowPrefab;
            }
            else if( waveNumber >= 50 && (Random.Range(0, 100) < 35 ))
            {
                int number = Random.Range(0, 3);
                if( number  == 0)
                {
                    nextGround= iceAPrefab;
                }
                else if( number == 1)
                {
                    nextGround= iceBPrefab;
                }
                else
                {
                    nextGround= iceCPrefab;
                }
            }
            else
            {
                nextGround= icePrefab;
            }
            
        }
        else if (transform.Find("SnowGroundPrefab") != null || transform.Find("IceGroundAPrefab") != null || transform.Find("IceGroundBPrefab") != null || transform.Find("IceGroundCPrefab") != null)
        {
            nextGround = icePrefab;
        }
        else
        {
            // Tiles with an unrecognised child fall back to the level's base ground.
            if( gameLogic.levelNumber == 1)
            {
                nextGround= groundPrefab;
            }
            else
            {
                nextGround= icePrefab;
            }
            
        }


        if( nextGround != null) return spawnNewGround(nextGround, waveNumber);

        return null;
    }

    void FixedUpdate()
    {
        if (gameLogic.paused)
        {
            return;
        }

        if (windDirection != 0 && gameLogic.waveNumber >= 80)
        {
            // windTimer starts at 0, so the first gust appears on the first step with wind; later
            // gusts follow every 0.2 to 0.4 seconds.
            windTimer -= Time.deltaTime;

            if (windTimer <= 0)
            {
                windTimer = Random.Range(0.2f, 0.4f);

                // Gusts start at x = -3 times the direction, so direction 1 spawns at x -3 and -1
                // at x 3, with z between the tile's z - 3.5 and z + 1.5.
                GameObject wind = Instantiate(environmentScript.wind, new Vector3(windDirection * -3, Random.Range(0.65f, 1.5f), Random.Range(transform.position.z - 3.5f, transform.position.z + 1.5f)), Quaternion.identity) as GameObject;
                wind.name = "Wind";
                wind.GetComponent<WindScript>().windDirection = windDirection;
                wind.transform.parent = environmentScript.gameObject.transform;
            }
        }
		
		// Only the spawner tile that has not yet spawned extends the chain, once its z reaches
		// 63.85.
		if( transform.position.z <= 63.85f && spawned == false && spawner)
		{
			spawnNextGround( gameLogic.waveNumber);
		}
		
		if( transform.position.z < -15.5f)
		{
			Destroy(this.gameObject);
		}
	}
}
