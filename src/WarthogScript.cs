/// <summary>
/// Warthog script.
/// Causes mud for the player to avoid if they bump into it.
/// </summary>
using UnityEngine;

	/// <summary>
	/// A warthog that drifts sideways toward the player's x each physics step and leaves mud when
	/// it is full size and off any bridge. On contact it calls Die on pigs, calls Die on mini
	/// warthogs when it is not mini itself, and breaks rocks.
	/// </summary>
	public class WarthogScript : MonoBehaviour {
		public float direction;
		public bool mini;
		public Texture2D miniTexture;
		
		/// <summary>
		/// Starts at 0, so the first Update off a bridge spawns mud at once.
		/// </summary>
		float mudTimer;
		
		/// <summary>
		/// Starts true, so no mud appears before the first FixedUpdate has checked the bridges.
		/// </summary>
		bool onBridge = true;
		
		GameLogic gameLogic;
		EnvironmentScript environmentScript;
		
		void Start(){
			gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
			environmentScript =  GameObject.Find("Environment Group").GetComponent<EnvironmentScript>();
			
			if(GameObject.FindWithTag("Player") != null){
				if(GameObject.FindWithTag("Player").transform.localPosition.x > transform.localPosition.x){direction = GameObject.FindWithTag("Player").transform.localPosition.x - transform.localPosition.x;}
				else{direction = -(GameObject.FindWithTag("Player").transform.localPosition.x - transform.localPosition.x);}
			}else{
				direction = 0;
			}
		}
		
		void FixedUpdate(){
			if(gameLogic.paused){return;}
			if(GameObject.FindWithTag("Player") != null){
				// Speed is half the x gap per second, so it slows as it closes in: from 1 unit
				// away it moves at 0.5 units per second.
				direction = (GameObject.FindWithTag("Player").transform.localPosition.x - transform.localPosition.x) * 0.5f;
			}else{
				direction = 0f;
			}
			// Held inside x -1.5 to 1.5, and not moved while AnimalScript reports it fading.
			if(!gameObject.GetComponent<AnimalScript>().getFade()){transform.position = new Vector3(Mathf.Clamp(transform.position.x + (direction * Time.deltaTime), -1.5f, 1.5f), transform.position.y, transform.position.z);}
			onBridge = false;
			foreach(GameObject bridge in GameObject.FindGameObjectsWithTag("Bridge")){
				// Counts as on a bridge from 5.375 units behind the bridge's z to 1.5 units ahead
				// of it.
				if(transform.position.z < bridge.transform.position.z + 1.5f && transform.position.z > bridge.transform.position.z - 5.375f){
					onBridge = true;
					break;
				}
			}
		}
		
		void OnCollisionEnter(Collision collision){
			if(collision.collider.name == "Pig" || collision.collider.name == "White Pig"){collision.collider.gameObject.GetComponent<AnimalScript>().Die(transform.position);}
			// Only a full-size warthog kills a mini one; this check ignores two warthogs of the
			// same size.
			if(collision.collider.name == "Warthog" && collision.collider.gameObject.GetComponent<WarthogScript>().mini && !mini){collision.collider.gameObject.GetComponent<AnimalScript>().Die(transform.position);}
			if(collision.collider.name == "Rock"){collision.collider.gameObject.GetComponent<StaticObstacleScript>().Break();}
		}
		
		void Update(){
			if(gameLogic.paused || gameObject.GetComponent<AnimalScript>().getFade()){return;}
			if(!onBridge && !mini){
				mudTimer -= Time.deltaTime;
					if(mudTimer <= 0){
					// Each drop resets the timer to 0.15–0.2 s. The mud lands 2 units ahead in z
					// with up to 0.35 x jitter, a random spin and a scale of 1 to 1.25.
					mudTimer = Random.Range(0.15f, 0.2f);
					float scaleProportion = Random.Range(1f, 1.25f);
						GameObject mud = (GameObject)Instantiate(environmentScript.mud, new Vector3(transform.position.x + Random.Range(-0.35f, 0.35f), 0.51f, transform.position.z + 2f), Quaternion.Euler(90f, Random.Range(0,360),0f));
						mud.transform.localScale = new Vector3(scaleProportion, scaleProportion, 1);
						mud.name = "Mud";
						mud.transform.parent = environmentScript.gameObject.transform;
					}
			}
		}
	}
