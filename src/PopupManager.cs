/*
 * Opens and closes the game's popups and reacts to the app being paused. Update, on Escape or K or
 * on C, and other code call OpenPopup, which fills the chosen popup's labels from the text table
 * and shows it. isShowPopup and curPopupType record the single open popup so ClosePopup knows what
 * to hide. Only the exit popup freezes the game: it saves and zeroes Time.timeScale, and
 * ClosePopup restores it. OnApplicationPause opens the exit popup during play and schedules a
 * reminder notification. On resume after three or more hours away, it resets in-house ad and
 * death-count state.
 */
using UnityEngine;
using System;

public class PopupManager : MonoBehaviour {

    public enum PopupType
    {
        EXIT,
        RATING,
        TUTORIAL,
        GAMECENTER,
        COSTUME
    }

    public static PopupManager instance;

    public CostumeManager _costumeManager;
    public GameObject ballTouchObj;
    public PopupTextManager exitPopupTextManager;
    public PopupTextManager ratingPopupTextManager;
    public PopupTextManager tutorialPopupTextManager;
    public PopupTextManager gamecenterPopupTextManager;

    /// <summary>
    /// True while any popup is open; one flag covers every type.
    /// </summary>
    bool isShowPopup = false;

    /// <summary>
    /// Last opened type; ClosePopup switches on it.
    /// </summary>
    private PopupType curPopupType;
    /// <summary>
    /// Time scale in effect when the exit popup opened.
    /// </summary>
    private float saveTimeScale;

    // pauseTime을 사용하는 방식으로 구현
    private DateTime _pauseTime;
    /// <summary>
    /// _pauseTime is set on pause and compared with the time of resume.
    /// </summary>
    private DateTime _nowTime;
    private TimeSpan _compareTime;

    private void Awake()
    {
        //싱글톤 할당
        instance = this;
    }

    //싱글톤 해제
    private void OnDestroy()
    {
        // Cleared on destroy; the next scene's Awake sets it again.
        instance = null;
    }

