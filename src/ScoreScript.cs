/*
 * Shows one digit of a five-digit counter: each frame it reads either currentScore or, when
 * trackGems is set, displayGemCount from GameLogic and shows the texture for the digit at
 * currentDigit, where 0 is the ten-thousands place and 4 the units. A forceNumber other than -1
 * replaces the computed digit.
 */
using UnityEngine;

public class ScoreScript : MonoBehaviour {


	public int currentDigit = 0;
	public bool trackGems = false;
	public Texture[] numberTextures;
	private GameObject gameScripts;
	public int forceNumber = -1;
	
	// Use this for initialization
	void Start () {
		this.gameScripts = GameObject.FindWithTag("GameScripts");
	}
	
	public void SetTexture() {
		int newNums;
		if(!this.trackGems) {
			if(this.gameScripts.GetComponent<GameLogic>().currentScore<=0) {
				newNums = 0;
			} else {
				// Example: a score of 12345 with currentDigit 1 gives 12345 / 1000 = 12, and 12 %
				// 10 = 2; a value above 99999 loses its leading digits, and zero or a negative
				// value shows 0.
				newNums = (this.gameScripts.GetComponent<GameLogic>().currentScore/((int)Mathf.Pow(10, (4-this.currentDigit))))%10;
			}
		} else {
			if(this.gameScripts.GetComponent<GameLogic>().displayGemCount <=0) {
				newNums = 0;
			} else {
				newNums = (this.gameScripts.GetComponent<GameLogic>().displayGemCount/((int)Mathf.Pow(10, (4-this.currentDigit))))%10;
			}
			
		}
		
		if(this.forceNumber != -1) {
			newNums = this.forceNumber;
		}
			
		// numberTextures is indexed by the digit, so it needs entries 0–9, and forceNumber must
		// stay in that range.
		this.GetComponent<GUITexture>().texture = this.numberTextures[newNums];
	}
	
	// Update is called once per frame
	void Update () {
		this.SetTexture();
	}
}
