/*
 * Grows, fades and dims an explosion for half a second after Explode places it, scrolling it along
 * negative z at the ground speed, then destroys it; any AirStrike upgrade level makes it grow
 * faster.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour {
	
	bool exploding = false;
	float explosionTimer;
	
	GameLogic gameLogic;
	
	// Use this for initialization
	void Start () {
		gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
	}
	
	void FixedUpdate() {
		if(exploding) {
			explosionTimer += Time.deltaTime;
			if(explosionTimer > 0.5f) {
				explosionTimer = 0.5f;
				exploding = false;
				Destroy(gameObject);
			}
			if(GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.AirStrike] > 0) {
				// At the 0.5 s cap the scale reaches 8 with AirStrike or 6 without, alpha reaches
				// 0 and light intensity 0.25.
				transform.localScale = new Vector3(explosionTimer * 16.0f, explosionTimer * 16.0f, explosionTimer * 16.0f);
			}
			else {
				transform.localScale = new Vector3(explosionTimer * 12.0f, explosionTimer * 12.0f, explosionTimer * 12.0f);
			}
			GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, 1.0f - explosionTimer * 2.0f);
			GetComponent<Light>().intensity = 2.0f - explosionTimer * 3.5f;
			transform.position += new Vector3(0.0f, 0.0f, -Time.deltaTime * gameLogic.currentGroundSpeed);
		}
	}
	
	public void Explode(Vector3 position) {
		exploding = true;
		explosionTimer = 0.0f;
		
		// Height is fixed at 0.55, and calling Explode again restarts the effect.
		transform.position = new Vector3(position.x, 0.55f, position.z);
	}
}
