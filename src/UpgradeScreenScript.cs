/// <summary>
/// Upgrade screen script.
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using AssemblyCSharp;

	/// <summary>
	/// Upgrade screen script.
	/// </summary>
	public class UpgradeScreenScript : MonoBehaviour {
		
		public enum UpgradeType{AirStrike, Rampage, GemMagnet, GemMultiplier, Wayfarer};
		
		/// <summary>
		/// Each list is indexed by the type's current level, so entry n is the price of going from
		/// level n to n+1. Level 4 is the top, and its trailing 0 is never charged because
		/// canAffordUpgrade refuses at 4. Prices are drawn as four separate digits, so each must
		/// stay below 10000; a price of 10000 would show as 0000.
		/// </summary>
		Dictionary<UpgradeType, List<int>> upgradeCosts = new Dictionary<UpgradeType, List<int>>{
			{UpgradeType.AirStrike, new List<int>{500, 2000, 4000, 7500, 0}},
			{UpgradeType.Rampage, new List<int>{1000, 4000, 6000, 9500, 0}},
			{UpgradeType.GemMagnet, new List<int>{750, 2500, 4000, 6000, 0}},
			{UpgradeType.GemMultiplier, new List<int>{4000, 6000, 8000, 9999, 0}},
			{UpgradeType.Wayfarer, new List<int>{1500, 3000, 5000, 8500, 0}},
		};
		/// <summary>
		/// Starts empty. Only canAffordUpgrade reads a missing type as level 0.
		/// updateUpgradeScreen, updateInfoScreen and the price lookup in makePurchase index it
		/// directly, so all five types need an entry before those run.
		/// </summary>
		public Dictionary<UpgradeType, int> upgradeLevel = new Dictionary<UpgradeType, int>();
		
		/// <summary>
		/// Texture for unlock blocks up to the current level; unlockBlockGrey marks the ones still
		/// above it.
		/// </summary>
		public Texture2D unlockBlock;
		public Texture2D unlockBlockGrey;
		
		/// <summary>
		/// Indexed by the type's level to pick the info description. updateInfoScreen reads it at
		/// every level including 4, so each array needs five textures.
		/// </summary>
		public Texture2D[] airStrikeText;
		public Texture2D[] rampageText;
		public Texture2D[] gemMagnetText;
		public Texture2D[] gemMultiplierText;
		public Texture2D[] wayfarerText;
		
		public Texture2D airStrikeTitle;
		public Texture2D rampageTitle;
		public Texture2D gemMagnetTitle;
		public Texture2D gemMultiplierTitle;
		public Texture2D wayfarerTitle;
		
		/// <summary>
		/// Chooses which upgrade updateInfoScreen shows and makePurchase buys.
		/// </summary>
		public UpgradeType selectedUpgrade;
		/// <summary>
		/// Set only by updateInfoScreen, so it reflects the gem count and level as they were at the
		/// last info refresh.
		/// </summary>
		public bool canAfford;
		
		GUITexture upgradeInfoTitle, upgradeInfoDescription, buy;
		GameObject[] upgradeInfoGems;
		/// <summary>
		/// Slot 0 stays null; the loops that use this array skip index 0, so only slots 1 to 3 are
		/// touched.
		/// </summary>
		GUITexture[] upgradeInfoUnlockBlock;
		
		GameLogic gameLogic;
		
		// Use this for initialization
		void Start () {
		
			// All lookups are by tag or object name; if a named object is absent, GetComponent is
			// called on null and Start fails.
			gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
			upgradeInfoTitle = GameObject.Find("upgradeinfotitle").GetComponent<GUITexture>();
			upgradeInfoDescription = GameObject.Find("upgradeinfodescription").GetComponent<GUITexture>();
			buy = GameObject.Find("buy").GetComponent<GUITexture>();
			// Four digit slots, thousands down to units, matching the four-digit prices.
			upgradeInfoGems = new GameObject[4];
			upgradeInfoUnlockBlock = new GUITexture[4];
			upgradeInfoGems[0] = GameObject.Find("upgradeinfogems0");
			upgradeInfoGems[1] = GameObject.Find("upgradeinfogems1");
			upgradeInfoGems[2] = GameObject.Find("upgradeinfogems2");
			upgradeInfoGems[3] = GameObject.Find("upgradeinfogems3");
			upgradeInfoUnlockBlock[0] = null;
			upgradeInfoUnlockBlock[1] = GameObject.Find("upgradeinfounlockblock1").GetComponent<GUITexture>();
			upgradeInfoUnlockBlock[2] = GameObject.Find("upgradeinfounlockblock2").GetComponent<GUITexture>();
			upgradeInfoUnlockBlock[3] = GameObject.Find("upgradeinfounlockblock3").GetComponent<GUITexture>();
		}
		
		/// <summary>
		/// Determines whether this instance can afford the specifed upgradeType.
		/// </summary>
		/// <returns><c>true</c> if this instance can afford the specified upgradeType; otherwise, <c>false</c>.</returns>
		/// <param name="upgradeType">Upgrade type.</param>
		public bool canAffordUpgrade(UpgradeType upgradeType){
			
			//Unable to find gamelogic from start because this is called on splashscreenscript first Update()
			if(gameLogic == null){
				// Running Start by hand here fills gameLogic and the GUI references early; Unity
				// still calls Start on its own later, which repeats the same lookups.
				Start();
			}
			// Guards level 4 and above before indexing, so the trailing 0 price can't make a maxed
			// upgrade look affordable.
			if(upgradeLevel.GetValueOrDefault(upgradeType, 0) >= 4){return false;}
			// For example, Rampage at level 1 costs upgradeCosts[Rampage][1] = 4000, so 3500 gems
			// gives false and 4000 gives true.
			return gameLogic.gemCount >= upgradeCosts[upgradeType][upgradeLevel.GetValueOrDefault(upgradeType, 0)];
		}
		
		/// <summary>
		/// Makes the purchase.
		/// </summary>
		void makePurchase(){
			// Does nothing unless the last updateInfoScreen call found the selected upgrade
			// affordable; the gem count is not read again here.
			if(canAfford){
				// The price is read at the old level, before the increment below: a Gem Magnet at
				// level 2 pays 4000 gems and becomes level 3.
				gameLogic.gemCount -= upgradeCosts[selectedUpgrade][upgradeLevel[selectedUpgrade]];
				upgradeLevel[selectedUpgrade] = upgradeLevel.GetValueOrDefault(selectedUpgrade, 0) + 1;
				// GUITexture positions are in viewport units from 0 to 1, so x and y are scaled by
				// the screen size to get pixel coordinates for tapUI; z is passed unchanged.
				gameLogic.tapUI(new Vector3(GameObject.Find("upgradeinfoback").transform.position.x * Screen.width, GameObject.Find("upgradeinfoback").transform.position.y * Screen.height, GameObject.Find("upgradeinfoback").transform.position.z));
				// Called after both the gem count and the level have changed, so it sees the new
				// values.
				gameLogic.SavePlayerPrefs();
				// Redraws the overview prices and blocks for the new level.
				updateUpgradeScreen();
				// The info screen is refreshed too, so a second tap on buy pays the next level's
				// price, or nothing once it can't be afforded.
				updateInfoScreen();
				// Logged after the deduction and increment, so level is the newly bought one and
				// remainingGems is the balance after paying.
				Analytics.CustomEvent("purchaseUpgrade", new Dictionary<string, object>{
					{"type", selectedUpgrade},
					{"level", upgradeLevel[selectedUpgrade]},
					{"remainingGems", gameLogic.gemCount},
				});
			}
			
		}
		
		/// <summary>
		/// Updates all the upgrade screen overview elements to their correct value.
		/// </summary>
		public void updateUpgradeScreen(){
			//Rampage
			if(upgradeLevel[UpgradeType.Rampage] < 4){
				// Below level 4, shows the next price and the block states. Each of the five
				// sections follows this same pattern with its own object names.
				for(int i = 0; i < 4; i++){
					// Pulls out one decimal digit per slot: 10^(3-i) gives 1000, 100, 10, 1, so
					// 9500 becomes 9, 5, 0, 0 in rampagegems0 to rampagegems3.
					GameObject.Find("rampagegems" + i).GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.Rampage][upgradeLevel[UpgradeType.Rampage]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
					// Blocks 1 to 3 are lit up to and including the current level and grey above
					// it. At level 2, blocks 1 and 2 are lit and block 3 is grey. There is no
					// block 0.
					if(i <= upgradeLevel[UpgradeType.Rampage]){
						if(i > 0){
							GameObject.Find("rampageupgradeunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlock;
						}
					}else{
						if(i > 0){
							GameObject.Find("rampageupgradeunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlockGrey;
						}
					}
				}
			}else{
					// At level 4 there is no price left to show, so the gem icon and all four
					// digits are hidden and blocks 1 to 4 are all lit. Block 4 is set only in this
					// branch.
					GameObject.Find("rampagegemicon").GetComponent<GUITexture>().enabled = false;
					for(int i = 0; i < 4; i++){
						GameObject.Find("rampagegems" + i).GetComponent<GUITexture>().enabled = false;
						GameObject.Find("rampageupgradeunlockblock" + (i + 1)).GetComponent<GUITexture>().texture = unlockBlock;
					}
			}
			//Air Strike
			if(upgradeLevel[UpgradeType.AirStrike] < 4){
				// Same steps as Rampage, using the airstrike object names.
				for(int i = 0; i < 4; i++){
					GameObject.Find("airstrikegems" + i).GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.AirStrike][upgradeLevel[UpgradeType.AirStrike]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
					if(i <= upgradeLevel[UpgradeType.AirStrike]){
						if(i > 0){
							GameObject.Find("airstrikeupgradeunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlock;
						}
					}else{
						if(i > 0){
							GameObject.Find("airstrikeupgradeunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlockGrey;
						}
					}
				}
			}else{
				GameObject.Find("airstrikegemicon").GetComponent<GUITexture>().enabled = false;
				for(int i = 0; i < 4; i++){
					GameObject.Find("airstrikegems" + i).GetComponent<GUITexture>().enabled = false;
					GameObject.Find("airstrikeupgradeunlockblock" + (i + 1)).GetComponent<GUITexture>().texture = unlockBlock;
				}
			}
			
			//Gem Magnet
			if(upgradeLevel[UpgradeType.GemMagnet] < 4){
				// Same again for Gem Magnet.
				for(int i = 0; i < 4; i++){
					GameObject.Find("gemmagnetgems" + i).GetComponent<ScoreScript>().forceNumber =  (upgradeCosts[UpgradeType.GemMagnet][upgradeLevel[UpgradeType.GemMagnet]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
					if(i <= upgradeLevel[UpgradeType.GemMagnet]){
						if(i > 0){
							GameObject.Find("gemmagnetupgradeunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlock;
						}
					}else{
						if(i > 0){
							GameObject.Find("gemmagnetupgradeunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlockGrey;
						}
					}
				}
			}else{
				GameObject.Find("gemmagnetgemicon").GetComponent<GUITexture>().enabled = false;
				for(int i = 0; i < 4; i++){
					GameObject.Find("gemmagnetgems" + i).GetComponent<GUITexture>().enabled = false;
					GameObject.Find("gemmagnetupgradeunlockblock" + (i + 1)).GetComponent<GUITexture>().texture = unlockBlock;
				}
			}
			
			//Gem Multiplier
			if(upgradeLevel[UpgradeType.GemMultiplier] < 4){
				// The Gem Multiplier block objects are named without "upgrade", unlike the first
				// three sections.
				for(int i = 0; i < 4; i++){
					GameObject.Find("gemmultipliergems" + i).GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.GemMultiplier][upgradeLevel[UpgradeType.GemMultiplier]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
					if(i <= upgradeLevel[UpgradeType.GemMultiplier]){
						if(i > 0){
							GameObject.Find("gemmultiplierunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlock;
						}
					}else{
						if(i > 0){
							GameObject.Find("gemmultiplierunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlockGrey;
						}
					}
				}
			}else{
				GameObject.Find("gemmultipliergemicon").GetComponent<GUITexture>().enabled = false;
				for(int i = 0; i < 4; i++){
					GameObject.Find("gemmultipliergems" + i).GetComponent<GUITexture>().enabled = false;
					GameObject.Find("gemmultiplierunlockblock" + (i + 1)).GetComponent<GUITexture>().texture = unlockBlock;
				}
			}
			
			//Wayfarer
			if(upgradeLevel[UpgradeType.Wayfarer] < 4){
				// Wayfarer follows the Gem Multiplier naming for its blocks.
				for(int i = 0; i < 4; i++){
					GameObject.Find("wayfarergems" + i).GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.Wayfarer][upgradeLevel[UpgradeType.Wayfarer]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
					if(i <= upgradeLevel[UpgradeType.Wayfarer]){
						if(i > 0){
							GameObject.Find("wayfarerunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlock;
						}
					}else{
						if(i > 0){
							GameObject.Find("wayfarerunlockblock" + i).GetComponent<GUITexture>().texture = unlockBlockGrey;
						}
					}
				}
			}else{
				GameObject.Find("wayfarergemicon").GetComponent<GUITexture>().enabled = false;
				for(int i = 0; i < 4; i++){
					GameObject.Find("wayfarergems" + i).GetComponent<GUITexture>().enabled = false;
					GameObject.Find("wayfarerunlockblock" + (i + 1)).GetComponent<GUITexture>().texture = unlockBlock;
				}
			}
		}
		
		/// <summary>
		/// Updates the upgrade screen info window - triggered when an upgrade is selected on the upgrade overview screen.
		/// </summary>
		public void updateInfoScreen(){
			// Fills the shared info panel for the selected type only. Each case repeats the same
			// steps with that type's textures, costs and level.
			switch(selectedUpgrade){
				case UpgradeType.AirStrike:
					upgradeInfoTitle.texture = airStrikeTitle;
					// The description is picked before the level check, so at level 4 it reads
					// index 4 of the text array.
					upgradeInfoDescription.texture = airStrikeText[upgradeLevel[UpgradeType.AirStrike]];
					if(upgradeLevel[UpgradeType.AirStrike] < 4){
						for(int i = 0; i < 4; i++){
							// Same digit split as the overview, written into the shared
							// upgradeinfogems objects.
							upgradeInfoGems[i].GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.AirStrike][upgradeLevel[UpgradeType.AirStrike]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
							if(i <= upgradeLevel[UpgradeType.AirStrike]){
								if(i > 0){
									// Only slots 1 to 3 are used here, which keeps the null slot 0
									// out of reach.
									upgradeInfoUnlockBlock[i].texture = unlockBlock;
								}
							}else{
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlockGrey;
								}
							}
						}
					}
					// At level 4 canAffordUpgrade is false, so the 0 cost entry is never offered
					// and the button stays grey.
					if(!canAffordUpgrade(UpgradeType.AirStrike)){
						// Dark grey marks the button as unavailable; canAfford is cached here for
						// makePurchase.
						buy.color = new Color(0.25f,0.25f,0.25f,1);
						canAfford = false;
					}else{
						// Orange marks the button as usable.
						buy.color = new Color(1f,0.455f,0.015f,1);
						canAfford = true;
					}
					break;
				case UpgradeType.Rampage:
					upgradeInfoTitle.texture = rampageTitle;
					upgradeInfoDescription.texture = rampageText[upgradeLevel[UpgradeType.Rampage]];
					if(upgradeLevel[UpgradeType.Rampage] < 4){
						for(int i = 0; i < 4; i++){
							upgradeInfoGems[i].GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.Rampage][upgradeLevel[UpgradeType.Rampage]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
							if(i <= upgradeLevel[UpgradeType.Rampage]){
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlock;
								}
							}else{
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlockGrey;
								}
							}
						}
					}
					if(!canAffordUpgrade(UpgradeType.Rampage)){
						buy.color = new Color(0.25f,0.25f,0.25f,1);
						canAfford = false;
					}else{
						buy.color = new Color(1f,0.455f,0.015f,1);
						canAfford = true;
					}
					break;
				case UpgradeType.GemMagnet:
					upgradeInfoTitle.texture = gemMagnetTitle;
					upgradeInfoDescription.texture = gemMagnetText[upgradeLevel[UpgradeType.GemMagnet]];
					if(upgradeLevel[UpgradeType.GemMagnet] < 4){
						for(int i = 0; i < 4; i++){
							upgradeInfoGems[i].GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.GemMagnet][upgradeLevel[UpgradeType.GemMagnet]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
							if(i <= upgradeLevel[UpgradeType.GemMagnet]){
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlock;
								}
							}else{
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlockGrey;
								}
							}
						}
					}
					if(!canAffordUpgrade(UpgradeType.GemMagnet)){
						buy.color = new Color(0.25f,0.25f,0.25f,1);
						canAfford = false;
					}else{
						buy.color = new Color(1f,0.455f,0.015f,1);
						canAfford = true;
					}
					break;
				case UpgradeType.GemMultiplier:
					upgradeInfoTitle.texture = gemMultiplierTitle;
					upgradeInfoDescription.texture = gemMultiplierText[upgradeLevel[UpgradeType.GemMultiplier]];
					if(upgradeLevel[UpgradeType.GemMultiplier] < 4){
						for(int i = 0; i < 4; i++){
							upgradeInfoGems[i].GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.GemMultiplier][upgradeLevel[UpgradeType.GemMultiplier]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
							if(i <= upgradeLevel[UpgradeType.GemMultiplier]){
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlock;
								}
							}else{
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlockGrey;
								}
							}
						}
					}
					if(!canAffordUpgrade(UpgradeType.GemMultiplier)){
						buy.color = new Color(0.25f,0.25f,0.25f,1);
						canAfford = false;
					}else{
						buy.color = new Color(1f,0.455f,0.015f,1);
						canAfford = true;
					}
					break;
				case UpgradeType.Wayfarer:
					upgradeInfoTitle.texture = wayfarerTitle;
					upgradeInfoDescription.texture = wayfarerText[upgradeLevel[UpgradeType.Wayfarer]];
					if(upgradeLevel[UpgradeType.Wayfarer] < 4){
						for(int i = 0; i < 4; i++){
							upgradeInfoGems[i].GetComponent<ScoreScript>().forceNumber = (upgradeCosts[UpgradeType.Wayfarer][upgradeLevel[UpgradeType.Wayfarer]] / (int)Mathf.Pow(10f, (3 - i))) % 10;
							if(i <= upgradeLevel[UpgradeType.Wayfarer]){
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlock;
								}
							}else{
								if(i > 0){
									upgradeInfoUnlockBlock[i].texture = unlockBlockGrey;
								}
							}
						}
					}
					if(!canAffordUpgrade(UpgradeType.Wayfarer)){
						buy.color = new Color(0.25f,0.25f,0.25f,1);
						canAfford = false;
					}else{
						buy.color = new Color(1f,0.455f,0.015f,1);
						canAfford = true;
					}
					break;
			}
		}
		// Update is called once per frame
		void Update () {
			// Compares currentState by its text name; gameLogic comes from Start, which Unity runs
			// before the first Update.
			if(gameLogic.currentState.ToString() == "UpgradeScreen"){
				
			}		
		}
		
	}
