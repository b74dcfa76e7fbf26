using UnityEngine;

public class StarsScript : MonoBehaviour {
	
	private float currentOffset = 0.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Scrolls the starfield slowly upward, with a sideways drift at 1% of that rate.
		this.currentOffset += 0.0025f*Time.deltaTime;
		
		this.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(this.currentOffset*0.01f, this.currentOffset));
		
	}
}
