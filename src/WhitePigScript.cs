/*
 * Moves a white pig one lane sideways after it bumps into a pig, then snaps it onto that lane's x.
 */
using UnityEngine;

	public class WhitePigScript : MonoBehaviour {
		
		/// <summary>
		/// -1 moves left, 1 moves right, 0 stays in its lane.
		/// </summary>
		public float direction;
		
		GameLogic gameLogic;
		void Start(){
			gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
		}
		
		void FixedUpdate(){
			if(gameLogic.paused){return;}
			if(direction != 0){
				transform.position = new Vector3(transform.position.x + GetComponent<AnimalScript>().speed * 0.1f * direction * Time.deltaTime, transform.position.y, transform.position.z);
				// Lane n sits at x = n * 0.75 - 1.9, so from lane 2 the pig stops at 0.35 and
				// becomes lane 3.
				if(direction == 1 && transform.position.x >= (GetComponent<AnimalScript>().lane + 1) * 0.75f - 1.9f){
					direction = 0;
					transform.position = new Vector3((GetComponent<AnimalScript>().lane + 1) * 0.75f - 1.9f, transform.position.y, transform.position.z);
					GetComponent<AnimalScript>().lane += 1;
				}else if(direction == -1 && transform.position.x <= (GetComponent<AnimalScript>().lane - 1) * 0.75f - 1.9f){
					direction = 0;
					transform.position = new Vector3((GetComponent<AnimalScript>().lane - 1) * 0.75f - 1.9f, transform.position.y, transform.position.z);
					GetComponent<AnimalScript>().lane -= 1;
				}
			}
		}
		
		void OnCollisionEnter(Collision collision){
			// Ignores hits while already moving, or when at z -5 or less.
			if(direction == 0 && transform.position.z > -5f){
				if(collision.collider.name == "Pig" || collision.collider.name == "White Pig"){
					if(Random.Range(0,2) == 0){direction = -1;}else{direction = 1;}
					// Lanes 0 and 5 override the coin toss, so the pig never leaves lanes 0 to 5.
					if(GetComponent<AnimalScript>().lane == 0){direction = 1;}else if(GetComponent<AnimalScript>().lane == 5){direction = -1;}
				}
			}
		}
	}
