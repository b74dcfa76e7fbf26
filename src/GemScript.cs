/*
 * Scrolls a collectible gem along negative z and, once it is collected, flies it to a point on
 * screen where it credits life, gem count and score. Collection happens at once through Collect or
 * after a countdown set by DelayedCollect. The floating property switches the gem between a
 * kinematic body without a collider and a physics body. A normal gem that arrives may spawn a
 * bonus gem that is collected immediately.
 */
using UnityEngine;

public class GemScript :MonoBehaviour 
{
	

	public float speed;
    public int gemValue;
    public AudioClip collectSound;
    /// <summary>
    /// Negative means no delayed collection is pending; DelayedCollect sets a positive countdown
    /// that FixedUpdate runs down.
    /// </summary>
    private float collectTimer = -1;
		
	private bool collected = false;
    private bool _floating = true;
    public bool floating
    {
        get
        {
            return _floating;
        }
        set
        {
            // Setting false hands the gem to physics with gravity and an enabled collider; setting
            // true makes it kinematic and disables its collider, so scripted movement drives it.
            if( value == false)
            {
                GetComponent<Rigidbody>().useGravity = true;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Collider>().enabled = true;
                _floating = false;
            }
            else
            {
                GetComponent<Rigidbody>().useGravity = false;
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<Collider>().enabled = false;
                _floating = true;
            }
        }
    }
	
	private GameLogic gameLogic;
	private SpawnGems spawnGems;
	private LifeBarScript lifeBar;
    private Camera mainCamera;

    public bool bonusGem = false;
	
	void Start () 
	{
		gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();;
		spawnGems = GameObject.Find("Gem Group").GetComponent<SpawnGems>();
		
		lifeBar = GameObject.Find("lifeBarFull").GetComponent<LifeBarScript>();

        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Normal gems start floating. Bonus gems start as physics bodies so the force and spin
        // below can throw them, unless Collect() has already sent them to the counter.
        floating = !bonusGem || collected;

        if( bonusGem && !collected)
        {
            GetComponent<Rigidbody>().AddForce(Random.Range(-70f, 70f), Random.Range(200f, 300f), Random.Range(-70f, 70f));
            GetComponent<Rigidbody>().AddTorque(Random.Range(-100f, 100f), Random.Range(-100f, 100f), Random.Range(-100f, 100f));
        }
    }
	
	public bool AffectedByMagnet()
	{
		// Only gems that are neither collected nor waiting on a countdown respond.
		return  ( ! collected && collectTimer < 0);
	}
	
	public void DelayedCollect( float time)
	{
		collectTimer = time;
	}
	
	public void Collect()
	{
		if( ! collected)
        {
            // A pending countdown blocks an immediate collect; the countdown collects the gem by
            // itself when it runs out.
            if (collectTimer < 0)
            {
                collected = true;
                floating = true;
                PlaySound();
            }
        }
	}
    private void PlaySound()
    {
        GetComponent<AudioSource>().volume = Random.Range(0.65f, 0.8f);
        GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.1f);
        GetComponent<AudioSource>().Play();
        
    }
	
	void FixedUpdate () 
	{
		if( gameLogic.paused)
		{
			return;
		}
		
		if( collected)
		{
            transform.Rotate(Vector3.up, Time.deltaTime * 720, Space.World);

            // The target is 75% across and 75% up the camera view, 15 units in front of the
            // camera.
            Vector3 targetPosition = mainCamera.ScreenToWorldPoint(new Vector3(mainCamera .pixelWidth * 0.75f, mainCamera.pixelHeight*0.75f, 15f));

            // Each step covers one eleventh of the remaining distance: a gem 11 units away is 10
            // away after one step.
            transform.position = ((transform.position * 10f) + targetPosition) / (11f);


            // A squared distance below 1 means the gem is closer than one unit.
            if ((transform.position - targetPosition).sqrMagnitude < 1f)
            {
                if (!bonusGem)
                {
                    lifeBar.addLife(1.35f);
                }
                else
                {
                    lifeBar.addLife(0.45f);
                }

                gameLogic.gemCount += gemValue;
                if (gameLogic.gemCount > 99999)
                {
                    gameLogic.gemCount = 99999;
                }
                gameLogic.currentScore += gemValue * 2;

                //Spawn green/gold gems
                if (!bonusGem )
                {
                    // Gem multiplier level 1 spawns a golden bonus gem and any higher level a
                    // green one, both at the player and only while a Player-tagged object exists.
                    if( GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.GemMultiplier] == 1 && GameObject.FindWithTag("Player") != null )
                    {
                        GameObject gem = Instantiate(spawnGems.goldenGem, GameObject.FindWithTag("Player").transform.position, Quaternion.identity) as GameObject;
                        gem.GetComponent<GemScript>().bonusGem = true;
                        // The new gem's collectTimer is still -1 here, so Collect succeeds at
                        // once.
                        gem.GetComponent<GemScript>().Collect();
                    }

                    if (GameObject.FindWithTag("GameScripts").GetComponent<UpgradeScreenScript>().upgradeLevel[UpgradeScreenScript.UpgradeType.GemMultiplier] > 1 && GameObject.FindWithTag("Player") != null)
                    {
                        GameObject gem = Instantiate(spawnGems.greenGem, GameObject.FindWithTag("Player").transform.position, Quaternion.identity) as GameObject;
                        gem.GetComponent<GemScript>().bonusGem = true;
                        gem.GetComponent<GemScript>().Collect();
                    }
                }



            
                Destroy(this.gameObject);
            }
		}
		else
		{
			// Paused steps also freeze this countdown, because FixedUpdate returns early.
			if( collectTimer > 0)
			{
				collectTimer -= Time.deltaTime;
				if( collectTimer <= 0)
				{
					collected = true;
                    floating = true;
                    PlaySound();
				}
			}
			
			
			if( floating)
			{
				transform.Rotate(Vector3.up, Time.deltaTime * 180, Space.World);
				// Floating gems drift at their own speed on top of the ground speed; physics gems
				// only ride the ground.
				transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - Time.deltaTime * (speed + gameLogic.currentGroundSpeed));
				
			}
			else
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - Time.deltaTime * gameLogic.currentGroundSpeed);
			}
			
			// Gems that fall below y -5 or pass z -13 are removed uncollected.
			if(transform.position.y < -5 || transform.position.z < -13)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
