/*
 * Sets up a play session and keeps score. Awake loads saved data through GLManager and pushes the
 * best score, coin count, tutorial flag, sound and recording options and achievement counters into
 * fields and UI. Start hands table data to EnemyManager, resets the global time scale and runs the
 * player's entry. During play, RecordScore and GetCoin update counters and labels, and the
 * end-of-game methods compare the score with the best score loaded at startup. ReStart reloads the
 * Game scene, which rebuilds all of this.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 게임 매니저 클래스
/// </summary>
/// <remarks>
/// 게임 시작시 플레이어의 주요 정보 저장, 타임체크, 점수 카운터, 재시작 등
/// </remarks>

public class GameManager : MonoBehaviour {



    public static GameManager instance;             //게임매니저 싱글톤 객체
    public UIManager uiManager;                     //uiManager
    public PlayerManager pManager;                  //playerManager
    public BallManager bManager;                    //ballManager
    public TouchManager tManager;                   //touchMananger
    public PopupManager popupManager;
    public DirectionManager directionManager;
    public BonusManager bonusManager;               //보너스 매니저
    public UnScaledTimeParticle renewUnScaledParticle;          //신기록 파티클
    public UnScaledTimeParticle pollenUnScaledParticle;         //폴렌
    public Animator pAnimator;                                  //플레이어 애니메이터
    public Animator medalAnimator;
    public Animator bestScoreTextAnimator;
    public Animator facebookAnimator;
    public Animator everyPlayShareAnimator;
    public Text scoreText;
    public Text bestScoreText;
    public Text creditText;
    public Animator creditAnimator;

    public AudioSource BGMSource;

    public bool isStopRecord = false;

    public bool isPerfect = false;                                             //퍼펙트 체크
    public bool isBossAppear = false;                                          //보스 출몰 체크
    public int enemyCount = 0;                                                 //양쪽 사이드로부터 들어오는 enemies 갯수 카운트

    /// <summary>
    /// Loaded in Awake from row 0 of the costume table and raised by GetCoin.
    /// </summary>
    [HideInInspector]
    public int coin = 0;                                                             //코인

    /// <summary>
    /// Raised only through RecordScore.
    /// </summary>
    public float score = 0;                                                    //현재 점수
    /// <summary>
    /// Saved best, loaded once in Awake; RecordScore never raises it, so later comparisons use the
    /// value from startup.
    /// </summary>
    public float bestScore;
    public float bestPerfect;

    Vector3 tempPos;                                                           //temp position

    StringBuilder sb;                                                          //스트링 빌더

    //------------------업적 체크
    public int dead = 0;
    /// <summary>
    /// Achievement state loaded by InitializeAchieveData; for the flags, only the saved strings
    /// True and False change anything.
    /// </summary>
    public bool deadFront = false;
    public bool deadBack = false;
    public int dribble = 0;
    public int shoot = 0;
    public bool killBoss1 = false;
    public bool killBoss2 = false;
    public bool killBoss3 = false;
    public bool killBoss4 = false;

    private void Awake()
    {
        //게임매니저 싱글톤 객체
        instance = this;

        //데이터 매니저 초기화
        GLManager.InitializeSaveKeyList();
        //데이터 매니저 로드
        GLManager.LoadAllData();
        //로드한 데이터 바탕으로 bestScore, bestPerfect 세팅
        bestScoreText.text = GLManager.saveDataTableList[0]["saveValue"].ToString();
        // Save rows are read by fixed position: 0 holds the best score, 12 the best perfect count,
        // 11 the tutorial flag and 1 the sound setting, so the save table order must not change. A
        // value that does not parse throws and stops Awake.
        bestScore = float.Parse(GLManager.saveDataTableList[0]["saveValue"] as string);
        bestPerfect = float.Parse(GLManager.saveDataTableList[12]["saveValue"] as string);
        // Credit text comes from row 18 of the text table, English column.
        creditText.text = GLManager.textDataTableList[18]["eng"].ToString();
        coin = int.Parse(GLManager.costumeDataTableList[0]["saveValue"].ToString());
        uiManager.SetCoinText(coin);
        // 저장된 코스튬 상태값 가져와서 세팅
        CostumeManager._instance.SetCostumeDataValue();
        
        //튜토리얼 세팅 확인
        switch(GLManager.saveDataTableList[11]["saveValue"].ToString())
        { 
            // Any value other than True or False leaves isTutorial as it was.
            case "True":
                tManager.isTutorial = true;
                break;
            case "False":
                tManager.isTutorial = false;
                break;
        }

        InitializeAchieveData();

        uiManager.InitializeSoundOnOff(GLManager.saveDataTableList[1]["saveValue"].ToString());

        // This option lives in PlayerPrefs, not the save table, and defaults to On when the key is
        // missing.
        uiManager.InitializeEveryPlayOnOff(PlayerPrefs.GetString("EveryPlayOnOff", "On"));
    }

    /// <summary>
    /// Matches rows by saveName rather than position, so row order does not matter here, and a name
    /// that appears twice keeps the later row's value. Counters use int.Parse and throw on
    /// non-numbers. Flags use as string, so a non-string value matches no case and the flag keeps
    /// its default false.
    /// </summary>
    private void InitializeAchieveData()
    {
        List<Hashtable> rowTableList = GLManager.saveDataTableList;

        string saveName = string.Empty;
        string valueStr = string.Empty;
        for (int i = 0; i < rowTableList.Count; i++)
        {
            saveName = rowTableList[i]["saveName"].ToString();
            switch (saveName)
            {
                case "dead":
                    dead = int.Parse(rowTableList[i]["saveValue"].ToString());
                    break;

                case "deadFront":
                    valueStr = rowTableList[i]["saveValue"] as string;
                    switch (valueStr)
                    {
                        case "True":
                            deadFront = true;
                            break;

                        case "False":
                            deadFront = false;
                            break;
                    }
                    break;

                case "deadBack":
                    valueStr = rowTableList[i]["saveValue"] as string;
                    switch (valueStr)
                    {
                        case "True":
                            deadBack = true;
                            break;

                        case "False":
                            deadBack = false;
                            break;
                    }
                    break;

                case "dribble":
                    dribble = int.Parse(rowTableList[i]["saveValue"].ToString());
                    break;

                case "shoot":
                    shoot = int.Parse(rowTableList[i]["saveValue"].ToString());
                    break;

                case "killBoss1":
                    valueStr = rowTableList[i]["saveValue"] as string;
                    switch (valueStr)
                    {
                        case "True":
                            killBoss1 = true;
                            break;

                        case "False":
                            killBoss1 = false;
                            break;
                    }
                    break;

                case "killBoss2":
                    valueStr = rowTableList[i]["saveValue"] as string;
                    switch (valueStr)
                    {
                        case "True":
                            killBoss2 = true;
                            break;

                        case "False":
                            killBoss2 = false;
                            break;
                    }
                    break;

                case "killBoss3":
                    valueStr = rowTableList[i]["saveValue"] as string;
                    switch (valueStr)
                    {
                        case "True":
                            killBoss3 = true;
                            break;

                        case "False":
                            killBoss3 = false;
                            break;
                    }
                    break;

                case "killBoss4":
                    valueStr = rowTableList[i]["saveValue"] as string;
                    switch (valueStr)
                    {
                        case "True":
                            killBoss4 = true;
                            break;

                        case "False":
                            killBoss4 = false;
                            break;
                    }
                    break;
            }
        }
    }

    private void Start()
    {
        // Runs in Start so that EnemyManager.Awake, which builds the group lists, has already run
        // for objects loaded with the scene.
        EnemyManager.instance.InitializeData();

        sb = new StringBuilder();               //stringBuilder 초기화

        // Time.timeScale is global and survives scene loads, so a value left by the previous run
        // would otherwise carry into this one.
        Time.timeScale = 1.0f;

        StartCoroutine(CoPlayerReady());
    }

    IEnumerator CoPlayerReady()
    {
        // On the first start the direction sequence takes over; on restarts the player runs in
        // from its current spot to x = -6.
        if (UIManager.isFirstStart)
        {
            directionManager.PlayDirection(DirectionManager.DirectionType.START);
        }
        else
        {
            pAnimator.SetTrigger("Run");

            yield return null;

            // t grows by Time.deltaTime, so the move takes about one scaled second; Vector3.Lerp
            // clamps t, so the last frame lands exactly on endPos even when t passes 1.
            var t = 0.0f;
            var rate = 1f;

            Vector3 startPos = pManager.transform.position;
            Vector3 endPos = startPos;
            endPos.x = -6.0f;
            while (t < 1.0f)
            {
                t += Time.deltaTime * rate;
                tempPos = Vector3.Lerp(startPos, endPos, t);
                pManager.transform.position = tempPos;
                yield return null;
            }

            pAnimator.SetTrigger("Idle");
            // On this path the start button is enabled only after the run-in completes.
            uiManager.SetStartButtonInteractable(true);
        }
        
    }

    /// <summary>
    /// 현재 스코어 계산
    /// </summary>
    /// <param name="plus">
    /// 바운드 비율에 따라 더해질 스코어값
    /// </param>
    public void RecordScore(int plus)
    {
        // A plus of 1 is an ordinary hit; any plus above 1 also goes to bonusManager.
        score += plus;
        
        // 퍼펙트라면 보너스 매니저가 보너스 획득 처리
        if (plus > 1)
        {
            bonusManager.GetBonus(plus);
        }

        // 현재 스코어가 최고 스코어를 넘는다면 최고 스코어 현재 스코어로 변환
        if (score > bestScore)
        {
            // Only the label follows a new best; bestScore keeps the saved value. Format #,#
            // groups thousands, e.g. 12345 shows as 12,345.
            bestScoreText.text = score.ToString("#,#");
        }
        
         scoreText.text = score.ToString("#,#");
    }

    /// <summary>
    /// 게임 재시작하는 메서드
    /// </summary>
    public void ReStart()
    {
        // Recording stops before the reload; loading Game rebuilds every manager, and their Awake
        // methods reload saved data.
        EveryPlayManager.instance.StopEveryPlay();
        Application.LoadLevel("Game");
    }

    public void ShowMedalAndFaceBook()
    {
        facebookAnimator.SetTrigger("RenewScore");
        
        // Compared with the best score from startup, so any run that beats it shows the medal and
        // particles.
        if (score > bestScore)
        {
            medalAnimator.SetTrigger("MedalScaleDown");

            renewUnScaledParticle.Play();
        }

        // The share prompt shows only when the recording option is on.
        if (UIManager.isEveryPlayOnOff)
        {
            tManager.recAnimator.SetTrigger("RecordOff");
            everyPlayShareAnimator.SetTrigger("EveryPlayScaleUp");
        }
    }

    public void CheckBestScoreMove()
    {
        bestScoreTextAnimator.SetTrigger("BestScoreTextMove");

        if (score > bestScore)
        {
            creditAnimator.SetTrigger("StartCredit");
            pollenUnScaledParticle.Play();
        }
    }

    /// <summary>
    /// Changes the in-memory count and its label only.
    /// </summary>
    public void GetCoin(int _coin)
    {
        coin += _coin;
        uiManager.SetCoinText(coin);
    }
}
