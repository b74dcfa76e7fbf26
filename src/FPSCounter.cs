/*
 * Shows the frame rate on the attached GUIText, recomputed every frequency seconds by a coroutine
 * started in Start.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour
{
	public float frequency = 0.5f;
	public int FramesPerSec { get; protected set; }
	
	void Start()
	{
		StartCoroutine(FPS());
	}
	
	private IEnumerator FPS() {
		// Infinite loop executed every "frequency" seconds.
		while(true) {
			// Update the FPS
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			
			// Frames divided by real elapsed time, then rounded: 30 frames in 0.5 s gives 60.
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			
			gameObject.GetComponent<GUIText>().text = FramesPerSec.ToString() + " fps";
		}
	}
}
