/*
 * Moves a seal sideways across the lanes after a short peek out of the ground. Peek picks a z
 * between ground speed - 2 and ground speed + 6, pushes it one unit further for each Hole whose
 * widened z extent contains it, and places the seal below ground on the side opposite its
 * direction. It then starts a two-second timer. FixedUpdate plays the peek while the timer runs
 * and afterwards walks the seal along x at 1.5 units per second in its direction. Peek reads
 * direction, so direction has to be set first.
 */
using UnityEngine;

public class SealScript : MonoBehaviour {

	private int _direction;
	/// <summary>
	/// Only ±1 is stored: any positive value becomes 1, and zero or a negative value becomes -1.
	/// </summary>
	public int direction {
		get { return this._direction; }
		set { 
			if(value>0) {
				this._direction = 1;
			} else {
				this._direction = -1;
			}
		}
	}
	
	public void Peek() {
		GameLogic gameLogic = GameObject.Find("GameScripts").GetComponent<GameLogic>();
		float floatMargin = Random.Range(-2f+gameLogic.currentGroundSpeed, 6f+gameLogic.currentGroundSpeed);
		
		foreach(GameObject hole in GameObject.FindGameObjectsWithTag("Hole")) {
			// Each hole's span is widened by 0.5 on both ends, and every hole that covers the
			// chosen z moves it forward by one unit.
			if(hole.transform.position.z-0.5f-hole.transform.localScale.z*0.5f<floatMargin &&
				hole.transform.position.z+0.5f+hole.transform.localScale.z*0.5f>floatMargin) {
				floatMargin = floatMargin+1;
			}
		}
		
		this.peekTimer = 2.0f;
		// With direction 1 the seal starts at x -2.55 and later walks toward +x.
		this.transform.position = new Vector3(2.55f*-this.direction, -1.5f, floatMargin);
		this.transform.localRotation = Quaternion.Euler(310, this.direction*90, 0);
	}
	
	private float peekTimer = 0.0f;
	
	void FixedUpdate() {
		// In the first second (timer 2 down to 1) y rises from -1.5 to 0.1 with the factor (2 -
		// t)², so the rise starts slow: at t = 1.5 the factor is 0.25 and y is -1.1.
		if(peekTimer>0.0f) {
			//Seal dies early (disappears when dead)
			if(this.gameObject.GetComponentInParent<AnimalScript>().getFade()) {
				// If the parent animal has started fading, the peek stops at once and normal
				// sideways movement takes over.
				this.peekTimer = 0;
			}
			
			this.peekTimer-=Time.deltaTime;
			if(this.peekTimer<0.0f) {
				this.peekTimer = 0.0f;
			}
			//Peek animation
			if(this.peekTimer>1.0f) {
				//1-2s
				this.transform.position = new Vector3(2.55f*-this.direction, Mathf.Lerp(-1.5f, 0.1f, (2-this.peekTimer)*(2-this.peekTimer)), this.transform.position.z);
			} else {
				//0-1s
				this.transform.position = new Vector3(Mathf.Lerp(2.55f*-this.direction, 2.25f*-this.direction, 1-this.peekTimer),
					Mathf.Lerp(0.1f, 0.5f, 1-this.peekTimer), this.transform.position.z);
				// In the last second the seal moves 0.3 units inward, rises from 0.1 to 0.5 and
				// tilts from 310° to 360°.
				this.transform.localRotation = Quaternion.Euler(310+50*(1-this.peekTimer), this.direction*90, 0);
			}
		} else {
			//Normal movement
			this.transform.position += new Vector3(1.5f*Time.deltaTime*this.direction, 0, 0);
		}
	}
	
}
