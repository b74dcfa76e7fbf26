/*
 * A rocket that explodes once, when FixedUpdate finds it below y 0.55. Explode plays its sound at
 * a slightly random pitch and spawns a visible copy of its child explosion. It then throws every
 * Animal-tagged object within a radius, breaks every Obstacle-tagged object in that radius, and
 * removes the rocket two seconds later. The exploded flag stops later ticks, while the rocket is
 * still below the threshold, from repeating any of this.
 */
using UnityEngine;

public class RocketScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	bool exploded = false;
	private void Explode() {
		if(!this.exploded) {
			this.GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.05f);
			this.GetComponent<AudioSource>().Play ();
			this.exploded = true;
			// The child is cloned into the world at the rocket's position, and its renderer and
			// light are switched on only on the copy.
			GameObject explosion = (GameObject) Instantiate(this.GetComponentInChildren<ExplosionScript>().gameObject, this.transform.position, Quaternion.Euler(0, 0, 0));
			explosion.GetComponent<Renderer>().enabled = true;
			explosion.GetComponent<Light>().enabled = true;
			explosion.GetComponent<ExplosionScript>().Explode(this.transform.position);
			
			float range = 6.0f;
			if(GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.AirStrike]>0) {
				range = 8f;
			}
			foreach(GameObject animal in GameObject.FindGameObjectsWithTag("Animal")) {
				// The test uses (0.5 × range)², so the blast radius is 3 units by default and 4
				// with the AirStrike upgrade.
				if((animal.transform.position-this.transform.position).sqrMagnitude<0.5f*range*0.5f*range) {
					// Lifting the vector by 1 unit gives each throw an upward part, and range /
					// distance makes closer animals fly harder: at range 6 and distance 2 the
					// force is 3 × 990 = 2970.
					Vector3 animalDir = animal.transform.position-this.transform.position+new Vector3(0, 1, 0);
					float animalMul = range/animalDir.magnitude;
					animalDir = animalDir.normalized;
					animal.transform.Find ("Trail").GetComponent<TrailRenderer>().enabled = true;
					animal.GetComponent<AnimalScript>().Die(animalDir*animalMul*990, new Vector3(Random.Range(-600f, 600f), Random.Range(-600f, 600f), Random.Range(-600f, 600f)), 1);
				}
			}
			foreach(GameObject rock in GameObject.FindGameObjectsWithTag("Obstacle")) {
				if((rock.transform.position-this.transform.position).sqrMagnitude<0.5f*range*0.5f*range) {
					rock.GetComponent<StaticObstacleScript>().Break(true);
				}
			}
			
			// The rocket stays for 2 seconds after exploding before it is destroyed.
			Destroy(this.gameObject, 2);
		}
	}
	
	void FixedUpdate() {

		if(this.transform.position.y<0.55f) {
			Explode ();
		}
	
	}
	
}
