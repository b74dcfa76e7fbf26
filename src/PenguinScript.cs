/*
 * Makes the penguin hop whenever its own footprint overlaps a Hole-tagged object. A hop lasts 1.25
 * seconds and doubles the animation speed.
 */
using UnityEngine;

public class PenguinScript : MonoBehaviour {

    bool jumping;
    float jumpTimer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {

        if (!jumping)
        {
            bool onHole = false;
            foreach (GameObject hole in GameObject.FindGameObjectsWithTag("Hole"))
            {
                // The hole rectangle is centred on the hole but sized by the penguin's own scale,
                // then tested against a 1x1 square around the penguin.
                if (new Rect(hole.transform.position.x - transform.localScale.x * 0.5f, hole.transform.position.z - transform.localScale.z * 0.5f, transform.localScale.x, transform.localScale.z).Overlaps(
                    new Rect(transform.position.x - 0.5f, transform.position.z - 0.5f, 1, 1)))
                    onHole = true;
            }
            
            if (onHole)
            {
                jumping = true;
                jumpTimer = 0;
            }
            transform.GetComponent<Animator>().speed = 1;
        }
        else
        {
            jumpTimer += Time.deltaTime;
            transform.GetComponent<Animator>().speed = 2;
            if (jumpTimer > 1.25f)
            {
                jumpTimer = 1.25f;
                jumping = false;
            }
            // Vertical speed is cos(0.8π·t): it rises for the first 0.625 s and sinks for the
            // rest. The rise and fall over 1.25 s roughly cancel, peaking near 0.4 units.
            transform.position += new Vector3(0,Mathf.Cos(jumpTimer * Mathf.PI * 0.8f) * Time.deltaTime, 0);
        }
	}
}
