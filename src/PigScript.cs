/*
 * Makes the pig hop for 1.25 seconds when it touches an object named exactly "Rock". It uses the
 * same cosine lift as the penguin and slows its animation to a quarter speed while airborne.
 */
using UnityEngine;

public class PigScript : MonoBehaviour {

    bool jumping;
    float jumpTimer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {

        if (jumping)
        {
            jumpTimer += Time.deltaTime;
            transform.GetComponent<Animator>().speed = 0.25f;
            if (jumpTimer > 1.25f)
            {
                jumpTimer = 1.25f;
                jumping = false;
            }
            transform.position += new Vector3(0, Mathf.Cos(jumpTimer * Mathf.PI * 0.8f) * Time.deltaTime, 0);
        }
        else
            transform.GetComponent<Animator>().speed = 1;
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        // A hit during a hop is ignored, so a hop always runs its full time.
        if(collisionInfo.gameObject.name=="Rock" && !jumping)
        {
            jumping = true;
            jumpTimer = 0;
        }
    }
}
