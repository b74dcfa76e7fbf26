/*
 * Spawns gem runs in a single lane and makes them children of this object. spawnGem(int, int) is
 * polled: when gemTimer, counted down by Update only while Playing, runs out, it either starts a
 * run by picking a lane 0–5 and a length, or emits one gem at z 40 and counts the run down. After
 * a run ends it lengthens the pause. Unless a type is given, rollValue chooses it from the level
 * and wave.
 */
using UnityEngine;

public class SpawnGems : MonoBehaviour {

	public int spawnRate;
	
	public GameObject goldenGem;
	public GameObject greenGem;
	public GameObject blueGem;
	public GameObject redGem;
	public GameObject purpleGem;
	
	private float secBetweenSpawns;
	private float gemTimer;
	private float currentLane = 0;
	private int numOfGems = 0;
	private GameLogic gameLogic;
	
	void Start() {
		this.gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
	}
	
	/// <summary>
	/// Returns 0 golden, 1 green, 2 blue, 3 red or 4 purple, the codes the spawnGem switch uses.
	/// </summary>
	private int rollValue() {
		int rollReturn = 0;
		int roll = Random.Range(0, 100);
		int green = 0;
		int blue = 0;
		int red = 0;
		
		// On a level other than 1 or 2 every weight stays 0, so every gem rolls golden unless the
		// purple roll fires.
		switch(this.gameLogic.levelNumber) {
			case 1:
				if(this.gameLogic.waveNumber<5) {
					green = 0;
					blue = 0;
					red = 0;
				} else if(this.gameLogic.waveNumber<15) {
					green = 25;
					blue = 0;
					red = 0;
				} else if(this.gameLogic.waveNumber<25) {
					green = 50;
					blue = 0;
					red = 0;
				} else if(this.gameLogic.waveNumber<35) {
					green = 25;
					blue = 25;
					red = 0;
				} else if(this.gameLogic.waveNumber<45) {
					green = 33;
					blue = 33;
					red = 0;
				} else if(this.gameLogic.waveNumber<55) {
					green = 50;
					blue = 50;
					red = 0;
				} else if(this.gameLogic.waveNumber<65) {
					green = 0;
					blue = 100;
					red = 0;
				} else if(this.gameLogic.waveNumber<75) {
					green = 50;
					blue = 0;
					red = 50;
				} else if(this.gameLogic.waveNumber<85) {
					green = 0;
					blue = 50;
					red = 50;
				} else if(this.gameLogic.waveNumber<95) {
					green = 0;
					blue = 25;
					red = 75;
				} else {
					green = 0;
					blue = 0;
					red = 100;
				}
				break;
			case 2:
				if(this.gameLogic.waveNumber<20) {
					green = 0;
					blue = 100;
					red = 0;
				} else if(this.gameLogic.waveNumber<40) {
					green = 0;
					blue = 75;
					red = 25;
				} else if(this.gameLogic.waveNumber<60) {
					green = 0;
					blue = 50;
					red = 50;
				} else if(this.gameLogic.waveNumber<80) {
					green = 0;
					blue = 25;
					red = 75;
				} else {
					green = 0;
					blue = 0;
					red = 100;
				}
				break;
		}
		
		// The 0–99 roll is checked against running totals; for example, level 1 wave 40 has green
		// 33 and blue 33, so below 33 is green, 33–65 is blue and the remaining 34% is golden.
		if(roll<green) {
			rollReturn = 1;
		} else if(roll <green+blue) {
			rollReturn = 2;
		} else if(roll<green+blue+red) {
			rollReturn = 3;
		}
		
		if(GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.GemMultiplier]>2) {
			roll = Random.Range(0,100);
			// The purple chance in percent is (wave - 1) / 25 + 1 with integer division, so 1% up
			// to wave 25, 2% from wave 26 and 3% from wave 51, and a purple result overrides the
			// first roll.
			if(roll<(this.gameLogic.waveNumber-1)/25+1) {
				rollReturn = 4;
			}
		}
		
		return rollReturn;
	}
	
	public GameObject spawnGem(Vector3 position, int gemType = -1) {
		// Whatever y the caller passes, every gem is placed at height 1.75.
		position = new Vector3(position.x, 1.75f, position.z);
		GameObject theGem = null;
		if(gemType == -1) {
			gemType = rollValue();
		}
		
		// gemType must be 0–4, or -1 to roll; any other value leaves theGem null when it is made a
		// child below.
		switch(gemType) {
			case 0: //Golden gem
				theGem = 
					(GameObject)Instantiate(goldenGem, position, Quaternion.Euler(0, 180, 0));
				theGem.name = "Golden Gem";
				break;
			case 1: //Green gem
				theGem = 
					(GameObject)Instantiate(greenGem, position, Quaternion.Euler(0, 180, 0));
				theGem.name = "Green Gem";
				break;
			case 2: //Blue gem
				theGem = 
					(GameObject)Instantiate(blueGem, position, Quaternion.Euler(0, 180, 0));
				theGem.name = "Blue Gem";
				break;
			case 3: //Red gem
				theGem = 
					(GameObject)Instantiate(redGem, position, Quaternion.Euler(0, 180, 0));
				theGem.name = "Red Gem";
				break;
			case 4: //Purple gem
				theGem = 
					(GameObject)Instantiate(purpleGem, position, Quaternion.Euler(0, 180, 0));
				theGem.name = "Purple Gem";
				break;
		}
		
		theGem.transform.parent = this.transform;
	
		return theGem;
	}
	
	public void spawnGem(int gemType = -1, int groupSize = -1) {
		// Example: spawnRate 60 at base ground speed gives 1 s between gems, and twice the ground
		// speed halves that.
		secBetweenSpawns = 60f/(spawnRate * (gameLogic.currentGroundSpeed/gameLogic.groundSpeed));
		
		if(gemTimer <= 0) {
			
			gemTimer = secBetweenSpawns;
			// The tick that starts a run only picks the lane and count; each later tick emits one
			// gem, so a count of n gives exactly n gems.
			if(this.numOfGems==0) {
				
				this.currentLane = Random.Range(0,6);
				if(groupSize==-1) {
					// The integer Random.Range(2, 5) gives runs of 2 to 4.
					numOfGems = Random.Range(2,5);
				} else {
					numOfGems = groupSize;
				}
				
			} else {
				this.numOfGems--;
				if(this.numOfGems==0) {
					// After a run's last gem the wait is four intervals, and one time in five it
					// is stretched by a further 1–2×.
					gemTimer*=4;
					if(Random.Range(0,100)<20) {
						gemTimer*=Random.Range(1f,2f);
					}
				}
				// Lanes 0–5 map to x -1.9 … 1.85 with the same formula the animals use.
				spawnGem(new Vector3(currentLane * 0.75F - 1.9F, 1.5f, 40.0f), gemType);
			}
		}
	}

	void Update () {
		if(this.gameLogic.currentState == GameLogic.GameState.Playing) {
			gemTimer-=Time.deltaTime;
		}
	
	}
}
