/*
 * Keeps a life percentage and draws it as a bar cropped from the left. Update clamps the value to
 * 0–100 and sets the Player's extraLife flag only while it is at 100. Values passed to addLife or
 * setLife are clamped on the next Update.
 */
using UnityEngine;

public class LifeBarScript : MonoBehaviour {

    float lifePercent;
    public Texture2D lifeBarTexture;

	// Use this for initialization
	void Start () {
        lifePercent = 0;
	}
	
	// Update is called once per frame
	void Update () {
	    if(lifePercent >= 100)
        {
            lifePercent = 100;
            if(GameObject.FindWithTag("Player") != null)
                GameObject.FindWithTag("Player").GetComponent<PlayerScript>().extraLife = true;
        }
        else if (GameObject.FindWithTag("Player") != null)
            GameObject.FindWithTag("Player").GetComponent<PlayerScript>().extraLife = false;
        
        if (lifePercent < 0)
        {
            lifePercent = 0;
        }
    }

    
    public void addLife(float howMuch)
    {
        lifePercent += howMuch;
    }

    public void setLife(float toWhat)
    {
        lifePercent = toWhat;
    }

    void OnGUI()
    {
        if (lifePercent <= 0)
            return;
        
        // Position is a screen fraction with y flipped for GUI's top-left origin, and scale is a
        // fraction of screen size. At 50 percent with scale.x 0.4, the group is 0.2 screens wide
        // and clips the 0.4-wide texture to its left half.
        GUI.BeginGroup(new Rect(transform.position.x * Screen.width - Screen.width * transform.localScale.x * 0.5f,(1-transform.position.y) * Screen.height - Screen.height * transform.localScale.y * 0.5f, lifePercent * 0.01f * Screen.width * transform.localScale.x, Screen.height * transform.localScale.y));
        GUI.DrawTexture(new Rect(0,0, Screen.width * transform.localScale.x, Screen.height * transform.localScale.y), lifeBarTexture);
        GUI.EndGroup();
    }
}
