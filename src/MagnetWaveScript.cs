/*
 * Loops a pulse every two seconds: over the first second the object shrinks from 0.2 to 0 while
 * fading out, over the next it grows back while fading in, then the timer resets.
 */
using UnityEngine;

public class MagnetWaveScript : MonoBehaviour {
	public float timer;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if(timer < 1)
		{
			transform.localScale = new Vector3((1-timer) * 0.2f, (1-timer) * 0.2f, (1-timer) * 0.2f);
			GetComponent<Renderer>().material.color = new Color(1,1,1,1-timer);
		}
		else if(timer < 2)
		{
			transform.localScale = new Vector3((timer-1) * 0.2f, (timer-1) * 0.2f, (timer-1) * 0.2f);
			GetComponent<Renderer>().material.color = new Color(1,1,1,timer-1);
		}
		else
			timer = 0;
	}
}
