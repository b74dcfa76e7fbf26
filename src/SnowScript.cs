using UnityEngine;

public class SnowScript : MonoBehaviour {

	private Vector2 speed;
	
	// Use this for initialization
	void Start () {
		// Each flake gets its own drift and fall speed.
		this.speed = new Vector2(Random.Range (4f, 6f), Random.Range(5f, 8f));
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.position += new Vector3(Time.deltaTime*speed.x, Time.deltaTime*speed.y*-1.25f, 0.0f);
		// Removed once past the right edge or near the ground.
		if(this.transform.position.x>3.0f || this.transform.position.y<0.25f) {
			Destroy (this.gameObject);
		}
	}
}
