/*
 * Spawns rows of animals at z 50 and makes them children of this object. spawnAnimal(int, int) is
 * meant to be polled: it recomputes the interval from spawnRate, ground speed and the bonus wave.
 * When animalTimer, counted down by Update only while Playing, runs out, it picks a type from the
 * level and wave, a lane count and lanes, and calls the GameObject overload for each lane. That
 * overload places and names the animal, starts a seal's peek, may make it golden on wave 100,
 * scales its speed and stores its lane. lastLane and secondLastLane persist between calls, so a
 * new animal never takes either of the two most recently used lanes.
 */
using UnityEngine;

public class SpawnAnimals : MonoBehaviour {

	public int spawnRate;
	
	public GameObject pig;
	public GameObject warthog;
	public GameObject whitePig;
	public GameObject penguin;
	public GameObject seal;
	
	public float speedMultiplier;
	private float secBetweenSpawns;
	private float animalTimer;
	private GameLogic gameLogic;
	
	void Start() {
		this.gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
		
	}
	
	private float[] laneTimers = new float[6];
	
	/// <summary>
	/// -10 marks that no lane has been used yet, so it never blocks a real lane 0–5.
	/// </summary>
	private int lastLane = -10;
	private int secondLastLane = -10;
	
	public void spawnAnimal(GameObject animal, int lane, float zPosition) {
		GameObject thisAnimal = null;
		//---------Animal Positions--------//
		if(animal == pig) { //Pig
			// x = lane × 0.75 - 1.9 maps lanes 0–5 to -1.9 … 1.85; the warthog's -1.4 offset and
			// lanes 0–4 give -1.4 … 1.6.
			thisAnimal = (GameObject)Instantiate(animal,
					new Vector3(lane * 0.75F - 1.9F, 0.75f, zPosition),
					Quaternion.Euler(0, 180, 0));
			thisAnimal.name = "Pig";
			thisAnimal.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			
   		} else if(animal == warthog) { //Warthog
			thisAnimal = (GameObject)Instantiate(animal,
					new Vector3(lane * 0.75F - 1.4F, 0.75f, zPosition),
					Quaternion.Euler(0, 180, 0));
			thisAnimal.name = "Warthog";
			thisAnimal.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			
		} else if(animal == whitePig) { //WhitePig
			thisAnimal = (GameObject)Instantiate(animal,
					new Vector3(lane * 0.75F - 1.9F, 0.75f, zPosition),
					Quaternion.Euler(0, 180, 0));
			thisAnimal.name = "White Pig";
			thisAnimal.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		
		} else if(animal == penguin) { //Penguin
			thisAnimal = (GameObject)Instantiate(animal,
					new Vector3(lane * 0.75F - 1.9F, 0.55f, zPosition),
					Quaternion.Euler(0, 180, 0));
			thisAnimal.name = "Penguin";
			thisAnimal.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			
		} else if(animal == seal) { //Seal
			// The integer Random.Range(-1, 1) returns -1 or 0, and 0 is turned into 1, so each
			// direction comes up about half the time.
			int negOrPos = Random.Range(-1, 1);
			if(negOrPos==0) {
				negOrPos = 1;
			}
			thisAnimal = (GameObject)Instantiate(animal,
					new Vector3(lane * 0.75F - 1.9F, 0.75f, zPosition),
					Quaternion.Euler(0, 180, 0));
			thisAnimal.name = "Seal";
			// direction is set before Peek because Peek uses it to position the seal.
			thisAnimal.GetComponent<SealScript>().direction = negOrPos;
			thisAnimal.GetComponent<SealScript>().Peek();
		}
		
		// A golden animal appears only on exactly wave 100, with a 1-in-200 chance per animal.
		if(gameLogic.waveNumber==100 && Random.Range(0,200)<1) {
			((SkinnedMeshRenderer)thisAnimal.GetComponentInChildren<SkinnedMeshRenderer>()).material.SetColor("_Color", new Color(1.0f, 0.9f, 0.0f));
			thisAnimal.GetComponent<AnimalScript>().golden = true;
			if(thisAnimal.transform.Find("Sparkle")!=null) {
				thisAnimal.transform.Find("Sparkle").GetComponent<ParticleSystem>().Play();
			}
		}
		
		thisAnimal.GetComponent<AnimalScript>().speed*=speedMultiplier;
		
		thisAnimal.GetComponent<AnimalScript>().lane = lane;
		thisAnimal.transform.parent = this.transform;
	}
	