    //안드로이드 백버튼 체크
    private void Update()
    {
        // Escape is the Android back key. With no popup open, it first closes an expanded menu and
        // opens the exit popup only if no menu was expanded; with any popup open, it closes that
        // popup.
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.K))
        {
            if(isShowPopup == false)
            {
                if (UIManager.instance.CheckExpandMenu())
                    UIManager.instance.CloseExpandMenu();
                else
                    OpenPopup(PopupType.EXIT);
               
            }
            else if(isShowPopup == true)
            {
                ClosePopup();
            }
        }

        // C opens the costume popup only when nothing else is shown.
        if(Input.GetKeyDown(KeyCode.C) && isShowPopup == false)
        {
            OpenPopup(PopupType.COSTUME);
        }
    }

    //팝업을 연다(팝업 타입 지정 필요)
    public void OpenPopup(PopupType pType)
    {
        // Set before the type switch, so the COSTUME case also counts as shown.
        isShowPopup = true;
        //팝업 열림 SFX
        SFXManager.instance.SFXPlay(SFXManager.SFXType.OpenPopup);

        switch(pType)
        {
            case PopupType.EXIT:

                curPopupType = PopupType.EXIT;

                // The ball touch object is disabled while the popup is up, and the animator goes
                // to normal update so it freezes with timeScale 0.
                ballTouchObj.SetActive(false);
                PlayerManager.instance.SetAnimatorUpdateMode(PlayerManager.UpdateMode.NORMAL);
                // Rows 1, 2, 7 and 10 of the text table, English column, fill the title, body and
                // two buttons.
                exitPopupTextManager.titleText.text = GLManager.textDataTableList[1]["eng"] as string;
                exitPopupTextManager.contentText.text = GLManager.textDataTableList[2]["eng"] as string;
                exitPopupTextManager.button1Text.text = GLManager.textDataTableList[7]["eng"] as string;
                exitPopupTextManager.button2Text.text = GLManager.textDataTableList[10]["eng"] as string;

                // Table text stores line breaks as a backslash followed by n; Replace turns each
                // into a real newline.
                if (exitPopupTextManager.titleText.text.Contains("\\n"))
                {
                    exitPopupTextManager.titleText.text = exitPopupTextManager.titleText.text.Replace("\\n", "\n");
                }

                if (exitPopupTextManager.contentText.text.Contains("\\n"))
                {
                    exitPopupTextManager.contentText.text = exitPopupTextManager.contentText.text.Replace("\\n", "\n");
                }

                if (exitPopupTextManager.button1Text.text.Contains("\\n"))
                {
                    exitPopupTextManager.button1Text.text = exitPopupTextManager.button1Text.text.Replace("\\n", "\n");
                }

                if (exitPopupTextManager.button2Text.text.Contains("\\n"))
                {
                    exitPopupTextManager.button2Text.text = exitPopupTextManager.button2Text.text.Replace("\\n", "\n");
                }

                exitPopupTextManager.gameObject.SetActive(true);

                // Saved before zeroing so that ClosePopup can restore the stage's current speed.
                saveTimeScale = Time.timeScale;
                Time.timeScale = 0;

                break;

            case PopupType.RATING:
                
                curPopupType = PopupType.RATING;

                // The rating popup leaves time running and does not touch the ball touch object.
                ratingPopupTextManager.titleText.text = GLManager.textDataTableList[3]["eng"] as string;
                ratingPopupTextManager.contentText.text = GLManager.textDataTableList[4]["eng"] as string;
                ratingPopupTextManager.button1Text.text = GLManager.textDataTableList[7]["eng"] as string;
                ratingPopupTextManager.button2Text.text = GLManager.textDataTableList[8]["eng"] as string;
                ratingPopupTextManager.button3Text.text = GLManager.textDataTableList[9]["eng"] as string;


                if (ratingPopupTextManager.titleText.text.Contains("\\n"))
                {
                    ratingPopupTextManager.titleText.text = ratingPopupTextManager.titleText.text.Replace("\\n", "\n");
                }

                if (ratingPopupTextManager.contentText.text.Contains("\\n"))
                {
                    ratingPopupTextManager.contentText.text = ratingPopupTextManager.contentText.text.Replace("\\n", "\n");
                }

                if (ratingPopupTextManager.button1Text.text.Contains("\\n"))
                {
                    ratingPopupTextManager.button1Text.text = ratingPopupTextManager.button1Text.text.Replace("\\n", "\n");
                }

                if (ratingPopupTextManager.button2Text.text.Contains("\\n"))
                {
                    ratingPopupTextManager.button2Text.text = ratingPopupTextManager.button2Text.text.Replace("\\n", "\n");
                }

                if (ratingPopupTextManager.button3Text.text.Contains("\\n"))
                {
                    ratingPopupTextManager.button3Text.text = ratingPopupTextManager.button3Text.text.Replace("\\n", "\n");
                }
                ratingPopupTextManager.gameObject.SetActive(true);

                break;


            case PopupType.TUTORIAL:
                curPopupType = PopupType.TUTORIAL;
                tutorialPopupTextManager.titleText.text = GLManager.textDataTableList[14]["eng"] as string;
                tutorialPopupTextManager.button1Text.text = GLManager.textDataTableList[15]["eng"] as string;

                if (tutorialPopupTextManager.titleText.text.Contains("\\n"))
                {
                    tutorialPopupTextManager.titleText.text = tutorialPopupTextManager.titleText.text.Replace("\\n", "\n");
                }

                if (tutorialPopupTextManager.button1Text.text.Contains("\\n"))
                {
                    tutorialPopupTextManager.button1Text.text = tutorialPopupTextManager.button1Text.text.Replace("\\n", "\n");
                }
                tutorialPopupTextManager.gameObject.SetActive(true);
                break;

            case PopupType.GAMECENTER:

                curPopupType = PopupType.GAMECENTER;

                gamecenterPopupTextManager.titleText.text = GLManager.textDataTableList[19]["eng"] as string;
                gamecenterPopupTextManager.contentText.text = GLManager.textDataTableList[20]["eng"] as string;
                gamecenterPopupTextManager.button1Text.text = GLManager.textDataTableList[15]["eng"] as string;

                if (gamecenterPopupTextManager.titleText.text.Contains("\\n"))
                {
                    gamecenterPopupTextManager.titleText.text = gamecenterPopupTextManager.titleText.text.Replace("\\n", "\n");
                }

                if (gamecenterPopupTextManager.contentText.text.Contains("\\n"))
                {
                    gamecenterPopupTextManager.contentText.text = gamecenterPopupTextManager.contentText.text.Replace("\\n", "\n");
                }

                gamecenterPopupTextManager.gameObject.SetActive(true);
                break;
            case PopupType.COSTUME:
                curPopupType = PopupType.COSTUME;
                // Costume has its own manager, which shows and hides it.
                _costumeManager.OpenPopup();
                break;
        }
    }

    //팝업을 닫는다
    public void ClosePopup()
    {
        isShowPopup = false;
        //팝업 닫힘 SFX
        SFXManager.instance.SFXPlay(SFXManager.SFXType.ButtonClick);

        switch (curPopupType)
        {
            case PopupType.EXIT:

                // Touch comes back only while a game is in progress, so closing before the start
                // or after the end keeps it off.
                if (TouchManager.instance.GetIsGameStart() == true && TouchManager.instance.IsGameEnd == false)
                {
                    ballTouchObj.SetActive(true);
                }
                // Closing always sets UNSCALED_TIME, whatever the mode was before the popup
                // opened.
                PlayerManager.instance.SetAnimatorUpdateMode(PlayerManager.UpdateMode.UNSCALED_TIME);
                exitPopupTextManager.gameObject.SetActive(false);

                // Restores the speed saved by OpenPopup.
                Time.timeScale = saveTimeScale;
                break;

            case PopupType.RATING:
                ratingPopupTextManager.gameObject.SetActive(false);
                break;

            case PopupType.TUTORIAL:
                tutorialPopupTextManager.gameObject.SetActive(false);
                break;

            case PopupType.GAMECENTER:
                gamecenterPopupTextManager.gameObject.SetActive(false);
                break;

            case PopupType.COSTUME:
                _costumeManager.ClosePopup();
                break;
        }


    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // On pause during a running game with no popup, the exit popup opens so the game is frozen
        // on return; an open rating popup is closed instead, and other open popups stay.
        if(pauseStatus == true)
        {
            if (isShowPopup == false)
            {
                if (TouchManager.instance.GetIsGameStart() == true && TouchManager.instance.IsGameEnd == false)
                {
                    OpenPopup(PopupType.EXIT);
                }
            }
            else if (isShowPopup == true)
            {
                if (curPopupType == PopupType.RATING)
                {
                    ClosePopup();
                }
            }

            /***
            * Application Quit 했을 때, 통신 안 하므로 나는 exception
            * Cancel을 하든 하지 않는 일단 통과하도록 구현
            ***/
            try 
            {
                // Cancelling id 1 first keeps at most one pending reminder under that id; any
                // exception is swallowed so the pause handling continues.
                LocalNotification.CancelNotification(1);
                LocalNotification.SendNotification(1, 259200, "KICK HERO", GLManager.textDataTableList[13]["eng"].ToString(), new Color32(0xff, 0x44, 0x44, 255), "kh", true, true, true, "");
            }
            catch (Exception)
            {
                
            }


            // Recorded on every pause for the resume check.
            _pauseTime = System.DateTime.Now;
        }
        else
        {
            // On resume the pending reminder is cancelled. A gap of 3 or more hours, e.g. 3.5
            // hours away, sets InHouseAd to False and resets UnityAdsManager's deathCount. If no
            // pause was recorded yet, _pauseTime is still DateTime's minimum value, so the gap
            // always qualifies.
            LocalNotification.CancelNotification(1);
            _nowTime = System.DateTime.Now;
            _compareTime = _nowTime - _pauseTime;
            if (_compareTime.TotalHours >= 3)
            {
                PlayerPrefs.SetString("InHouseAd", "False");
                UnityAdsManager.instance.deathCount = 0; // 시간마다 딜레이가 되는 구조
            }
        }
    }

    public void ExitGame()
    {
        /***
         * Application Quit 했을 때, 통신 안 하므로 나는 exception
         * Cancel을 하든 하지 않는 일단 통과하도록 구현
         ***/

        try
        {
            // Schedules the same reminder as a pause does before quitting.
            LocalNotification.CancelNotification(1);
            LocalNotification.SendNotification(1, 259200, "KICK HERO", GLManager.textDataTableList[13]["eng"].ToString(), new Color32(0xff, 0x44, 0x44, 255), "kh", true, true, true, "");
        }
        catch (Exception)
        {

        }


        Application.Quit();
    }
}
