/*
 * Spawns power-up prefabs at z 40 and makes them children of this object. spawnPowerUp(0) is the
 * polled random path: it acts only once powerUpTimer, counted down by Update while Playing, is
 * spent, then resets the timer with random stretching and picks air strike, magnet or meat. Values
 * 1–5 spawn a fixed prefab at once, whatever the timer shows. spawnTimedPowerUp forces a type but
 * only when the timer is spent, and it resets the timer.
 */
using UnityEngine;

public class SpawnPowerUps : MonoBehaviour {

	public int spawnRate;
	
	public Object fryingPan;
	public Object airStrike;
	public Object halo;
	public Object meat;
	public Object magnet;
	
	public int speed;
	
	private float secBetweenSpawns;
	private float powerUpTimer;
	private float currentLane = 0;
	private int numOfGems = 0;
	private GameLogic gameLogic;
	
	void Start() {
		this.gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
		// The first timer is a full interval, so no random power-up appears at the start.
		this.secBetweenSpawns = 60f/this.spawnRate;
		this.powerUpTimer = secBetweenSpawns;
	}
	
	public void spawnTimedPowerUp(int whichPowerup) {
		// Zero or a negative value is ignored, so this path never falls through to the random
		// roll.
		if(whichPowerup>0) {
			if(this.powerUpTimer <= 0) {
				this.powerUpTimer = secBetweenSpawns;
				this.spawnPowerUp(whichPowerup);
			}
		}
	}
	
	public void spawnPowerUp(int forceSpawn = 0) {
		secBetweenSpawns = 60f/this.spawnRate;
		// The integer range gives -4 … 4, so x = lane / 2 falls between -2 and 2 in 0.5 steps.
		this.currentLane = Random.Range(-4, 5);
		Object powerUpType;
		GameObject powerUp = null;
		
		switch(forceSpawn) {
			case 0: //Random
				if(powerUpTimer <= 0)  {
					this.powerUpTimer = this.secBetweenSpawns;
					// The two stretches are rolled separately, giving factors 1, 1.5, 2 or 3; with
					// a 10 s base, for example, the wait can grow to 30 s.
					if(Random.Range(0, 100)<75) {
						this.powerUpTimer*=1.5f;
					}
					if(Random.Range(0, 100)<25) {
						this.powerUpTimer*=2;
					}
					
					// The random split is 45% air strike, 35% magnet and 20% meat.
					int randomRoll = Random.Range(0, 100);
					if(randomRoll<45) { //45% Air Strike
						powerUpType = this.airStrike;
					} else if(randomRoll<80){ //35% Magnet
						powerUpType = this.magnet;
					} else {
						powerUpType = this.meat;
					} //20%
					powerUp = (GameObject)Instantiate(powerUpType, new Vector3(this.currentLane/2.0f, 2f, 40.0f), Quaternion.Euler(90, -180, 0));
				}
				break;
			case 1: //Frying pan - 1
				powerUp = (GameObject)Instantiate(this.fryingPan, new Vector3(this.currentLane/2.0f, 2f, 40.0f), Quaternion.Euler(90, -180, 0));
				break;
			case 2: //Air Strike - 2
				powerUp = (GameObject)Instantiate(this.airStrike, new Vector3(this.currentLane/2.0f, 2f, 40.0f), Quaternion.Euler(90, -180, 0));
				break;
			case 3: //Halo - 3
				powerUp = (GameObject)Instantiate(this.halo, new Vector3(this.currentLane/2.0f, 2f, 40.0f), Quaternion.Euler(90, -180, 0));
				break;
			case 4: //Meat - 4
				powerUp = (GameObject)Instantiate(this.meat, new Vector3(this.currentLane/2.0f, 2f, 40.0f), Quaternion.Euler(90, -180, 0));
				break;
			case 5: //Magnet - 5
				powerUp = (GameObject)Instantiate(this.magnet, new Vector3(this.currentLane/2.0f, 2f, 40.0f), Quaternion.Euler(90, -180, 0));
				break;
		}
		// powerUp stays null when the random path's timer is not spent or forceSpawn is outside
		// 0–5, and then nothing is spawned.
		if(powerUp != null) {
			powerUp.transform.parent = this.transform;
		}
	
	}

	// Update is called once per frame
	void Update () {
		if(this.gameLogic.currentState == GameLogic.GameState.Playing) {
			this.powerUpTimer-=Time.deltaTime;
		}
	}
}