	public void spawnAnimal(int animal = -1, int quantity = -1) {
		GameObject animalType = pig;
		//Determine level random animal spawn pool
		switch(this.gameLogic.levelNumber) {
			case 1:
				animalType = pig;
				break;
			case 2:
				animalType = penguin;
				break;

		}
		// Example: spawnRate 30 at base ground speed gives a factor of max(0.5, 1) = 1 and a 2 s
		// interval; the interval only shrinks once the ground speed is more than twice the base,
		// so at 4× speed it is 1 s.
		secBetweenSpawns = 60f/(spawnRate*Mathf.Max((gameLogic.currentGroundSpeed/gameLogic.groundSpeed)*0.5f, 1));
		
		if(this.gameLogic.bonusType == GameLogic.BonusWaveType.SlushStorm) {
			this.secBetweenSpawns*=0.75f;
		} else if(this.gameLogic.bonusType == GameLogic.BonusWaveType.Holes) {
			this.secBetweenSpawns*=1.35f;
		}
		
		if(animalTimer <= 0) {
			
			animalTimer = secBetweenSpawns;
			
			
			int lanes = 2;
			int aLane = -10;
			
			// Three lanes with chance 1/4; otherwise four with chance 1/8; otherwise five with
			// chance 1/16; otherwise two.
			if(Random.Range(0,4)==1) {
				lanes = 3;
			} else if(Random.Range (0,8)==1) {
				lanes = 4;
			} else if(Random.Range (0,16)==1) {
				lanes = 5;
			}
			
			
			switch(this.gameLogic.levelNumber) {
				case 1:
					// From wave 10 the warthog chance is min(wave + 10, 40) × 2 in 1000, which is
					// 4% at wave 10 and 8% from wave 30, and the row shrinks to one animal.
					if(gameLogic.waveNumber>=10 && Random.Range(0, 1000)<Mathf.Min((gameLogic.waveNumber+10), 40)*2) {
						animalType = warthog;
						lanes = 1;
					} if(gameLogic.waveNumber>=20 && Random.Range(0, 1000)<Mathf.Min((gameLogic.waveNumber+20), 60)*3) {
						animalType = whitePig;
						lanes--;
						if(lanes<1) {
							lanes = 1;
						}
					} 
					break;
				case 2:
					// On level 2 a seal needs wave 10 or more: in a normal wave the chance is 8%
					// to 16% of spawns, and in a Holes wave it is 34%.
					if(gameLogic.waveNumber>=10) {
						  if(this.gameLogic.bonusType == GameLogic.BonusWaveType.None &&
							Random.Range(0, 500)<Mathf.Min((gameLogic.waveNumber+10), 40)*2) {
							animalType = seal;
							lanes = 1;
						} else if(this.gameLogic.bonusType == GameLogic.BonusWaveType.Holes &&
							Random.Range(0, 100)<34) {
							animalType = seal;
							lanes = 1;
						}
					}
					break;
			}
			
			// Values 0–2 force pig, warthog or white pig; any other value keeps the rolled type.
			if(animal != -1) {
				switch(animal) {
					case 0:
						animalType = pig;
						break;
					case 1:
						animalType = warthog;
						break;
					case 2:
						animalType = whitePig;
						break;
				}
			}
			
			if(quantity != -1) {
				lanes = quantity;
			}
			// The count is capped at the six lanes; the pig types need a different lane for each
			// animal in the row.
			if(lanes>6) {
				lanes = 6;
			}
			
			bool[] lanesUsed = new bool[6];
			
			//Gets a lane for a given animal type and spawns it
			while(lanes>0) {
				// Pigs, white pigs and penguins pick distinct lanes from 0–5, while warthogs and
				// seals pick from 0–4 and are not marked off.
				if(animalType == pig || animalType == whitePig || animalType == penguin) {
					do {
						aLane = Random.Range(0, 6);
					} while (lanesUsed[aLane]);
				} else {
					aLane = Random.Range(0, 5);
				}
				
				// A lane equal to either of the two last-used lanes is rejected and the loop rolls
				// again, and this check runs across rows as well as within one.
				if(aLane != lastLane && aLane != secondLastLane && aLane != -10) {
					secondLastLane = lastLane;
					lastLane = aLane;
					laneTimers[aLane] = 0f;
					spawnAnimal(animalType, aLane, 50.0f);
					lanesUsed[aLane] = true;
					lanes--;
				}
			}
		}
	}

	void Update () {
		if(this.gameLogic.currentState == GameLogic.GameState.Playing) {
			// The timer only runs during play, so spawns do not pile up in menus or pauses.
			animalTimer-=Time.deltaTime;
		}
	}
}
