/*
 * Runs the costume shop: eleven costume states are read from GLManager's data table as the strings
 * "True" (worn), "False" (owned) or "Off" (not bought), together with one price shared by every
 * unbought costume. SetCostumeDataValue fills those states, picks the worn costume and dresses the
 * player, and OpenPopup and SetCostume then read and change that state. The popup spreads costumes
 * over three pages (0–4, 5–9 and 10), switched by SetNextPage and SetPrevPage. SetCostume either
 * swaps to an owned costume or buys a new one, raises the price along a fixed ladder and saves
 * through GLManager. Its effect coroutines wait on real time, not scaled game time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class CostumeManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it stays null until an instance has woken, and it points at whichever
	/// instance woke last.
	/// </summary>
	public static CostumeManager _instance;
	
	public GameObject _costumePopupObj;
	public GameObject _nextPageObj;
	public GameObject _prevPageObj;
	public Image _buyEffectImage;
	
	/// <summary>
	/// Indexed by page number 0 to 2; the other per-costume arrays below are indexed by costume
	/// number 0 to 10.
	/// </summary>
	public GameObject[] _costumePageObjs;
	public GameObject[] _pageDotObjs;
	public GameObject[] _lockerObjs;
	public GameObject[] _lockerDoorObjs;
	public GameObject[] _flagsObjs;
	public Animator[] _costumeAnimators;
	
	public Text[] _priceTexts;
	public Text _coinText;
	
	public Animator _playerAnimator;
	public RuntimeAnimatorController[] _playerControllers;
	
	/// <summary>
	/// Index of the worn costume; it stays 0 if no value reads "True".
	/// </summary>
	private int curCostume;
	private int curPage;
	
	[HideInInspector]
	public int _price;
	[HideInInspector]
	public string[] costumeValues = new string[11];
	
	//TempVL===========>
	private Color 		_tempColor 	= new Color(1,1,1,1);
	/// <summary>
	/// Scratch values shared by the effect coroutines, so two effects running at once write into
	/// the same fields.
	/// </summary>
	private Vector3 	_tempAngle 	= new Vector3(0,0,0);
	private Vector3 	_tempPos 	= new Vector3(0,0,0);
	//==================
	private void Awake () {
		_instance = this;
	}
	
	/// <summary>
	/// Table rows 2 to 12 map in order to costumes 0 to 10, and row 1 holds the current price.
	/// </summary>
	public void SetCostumeDataValue () {
		//Normal
		costumeValues[0] = GLManager.costumeDataTableList[2]["saveValue"].ToString();
		//Germany
		costumeValues[1] = GLManager.costumeDataTableList[3]["saveValue"].ToString();
		//Italy
		costumeValues[2] = GLManager.costumeDataTableList[4]["saveValue"].ToString();
		//Brazil
		costumeValues[3] = GLManager.costumeDataTableList[5]["saveValue"].ToString();
		//Cote
		costumeValues[4] = GLManager.costumeDataTableList[6]["saveValue"].ToString();
		//Korea
		costumeValues[5] = GLManager.costumeDataTableList[7]["saveValue"].ToString();
		//Argen
		costumeValues[6] = GLManager.costumeDataTableList[8]["saveValue"].ToString();
		//Dort
		costumeValues[7] = GLManager.costumeDataTableList[9]["saveValue"].ToString();
		//Inter
		costumeValues[8] = GLManager.costumeDataTableList[10]["saveValue"].ToString();
		//Hyundai
		costumeValues[9] = GLManager.costumeDataTableList[11]["saveValue"].ToString();
		//Mexico
		costumeValues[10] = GLManager.costumeDataTableList[12]["saveValue"].ToString();
		
		//현재 장착된 의상 확인 및 주인공 옷 세팅
		for (int i = 0; i < costumeValues.Length; i++) {
			// The first "True" found wins, and the player's animator controller is swapped to
			// match it.
			if (costumeValues[i].Equals("True")) {
				curCostume = i;
				
				_playerAnimator.runtimeAnimatorController = _playerControllers[curCostume];
				
				break;
			}
		}
		
		//의상 가격 정보
		_price = int.Parse(GLManager.costumeDataTableList[1]["saveValue"].ToString());
	}

	public void OpenPopup () {
		_costumePopupObj.SetActive(true);
		_buyEffectImage.gameObject.SetActive(false);
		_coinText.text = GameManager.instance.coin.ToString();
		
		//선택된 의상에 따른 페이지 세팅
		if (curCostume <= 4) {
			_costumePageObjs[0].SetActive(true);
			_costumePageObjs[1].SetActive(false);
			_costumePageObjs[2].SetActive(false);
			
			_nextPageObj.SetActive(true);
			_prevPageObj.SetActive(false);
			
			curPage = 0;
		} else if (curCostume <= 9) {
			_costumePageObjs[0].SetActive(false);
			_costumePageObjs[1].SetActive(true);
			_costumePageObjs[2].SetActive(false);
			
			_nextPageObj.SetActive(true);
			_prevPageObj.SetActive(true);
			
			curPage = 1;
		} else {
			_costumePageObjs[0].SetActive(false);
			_costumePageObjs[1].SetActive(false);
			_costumePageObjs[2].SetActive(true);
			
			_nextPageObj.SetActive(false);
			_prevPageObj.SetActive(true);
			
			curPage = 2;
		}
		
		SetPageDot();
		
		// "Off" shows the price label, "False" opens the locker door, and "True" also raises the
		// flag and drives that costume's animator; any other string leaves its slot untouched.
		for (int i = 0; i < costumeValues.Length; i++) {
			switch (costumeValues[i]) {
				case "Off" :
					_priceTexts[i].text = _price.ToString();
					break;
				case "False" :
					_lockerDoorObjs[i].SetActive(false);
					break;
				case "True" :
					_lockerDoorObjs[i].SetActive(false);
					_flagsObjs[i].SetActive(true);
					
					_costumeAnimators[i].SetInteger("CostumeIndex", i);
					
					break;
			}
		}
	}

	public void ClosePopup () {
		_costumePopupObj.SetActive(false);
	}

	/// <summary>
	/// Tapping the worn costume does nothing; otherwise the costume's state decides between a free
	/// swap and a purchase.
	/// </summary>
	public void SetCostume (int _cosNum) {
		if (_cosNum == curCostume) {
			return;
		}
		
		// Only "False" and "Off" are handled, so any other state ignores the tap.
		switch (costumeValues[_cosNum]) {
			//이전에 구매했지만 장착 안한 경우
			case "False" :
				//Locker Sound
				SFXManager.instance.SFXPlay (SFXManager.SFXType.ButtonClick);
				
				// The previously worn costume falls back to owned, its flag drops and its animator
				// gets index -1, before the new one is marked worn.
				costumeValues[curCostume] = "False";
				_costumeAnimators[curCostume].SetInteger("CostumeIndex", -1);
				_flagsObjs[curCostume].SetActive(false);
				
				costumeValues[_cosNum] = "True";
				_flagsObjs[_cosNum].SetActive(true);
				
				_costumeAnimators[_cosNum].SetInteger("CostumeIndex", _cosNum);
				
				_playerAnimator.runtimeAnimatorController = _playerControllers[_cosNum];
				_playerAnimator.SetTrigger("Idle");
				
				curCostume = _cosNum;
				
				GLManager.SaveCostumeData();
				
				break;
			//구매하지 않은 경우
			case "Off" :
				//돈이 없을 경우
				if (GameManager.instance.coin < _price) {
					StartCoroutine(CoBuyEffect(_lockerObjs[_cosNum]));
					SFXManager.instance.SFXPlay (SFXManager.SFXType.Kick);
					
					return;
				}
				
				//의상 구매
				SFXManager.instance.SFXPlay (SFXManager.SFXType.ButtonClick);
				
				// Coins are deducted and both the main UI text and the popup's coin text are
				// refreshed.
				GameManager.instance.coin -= _price;
				UIManager.instance.SetCoinText(GameManager.instance.coin);
				_coinText.text = GameManager.instance.coin.ToString();
				
				costumeValues[curCostume] = "False";
				_costumeAnimators[curCostume].SetInteger("CostumeIndex", -1);
				_flagsObjs[curCostume].SetActive(false);
				
				costumeValues[_cosNum] = "True";
				
				_lockerDoorObjs[_cosNum].SetActive(false);
				_flagsObjs[_cosNum].SetActive(true);
				_costumeAnimators[_cosNum].SetInteger("CostumeIndex", _cosNum);
				
				_playerAnimator.runtimeAnimatorController = _playerControllers[_cosNum];
				_playerAnimator.SetTrigger("Idle");
				
				//분석 이벤트
				AnalyticsCustomEvent("BuyCostume", _cosNum, _price);
				
				SetNextPrice();
				
				_buyEffectImage.gameObject.SetActive(true);
				StartCoroutine(CoBuyEffect(_costumeAnimators[_cosNum].transform.position));
				
				UIManager.instance.CheckCostumeButton();
				
				// Updated only after the old costume was cleared, because those clearing steps
				// index by curCostume.
				curCostume = _cosNum;
				
				GLManager.SaveCostumeData();
				
				break;
		}
	}
	
	/// <summary>
	/// Steps the price along the ladder 30, 60, 120, 240, 300, 360, 420, 480, 500; any other value,
	/// including 500, stays unchanged. Every price label is then rewritten, whichever costume it
	/// belongs to.
	/// </summary>
	private void SetNextPrice () {
		switch (_price) {
			case 30 :
				_price = 60;
				break;
			case 60 :
				_price = 120;
				break;
			case 120 :
				_price = 240;
				break;
			case 240 :
				_price = 300;
				break;
			case 300 :
				_price = 360;
				break;
			case 360 :
				_price = 420;
				break;
			case 420 :
				_price = 480;
				break;
			case 480 :
				_price = 500;
				break;
		}
		
		for (int i = 0; i < _priceTexts.Length; i++) {
			_priceTexts[i].text = _price.ToString();
		}
	}
	
	/// <summary>
	/// Only pages 0 and 1 move forward; on page 2 this just plays the click and refreshes the dots.
	/// </summary>
	public void SetNextPage () {
		SFXManager.instance.SFXPlay (SFXManager.SFXType.ButtonClick);
		
		switch (curPage) {
			case 0 :
				_costumePageObjs[0].SetActive(false);
				_costumePageObjs[1].SetActive(true);
				
				curPage = 1;
				_prevPageObj.SetActive(true);
				
				// The break at 9 limits the loop to costumes 5 to 9; the worn one gets its
				// animator index, owned ones replay their idle clip, and unbought ones are left
				// alone.
				for (int i = 5; i < costumeValues.Length; i++) {
					switch (costumeValues[i]) {
						case "True" :
							_costumeAnimators[i].SetInteger("CostumeIndex", i);
							break;
						case "False" :
							SetIdle(i);
							break;
					}
					
					if (i == 9) break;
				}
				
				break;
			case 1 :
				_costumePageObjs[1].SetActive(false);
				_costumePageObjs[2].SetActive(true);
				
				curPage = 2;
				_nextPageObj.SetActive(false);
				
				// The break at 10 limits the loop to costume 10 alone.
				for (int i = 10; i < costumeValues.Length; i++) {
					switch (costumeValues[i]) {
						case "True" :
							_costumeAnimators[i].SetInteger("CostumeIndex", i);
							break;
						case "False" :
							SetIdle(i);
							break;
					}
					
					if (i == 10) break;
				}
				
				break;
		}
		
		SetPageDot();
	}

	public void SetPrevPage () {
		SFXManager.instance.SFXPlay (SFXManager.SFXType.ButtonClick);
		
		switch (curPage) {
			case 1 :
				_costumePageObjs[0].SetActive(true);
				_costumePageObjs[1].SetActive(false);
				
				curPage = 0;
				_prevPageObj.SetActive(false);
				
				// The break at 4 limits the loop to costumes 0 to 4, the first page.
				for (int i = 0; i < costumeValues.Length; i++) {
					switch (costumeValues[i]) {
						case "True" :
							_costumeAnimators[i].SetInteger("CostumeIndex", i);
							break;
						case "False" :
							SetIdle(i);
							break;
					}
					
					if (i == 4) break;
				}
				
				break;
			case 2 :
				_costumePageObjs[1].SetActive(true);
				_costumePageObjs[2].SetActive(false);
				
				curPage = 1;
				_nextPageObj.SetActive(true);
				
				for (int i = 5; i < costumeValues.Length; i++) {
					switch (costumeValues[i]) {
						case "True" :
							_costumeAnimators[i].SetInteger("CostumeIndex", i);
							break;
						case "False" :
							SetIdle(i);
							break;
					}
					
					if (i == 9) break;
				}
				
				break;
		}
		
		SetPageDot();
	}
	
	/// <summary>
	/// Maps a costume index to its idle state name, for example 5 to "KoreaIdle"; indexes outside 0
	/// to 10 play nothing.
	/// </summary>
	private void SetIdle (int _index) {
		switch (_index) {
			case 0 :
				_costumeAnimators[_index].Play("NormalIdle");
				break;
			case 1 :
				_costumeAnimators[_index].Play("GermanyIdle");
				break;
			case 2 :
				_costumeAnimators[_index].Play("ItalyIdle");
				break;
			case 3 :
				_costumeAnimators[_index].Play("BrazilIdle");
				break;
			case 4 :
				_costumeAnimators[_index].Play("CoteIdle");
				break;
			case 5 :
				_costumeAnimators[_index].Play("KoreaIdle");
				break;
			case 6 :
				_costumeAnimators[_index].Play("ArgenIdle");
				break;
			case 7 :
				_costumeAnimators[_index].Play("DortIdle");
				break;
			case 8 :
				_costumeAnimators[_index].Play("InterIdle");
				break;
			case 9 :
				_costumeAnimators[_index].Play("HyundaiIdle");
				break;
			case 10 :
				_costumeAnimators[_index].Play("MexicoIdle");
				break;
		}
	}
	
	/// <summary>
	/// Shows only the dot that matches curPage; any other value leaves the dots as they are.
	/// </summary>
	private void SetPageDot () {
		switch (curPage) {
			case 0 :
				_pageDotObjs[0].SetActive(true);
				_pageDotObjs[1].SetActive(false);
				_pageDotObjs[2].SetActive(false);
				
				break;
			case 1 :
				_pageDotObjs[0].SetActive(false);
				_pageDotObjs[1].SetActive(true);
				_pageDotObjs[2].SetActive(false);
				
				break;
			case 2 :
				_pageDotObjs[0].SetActive(false);
				_pageDotObjs[1].SetActive(false);
				_pageDotObjs[2].SetActive(true);
				
				break;
		}
	}
	
	//Locker Obj Effect Coroutine
	private IEnumerator CoBuyEffect (GameObject _locker) {
		// Jiggles the locker through offsets (-2,-2), (2,2), (2,-2), (-2,2) and back to (0,0), so
		// it ends where it started after five steps of 0.02 s each.
		_tempPos = _locker.transform.localPosition;
		
		_tempPos.x -= 2f;
		_tempPos.y -= 2f;
		_locker.transform.localPosition = _tempPos;
		yield return StartCoroutine(WaitForRealSeconds(0.02f));
		
		_tempPos.x += 4f;
		_tempPos.y += 4f;
		_locker.transform.localPosition = _tempPos;
		yield return StartCoroutine(WaitForRealSeconds(0.02f));
		
		_tempPos.y -= 4f;
		_locker.transform.localPosition = _tempPos;
		yield return StartCoroutine(WaitForRealSeconds(0.02f));
		
		_tempPos.x -= 4f;
		_tempPos.y += 4f;
		_locker.transform.localPosition = _tempPos;
		yield return StartCoroutine(WaitForRealSeconds(0.02f));
		
		_tempPos.x += 2f;
		_tempPos.y -= 2f;
		_locker.transform.localPosition = _tempPos;
		yield return StartCoroutine(WaitForRealSeconds(0.02f));
	}
	
	//의상 구입시 효과 코루틴
	private IEnumerator CoBuyEffect (Vector3 _pos) {
		// Turns the image 5 degrees per step until it reaches 180, which takes 36 steps. Once the
		// angle passes 100 (steps at 105 through 180, so 16 steps), alpha drops 0.05 each step,
		// from 1 to 0.2, before the image is hidden.
		_pos.y -= 1;
		
		_buyEffectImage.transform.position = _pos;
		_tempColor = new Color(1,1,1,1);
		_tempAngle = new Vector3(0,0,0);
		
		_buyEffectImage.color = _tempColor;
		_buyEffectImage.transform.eulerAngles = _tempAngle;
		
		while (_tempAngle.z < 180f) {
			_tempAngle.z += 5f;
			_buyEffectImage.transform.eulerAngles = _tempAngle;
			
			if (_tempAngle.z > 100f) {
				_tempColor.a -= 0.05f;
				_buyEffectImage.color = _tempColor;
			}
			
			yield return StartCoroutine(WaitForRealSeconds(0.02f));
		}
		
		_buyEffectImage.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Time.realtimeSinceStartup ignores Time.timeScale, so these waits still end while the game is
	/// paused.
	/// </summary>
	private IEnumerator WaitForRealSeconds (float time) {
 		float start = Time.realtimeSinceStartup;

 		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
 		}
	}
	
	//의상 구입 이벤트 함수
	private void AnalyticsCustomEvent (string _eventName , int _cosNum , int _price) {
		// Costume 0 has no case, so its purchase event would carry an empty name; the _price
		// parameter hides the field of the same name.
		string _cosName = string.Empty;
		
		switch (_cosNum) {
			case 1 :
				_cosName = "Germany";
				break;
			case 2 :
				_cosName = "Italy";
				break;
			case 3 :
				_cosName = "Brazil";
				break;
			case 4 :
				_cosName = "Cote";
				break;
			case 5 :
				_cosName = "Korea";
				break;
			case 6 :
				_cosName = "Argen";
				break;
			case 7 :
				_cosName = "Dort";
				break;
			case 8 :
				_cosName = "Inter";
				break;
			case 9 :
				_cosName = "Hyundai";
				break;
			case 10 :
				_cosName = "Mexico";
				break;
		}
		
		Analytics.CustomEvent(_eventName, new Dictionary<string, object>
        {
            { "CostumeName", _cosName },
            { "CostumePrice", _price }
        });
	}
	
}
