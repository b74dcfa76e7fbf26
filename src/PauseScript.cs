/*
 * Shows the pause overlay while GameLogic reports paused and hides it otherwise. Start needs the
 * objects "pausedbackground", "pausedWave", "pausedWave0" and "pausedWave1" to exist with
 * GUITextures. The background is set to 20% opacity.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour {

    GameLogic gameLogic;
    GUITexture pausedBackground;
    GUITexture pausedWaveText;
    GUITexture pausedWave0;
    GUITexture pausedWave1;

    // Use this for initialization
    void Start () {
        gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
        pausedBackground = GameObject.Find("pausedbackground").GetComponent<GUITexture>();
        pausedWaveText = GameObject.Find("pausedWave").GetComponent<GUITexture>();
        pausedWave0 = GameObject.Find("pausedWave0").GetComponent<GUITexture>();
        pausedWave1 = GameObject.Find("pausedWave1").GetComponent<GUITexture>();
        pausedBackground.color = new Color(1, 1, 1, 0.2f);

    }
	
	// Update is called once per frame
	void Update () {
        if (gameLogic.paused)
        {
            GetComponent<GUITexture>().enabled = true;
            pausedBackground.enabled = true;
            pausedWaveText.enabled = true;
            pausedWave1.enabled = true;
            // The extra digit image appears only for two-digit wave numbers, 10 through 99.
            pausedWave0.enabled = gameLogic.waveNumber >= 10 && gameLogic.waveNumber <= 99;
        }
        else
        {
            GetComponent<GUITexture>().enabled = false;
            pausedBackground.enabled = false;
            pausedWaveText.enabled = false;
            pausedWave1.enabled = false;
            pausedWave0.enabled = false;
        }
	}
}
