/*
 * Plays a frame animation on a GUITexture by swapping its texture. The timer advances only while
 * the texture's alpha is above zero. Frame 0 holds until animationStart, then the frame steps once
 * every frameInterval and loops back to 0 after the last frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class TiltToMoveScript : MonoBehaviour {
	
	//OBJECTS
	private float animationTimer;
	public List<Texture2D> frames;
	public float animationStart;
	public float frameInterval;
	private int frameIndex = 0;

	// Use this for initialization
	void Start () {
		//TIMERS
		animationTimer = 0;
	}
	
	private void setFrame(int number) {
		// Skips the swap when the frame hasn't changed or the index is past the list.
		if (frameIndex != number) {
			if (frames.Count > number) {
				frameIndex = number;
				GetComponent<GUITexture>().texture = frames[number];
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		int frame = 0;
		if (GetComponent<GUITexture>().color.a > 0) {
			animationTimer += Time.deltaTime;
		}
		if (animationTimer < animationStart) {
			frame = 0;
		} else {
			// With animationStart 1, frameInterval 0.5 and a timer of 2.2, this gives (2.2-1)/0.5
			// = 2.4, truncated to frame 2.
			frame = (int)((animationTimer - animationStart) / frameInterval);
			if (frame >= frames.Count) {
				frame = 0;
				animationTimer = 0f;
			}
		}
		setFrame(frame);
	}
}
