/*
 * Counts game-overs and opens the rating popup every twelfth time while prompts are enabled; the
 * enabled flag is read from saved-data row 13 at Start, and NoMoreRating clears it and calls
 * GLManager.SaveData.
 */
using UnityEngine;
using System.Collections.Generic;

public class RatingManager : MonoBehaviour {

	public static RatingManager instance;
	
	int gameoverCount=0;

	static Dictionary<string, int> jp;

	bool ratingShow = true;
	public bool RatingShow{
		get { return ratingShow; }
		set { ratingShow = value; } 
	}
	
	void Start () {

		instance=this;

		// Any other stored value keeps the default of true.
		switch(GLManager.saveDataTableList[13]["saveValue"].ToString()){
			case "True":
				ratingShow = true;
			break;
			case "False":
				ratingShow = false;
			break;
		}

	}
	
	public void CheckRating(){
	
		if(!ratingShow)
			return;
		
		gameoverCount++;
		
		if(gameoverCount==12){
			gameoverCount=0;
			PopupManager.instance.OpenPopup(PopupManager.PopupType.RATING);
		}
			
	}

	public void NoMoreRating(){

		ratingShow = false;

		GLManager.SaveData();

	}
	
}
