/*
 * A pickup that slides toward the player along -z at its own speed plus the shared ground speed,
 * spinning as it goes, and is destroyed once it drops below y -5 or passes z -12. While it is
 * uncollected, each FixedUpdate measures the distance to the Player, and within 1.8 units Collect
 * applies the effect chosen by powerUp, adds score and records the type on PlayerScript. After
 * that, the same FixedUpdate runs a two-second effect: the mesh hides, the Glow child grows and
 * fades, the Text child rises and fades, and then the object destroys itself. Nothing moves while
 * GameLogic is paused.
 */
using UnityEngine;

public class PowerUpScript : MonoBehaviour {

	public float speed;
	
	public int powerUp;
	public Shader outlineShader;
	
	private GameLogic gameLogic;
	
	void Start() {
		// Looked up once here; FixedUpdate and Collect both dereference it, so Start must have run
		// before either.
		this.gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
	}
	
	/// <summary>
	/// Switches FixedUpdate from the moving phase to the effect phase; nothing shown clears it, so
	/// a collected pickup always ends in Die.
	/// </summary>
	private bool collected = false;
	/// <summary>
	/// Seconds since collection: glow alpha is 1 - t (clear at 1 s), text alpha is 2 - t, and the
	/// object dies once t passes 2.
	/// </summary>
	private float collectedTimer = 0;
	public Color powerUpColor;
	
	public void SetColor(Color thisColor) {
		this.powerUpColor = thisColor;
	}
	/// <summary>
	/// A powerUp value outside 1–5 adds no effect and no score, but it is still copied to the
	/// player, marks the pickup collected and plays the sound.
	/// </summary>
	public void Collect() {
		switch(this.powerUp) {
		case 1:
			this.gameLogic.currentScore += 50;
			break;
		case 2:
			GameObject.FindWithTag("Player").GetComponent<PlayerScript>().airStrike ();
			this.gameLogic.currentScore += 50;
			break;
		case 3:
			// The life bar grants the extra life while it is full, so the halo fills it.
			GameObject.Find("lifeBarFull").GetComponent<LifeBarScript>().setLife(100);
			this.gameLogic.currentScore += 100;
			break;
			
		case 4:
			this.gameLogic.startSuperSpeed();
			this.gameLogic.currentScore += 50;
			break;
		case 5:
			GameObject.FindWithTag("Player").GetComponent<PlayerScript>().magnet();
			this.gameLogic.currentScore += 50;
			break;
		}
		GameObject.FindWithTag("Player").GetComponent<PlayerScript>().powerUp = this.powerUp;
			
		// Once this is set, FixedUpdate stops the proximity test, so the proximity path can
		// trigger Collect only once.
		this.collected = true;
		this.GetComponent<AudioSource>().Play ();
		
	}
	
	public void Die() {
		Destroy(this.gameObject);
	}
	
	void FixedUpdate() {
		if(this.gameLogic.paused) {
			return;
		}
		if(this.collected == false) {
			// Example: speed 5, ground speed 10 and a 0.02 s step move the pickup 0.3 units toward
			// the camera.
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z-Time.deltaTime*(speed + this.gameLogic.currentGroundSpeed));
			transform.Rotate(0.0f, Time.deltaTime*50f, 0.0f);
			if(transform.position.y < -5 || transform.position.z < -12) {
				Die ();
				return;
			}
		
		
			if(GameObject.FindWithTag("Player") != null) {
				// 3.24 is 1.8 squared, so the squared distance can be compared without a square
				// root.
				if((transform.position-GameObject.FindWithTag("Player").transform.position).sqrMagnitude<3.24f) {
					Collect();
				}
			}
		} else {
			collectedTimer+=Time.deltaTime;
			transform.localRotation = Quaternion.Euler(90, 180, 0);
			this.GetComponent<Renderer>().enabled = false;
			
			// Each axis grows by 0.025 × deltaTime × 60 of its current size, which compounds; at a
			// 0.02 s step the scale is multiplied by 1.03 per tick.
			transform.Find("Glow").transform.localScale = new Vector3 (transform.Find("Glow").transform.localScale.x+transform.Find("Glow").transform.localScale.x*0.025f*Time.deltaTime*60,
				transform.Find("Glow").transform.localScale.y+transform.Find("Glow").transform.localScale.y*0.025f*Time.deltaTime*60,
				transform.Find("Glow").transform.localScale.z+transform.Find("Glow").transform.localScale.z*0.025f*Time.deltaTime*60);
			
			Color glowColor = transform.Find("Glow").GetComponent<Renderer>().material.GetColor("_TintColor");
			// Mathf.Max keeps the tint alpha at 0 after the first second instead of letting it go
			// negative.
			transform.Find("Glow").GetComponent<Renderer>().material.SetColor("_TintColor", new Color(glowColor.r, glowColor.g, glowColor.b, Mathf.Max(0, (1-this.collectedTimer))));
			
			transform.Find("Text").GetComponent<Renderer>().enabled = true;
			transform.Find("Text").transform.Translate(new Vector3(0f, 1f*Time.deltaTime, -1f*Time.deltaTime));
			transform.Find("Text").GetComponent<Renderer>().material.SetFloat("_Alpha", (2f-this.collectedTimer));
			// The text alpha reaches 0 at the same moment this removes the object.
			if(collectedTimer > 2) {
				Die ();
			}
			
		}
	}
}
