/*
 * Scrolls every Ground-tagged object toward negative z at currentGroundSpeed units per second on
 * each physics step, except while the game is paused.
 */
using UnityEngine;

public class MoveGroundScript : MonoBehaviour {

	GameLogic gameLogic;
	
    // Use this for initialization
	void Start () {
		gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	
		if(gameLogic.paused)
			return;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Ground"))
		{
			go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z - Time.deltaTime * gameLogic.currentGroundSpeed);
		}

	}
}
