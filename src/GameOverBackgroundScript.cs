/*
 * Flashes the object named gameoverbackground by animating the alpha of its grey colour for one
 * second after Flash is called.
 */
using UnityEngine;

public class GameOverBackgroundScript :MonoBehaviour
{
    private float flashTimer ;
    private bool  flashing;
    private GUITexture gameoverbackground;
	
	public void Flash()
	{
		if( !flashing)
		{
			flashTimer = 0;
			flashing = true;
		}
	}
	
	void Start () 
	{
        gameoverbackground = GameObject.Find("gameoverbackground").GetComponent<GUITexture>();
	}
	
	void Update () 
	{
		if( flashing)
		{
			flashTimer += Time.deltaTime;
			if( flashTimer < 0.5f)
			{
				// Alpha climbs quadratically to 0.5 at half a second (0.125 at 0.25 s), then falls
				// linearly to 0 at one second.
				gameoverbackground.color = new Color(0.5f,0.5f,0.5f, ((flashTimer*2f) * (flashTimer*2f)) * 0.5f);
			}
			else if( flashTimer < 1.0f)
			{
				gameoverbackground.color = new Color(0.5f,0.5f,0.5f, 1f- flashTimer);
			}
			else
			{
				gameoverbackground.color = new Color(0.5f,0.5f,0.5f,0);
				flashing = false;
			}
		}
	}
}
