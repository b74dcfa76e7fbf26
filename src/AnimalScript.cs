/*
 * Drives one animal in a lane-based runner. Each physics step it moves it toward negative z at its
 * own speed plus the shared ground speed. It also plays random ambient sounds and destroys the
 * animal once it falls or passes behind. Start caches the game logic, upgrade screen, gem spawner
 * and player, and the other methods read those references. Die turns the animal into a free
 * physics body, starts the fade, may spawn gems and adds score. While fading, movement stops and
 * the renderer blinks until the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using AssemblyCSharp;

public class AnimalScript : MonoBehaviour
{
    /// <summary>
    /// Base speed; FixedUpdate scales it by a situational factor and then adds the ground speed.
    /// </summary>
    public float speed = 0;
    public AudioClip clip1, clip2, clip3, clip4;

    bool fade = false;
    /// <summary>
    /// Set to 5 seconds by FadeOut; the object is destroyed when it reaches zero.
    /// </summary>
    float fadeTimer = 0;
    float soundTimer = 0;
    /// <summary>
    /// Compared with the player's current lane each frame to decide whether the animal sprints.
    /// </summary>
    public int lane = 0;
    public float alpha;
    public bool golden = false;
    bool sprint = false;
    bool inBush = false;

    /// <summary>
    /// True only between a qualifying collision enter and the matching exit with the object named
    /// "Player".
    /// </summary>
    bool playerCollision = false;

    GameLogic gameLogic;
    public Shader outlineShader;

    private PlayerScript player;

    SpawnGems spawnGems;
    UpgradeScreenScript upgradeScreenScript;

    // Use this for initialization
    void Start()
    {
        gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
        spawnGems = GameObject.Find("Gem Group").GetComponent<SpawnGems>();

        upgradeScreenScript = GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>();

        // The player may be absent, so later code checks player for null before using it.
        if (GameObject.FindWithTag("Player") != null)
        {
            player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
        }
        else
        {
            player = null;
        }
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        // Counts only contacts where the player is behind the animal in z, so the animal pushes
        // the player backward.
        if (collisionInfo.gameObject.name == "Player" && collisionInfo.gameObject.transform.position.z < this.transform.position.z)
        {
            playerCollision = true;
            // During super speed the hit kills the animal and grants 1 score.
            if (gameLogic.superSpeed)
            {
                Die(collisionInfo.transform.position, 1);
            }
        }
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.name == "Player")
        {
            playerCollision = false;
        }
    }

    public void FadeOut()
    {
        fade = true;
        fadeTimer = 5f;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameLogic.paused)
        {
            return;
        }

        soundTimer -= Time.deltaTime;

        if(soundTimer <= 0)
        {
            soundTimer = Random.Range(4f, 6f);
            GetComponent<AudioSource>().volume = Random.Range(0.9f, 1f);

            if (this.gameObject.name == "Pig" || this.gameObject.name == "White Pig" || this.gameObject.name == "Penguin")
            {
                // The second roll is independent: 10% chance of clip1, otherwise 74 of 99 values
                // pick the quiet clip2, and the rest leave the clip null so nothing plays.
                if(Random.Range(0, 100) < 10)
                {
                    GetComponent<AudioSource>().clip = clip1;
                    GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
                } else if (Random.Range(1, 100) < 75)
                {
                    GetComponent<AudioSource>().clip = clip2;
                    GetComponent<AudioSource>().pitch = Random.Range(1.20f, 1.25f);
                    GetComponent<AudioSource>().volume = Random.Range(0.2f, 0.25f);
                }
                else
                {
                    GetComponent<AudioSource>().clip = null;
                }
            } else if (this.gameObject.name == "Warthog")
            {
                GetComponent<AudioSource>().clip = clip2;
                // Warthogs use a shorter interval than the 4–6 seconds set above.
                soundTimer = Random.Range(2.5f, 2.8f);
                if (!GetComponent<WarthogScript>().mini)
                {
                    GetComponent<AudioSource>().pitch = Random.Range(0.80f, 0.90f);
                }
                else
                {
                    GetComponent<AudioSource>().pitch = Random.Range(1.3f, 1.4f);
                }
            }
            // Dying animals stay silent here, so Die's death sound is not overwritten by ambient
            // sounds.
            if (GetComponent<AudioSource>().clip != null && fade == false)
            {
                GetComponent<AudioSource>().Play();
            }
        }
        // Leaving these bounds removes the animal whether or not it is fading.
        if (this.transform.position.y < -5 || this.transform.position.z < -12)
        {
            Destroy(this.gameObject);
        }

        if (player != null && player.currentLane == lane)
        {
            sprint = true;
        } else
        {
            sprint = false;
        }

        if (fade)
        {
            fadeTimer -= Time.deltaTime;

            // Toggles visibility about every 1/15 s, e.g. fadeTimer 4.99 gives 74, which is even,
            // so hidden; 4.93 gives 73, so visible.
            if((int)(fadeTimer * 15)%2 == 0)
            {
                GetComponentInChildren<Renderer>().enabled = false;
            } else
            {
                GetComponentInChildren<Renderer>().enabled = true;
            }

            if (fadeTimer <= 0)
            {
                Destroy(this.gameObject);
            }
        } else
        {
            GetComponentInChildren<Renderer>().enabled = true;

            // Recomputed each frame: any Obstacle-tagged object named "Plant" within 0.5 units
            // (squared distance below 0.25) counts.
            inBush = false;

            foreach(GameObject g in GameObject.FindGameObjectsWithTag("Obstacle"))
            {
                if(g.name == "Plant")
                {
                    if((this.transform.position - g.transform.position).sqrMagnitude < 0.25f)
                    {
                        inBush = true;
                        break;
                    }
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (gameLogic.paused)
        {
            return;
        }

        if (fade == false)
        {
            float playerScale = 1f;

            if (playerCollision)
            {
                if(upgradeScreenScript == null)
                {
                    Start();
                }
                // Wayfarer level below 4 gives 0.8, else 0.65. With speed 2 and ground speed 3,
                // the animal moves 2*0.8+3 = 4.6 units per second. The player is moved back by the
                // same amount, so both travel together.
                playerScale = (upgradeScreenScript.upgradeLevel[UpgradeScreenScript.UpgradeType.Wayfarer] < 4) ? 0.8f : 0.65f;
                if(player != null)
                {
                    player.transform.position += new Vector3(0, 0, -Time.deltaTime * (speed*playerScale + gameLogic.currentGroundSpeed));
                }
            } else if (sprint)
            {
                playerScale = 1.15f;
            }

            if (inBush)
            {
                // Stacks with the other factors, e.g. a pushing animal in a bush uses 0.8*0.6 =
                // 0.48.
                playerScale *= 0.6f;
            }

            // Only z changes; x and y are kept.
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - Time.deltaTime * (speed * playerScale + gameLogic.currentGroundSpeed));
        }
    }

    public void Die(Vector3 source, int grantScore = 0)
    {
        // Aims away from the hit source, then lifts it. A source directly behind gives (0,0,1),
        // which becomes (0,500,500) after the y boost and scaling.
        Vector3 direction = (this.transform.position - source).normalized;
        direction.y += 1;
        direction *= 500;

        // Each spin axis is a random integer from -300 to 299.
        Die(direction, new Vector3(Random.Range(-300, 300), Random.Range(-300, 300), Random.Range(-300, 300)), grantScore);
    }

    public void Die(Vector3 force, Vector3 spin, int grantScore)
    {
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // Disabling the collider stops further collision events, so the animal cannot be killed or
        // push the player again.
        GetComponent<Collider>().enabled = false;
        GetComponent<Animator>().enabled = false;
        // Starting the fade also stops FixedUpdate from moving it, leaving it to physics.
        FadeOut();

        GetComponent<AudioSource>().clip = clip4;
        if (this.gameObject.name == "Warthog")
        {
            GetComponent<AudioSource>().pitch = Random.Range(0.6f, 0.7f);
        } else
        {
            GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.05f);
        }

        GetComponent<AudioSource>().volume = Random.Range(0.9f, 1f);
        GetComponent<AudioSource>().Play();

        if(upgradeScreenScript == null)
        {
            Start();
        }

        if(upgradeScreenScript.upgradeLevel.GetValueOrDefault(UpgradeScreenScript.UpgradeType.GemMultiplier, 0) >= 4)
        {
            // Integer division adds one gem per 50 waves, e.g. wave 120 gives 3 golden gems.
            for(int i = 0; i < gameLogic.waveNumber / 50 + 1; i++)
            {
                GameObject gem = (GameObject)Instantiate(spawnGems.goldenGem, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                gem.GetComponent<GemScript>().bonusGem = true;
            }
        }

        if (golden)
        {
            // The integer overload yields 8 to 11 gems, each with a random type from 0 to 3.
            var numGems = Random.Range(8, 12);

            for(int i = 0; i < numGems; i++)
            {
                GameObject gem = spawnGems.spawnGem(transform.position, Random.Range(0, 4));
                gem.GetComponent<GemScript>().bonusGem = true;
            }
        }

        // Applied after the body is made non-kinematic so the force and torque take effect.
        GetComponent<Rigidbody>().AddForce(force);
        GetComponent<Rigidbody>().AddTorque(spin);
        gameLogic.currentScore += grantScore;
    }

    /// <summary>
    /// Lets other scripts tell whether this animal is already dying.
    /// </summary>
    public bool getFade()
    {
        return fade;
    }
}
