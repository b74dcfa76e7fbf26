using UnityEngine;

/// <summary>
/// A gust that blows across the track in windDirection and scrolls with the ground. It is removed
/// once past the far edge of the bridge, as SnowScript does with its flakes.
/// </summary>
public class WindScript : MonoBehaviour {

	public int windDirection;

	private float speed;
	private GameLogic gameLogic;

	// Use this for initialization
	void Start () {
		gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
		this.speed = Random.Range(4f, 6f);
	}

	// Update is called once per frame
	void Update () {
		this.transform.position += new Vector3(Time.deltaTime*speed*windDirection, 0.0f, -Time.deltaTime*gameLogic.currentGroundSpeed);
		// Spawned at x = -3 * windDirection, so it has crossed once past the other edge.
		if(this.transform.position.x*windDirection > 3.0f) {
			Destroy (this.gameObject);
		}
	}
}
