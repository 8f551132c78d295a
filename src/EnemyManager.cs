/*
 * Drives enemy spawning for each stage from table data. InitializeData sorts pattern rows into six
 * groups by their group column. StartStage then reads the current stage row into tier weights,
 * speeds and boss settings, and starts two coroutines that restart themselves. EnemySpawn steps
 * once a second through the 24 columns of a chosen pattern row and spawns a pooled enemy for each
 * entry from 1 to 3 when a free one exists. Meanwhile MeterCountForBoss counts seconds up to the
 * boss position and raises isBossAppear, so the next EnemySpawn step summons the boss and ends the
 * spawn loop. Both coroutines wait in scaled time, so Time.timeScale changes how fast they run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the last EnemyManager to wake owns it.
    /// </summary>
    public static EnemyManager instance;                         //싱글톤 객체

    /// <summary>
    /// Pool used for pattern value 2; EnemySpawn takes the first entry whose isUse is false.
    /// </summary>
    public EnemyStat[] middleEnemys;                             //적가슴 배열
    /// <summary>
    /// Pool used for pattern value 1.
    /// </summary>
    public EnemyStat[] bottomEnemys;                             //적배꼽 배열
    /// <summary>
    /// Pool used for pattern value 3.
    /// </summary>
    public EnemyStat[] topEnemys;                                //적이마 배열
    /// <summary>
    /// Indexed by the boss value from the stage row.
    /// </summary>
    public EnemyStat[] bosses;                                   //보스 배열
    
    public SpriteRenderer bossBackgroundSprite;                  //보스등장 배경 스프라이트
    public ParticleSystem bossBackgroundParticle;                //보스등장 배경 파티클

    /// <summary>
    /// Six lists indexed by a pattern row's group value, so group values must lie in 0 to 5; built
    /// in Awake, filled in InitializeData.
    /// </summary>
    private List<Hashtable>[] patternGroups;                     //패턴 그룹별 리스트
    private List<Hashtable> patternHashTableList;                //패턴 모든 해쉬테이블
    private List<Hashtable> stageHashTableList;                  //스테이지 모든 해쉬테이블
    /// <summary>
    /// Column keys read in order from a pattern row; its length, 24, is the point where EnemySpawn
    /// rolls a new pattern.
    /// </summary>
    private string[] patternColumns; 
 
    /// <summary>
    /// -1 marks a tier as absent for InitializePatternLevel; StartStage overwrites all three from
    /// the stage row, so the data itself must hold -1 for a missing tier.
    /// </summary>
    private int pattern1 = -1;                                   //기본 패턴 그룹
    private int pattern2 = -1;                                   //고급 패턴 그룹
    private int pattern3 = -1;                                   //최고급 패턴 그룹

    int curStage;                                                //현재 스테이지 인덱스
    /// <summary>
    /// Next column to read; 0 or 24 triggers a new pattern choice.
    /// </summary>
    int curPatternColumn;                                        //현재 패턴 컬럼 인덱스
    /// <summary>
    /// Group index chosen by InitializePatternLevel.
    /// </summary>
    int curPatternLevel;                                         //현재 패턴 등급
    /// <summary>
    /// Row inside that group.
    /// </summary>
    int curPatternLevelIndex;                                    //현재 패턴 인덱스
    /// <summary>
    /// Seconds counted toward bossStartPosition; reset to 0 when the boss is due.
    /// </summary>
    int curMeter;                                                //현재 미터 인덱스
    /// <summary>
    /// Raised by MeterCountForBoss, then read and cleared by EnemySpawn.
    /// </summary>
    bool isBossAppear = false;                                   //보스 등장조건 bool 변수
    Hashtable curStageHashtable;                                 //현재 스테이지 해쉬테이블

    /// <summary>
    /// Percent weights compared against a roll of 1 to 100.
    /// </summary>
    int pattern1Per;                                             //pattern1 확률
    int pattern2Per;                                             //pattern2 확률
    int pattern3Per;                                             //pattern3 확률

    private float timeScale = 1.0f;                              //패턴 배속
    private float speedBtPattern = 1.0f;                         //pattern 간격
    int boss;                                                    //보스 숫자
    /// <summary>
    /// These defaults are replaced by the stage row in StartStage.
    /// </summary>
    int bossHp = 3;                                              //보스 체력
    int bossStartPosition = 30;                                  //보스 출현 위치

    public float cha1Speed;                                      //적캐릭터1 스피드
    public float cha2Speed;                                      //적캐릭터2 스피드
    public float cha3Speed;                                      //적캐릭터3 스피드

    /// <summary>
    /// Alpha state shared by CoFeverOn and CoFeverOff; only alpha changes, RGB stays white.
    /// </summary>
    Color tempColor = new Color(1,1,1,1);

    private void Awake()
    {
        //싱글톤 할당
        instance = this;

        //패턴 그룹 6개 이므로 초기 배열 생성
        patternGroups = new List<Hashtable>[6];

        // Each group needs its own list before InitializeData can add to it.
        for(int i = 0; i < patternGroups.Length; i++)
        {
            patternGroups[i] = new List<Hashtable>();
        }

        //패턴 아이디 리스트
        patternColumns = new string[] {
            "p1", "p2", "p3", "p4", "p5", "p6", "p7", "p8", "p9", "p10",
            "p11", "p12", "p13", "p14", "p15", "p16", "p17", "p18", "p19", "p20",
            "p21", "p22", "p23", "p24"};
    }

    /// <summary>
    /// Called from GameManager.Start, after every Awake has run, so patternGroups exists. Rows are
    /// appended, so each call adds another copy of every row to its group. A group value that is
    /// not a number throws in int.Parse, and one outside 0 to 5 throws on the array index.
    /// </summary>
    public void InitializeData()
    {
        patternHashTableList = null;        //패턴 데이터
        stageHashTableList = null;          //스테이지 데이터
        patternHashTableList = GLManager.patternDataTableList;
        stageHashTableList = GLManager.stageDataTableList;
        Debug.Log("patternHashTable count = " + patternHashTableList.Count);

        int group = 0;

        //패턴 그룹별로 분류
        for(int i = 0; i < patternHashTableList.Count; i++)
        {
            group = int.Parse(patternHashTableList[i]["group"] as string);
            patternGroups[group].Add(patternHashTableList[i]);
        }
    }

    //스테이지 시작 함수
    public void StartStage()
    {
        // curStage is still the index of the stage being started, since it only increments at the
        // end. Stage 0 plays the first in-game track; later stages play the boss-to-base track and
        // fade out the boss background left by CoFeverOn.
        if (curStage == 0) BGMManager.instance.BGMPlay(BGMManager.BGMType.FIRST_INGAME);
        else
        {
            BGMManager.instance.BGMPlay(BGMManager.BGMType.BOSS_TO_BASE);
            StartCoroutine(CoFeverOff());
        }
        //상수에 해쉬테이블 데이터 할당
        curStageHashtable = new Hashtable();
        // curStage must be below the stage table count. Each cell is stored as a string and
        // parsed; with as string a non-string cell becomes null and parsing throws, while the
        // speed columns below go through ToString instead.
        curStageHashtable = stageHashTableList[curStage];
        pattern1 = int.Parse(curStageHashtable["pattern1"] as string);
        pattern2 = int.Parse(curStageHashtable["pattern2"] as string);
        pattern3 = int.Parse(curStageHashtable["pattern3"] as string);
        pattern1Per = int.Parse(curStageHashtable["per1"] as string);
        pattern2Per = int.Parse(curStageHashtable["per2"] as string);
        pattern3Per = int.Parse(curStageHashtable["per3"] as string);
        timeScale = float.Parse(curStageHashtable["timeScale"] as string);
        speedBtPattern = float.Parse(curStageHashtable["speedBtPattern"] as string);
        boss = int.Parse(curStageHashtable["boss"] as string);
        bossHp = int.Parse(curStageHashtable["bossHp"] as string);
        bossStartPosition = int.Parse(curStageHashtable["bossStartPosition"] as string);

        //베드볼 스피드 조절
        BallManager.instance.ballSpeedMin = float.Parse(curStageHashtable["goodSpeedMin"] as string);
        BallManager.instance.ballSpeedMax = float.Parse(curStageHashtable["goodSpeedMax"] as string);
        BallManager.instance.area1Speed = float.Parse(curStageHashtable["area1Speed"].ToString());
        BallManager.instance.area2Speed = float.Parse(curStageHashtable["area2Speed"].ToString());
        BallManager.instance.area3Speed = float.Parse(curStageHashtable["area3Speed"].ToString());
        BallManager.instance.area4Speed = float.Parse(curStageHashtable["area4Speed"].ToString());
        BallManager.instance.area5Speed = float.Parse(curStageHashtable["area5Speed"].ToString());

        cha1Speed = float.Parse(curStageHashtable["cha1Speed"].ToString());
        cha2Speed = float.Parse(curStageHashtable["cha2Speed"].ToString());
        cha3Speed = float.Parse(curStageHashtable["cha3Speed"].ToString());

        //타임스케일 레벨업
        if(curStage != 0)
            StartCoroutine(CoTimeScaleLevelUp());

        //적 소환 호출
        StartCoroutine(EnemySpawn(0f));
        //보스 소환 조건 호출
        StartCoroutine(MeterCountForBoss(0));
        //스테이지 인덱스 증가
        curStage++;
    }

    //보스 소환 조건 루틴
    IEnumerator MeterCountForBoss(int delay)
    {
        // delay is whole seconds of scaled time; the first call passes 0.
        yield return new WaitForSeconds(delay);

        // Example with bossStartPosition 30: the first 30 calls raise the counter from 0 to 30,
        // and the 31st call, about 30 seconds in, resets it and raises the flag, ending this loop
        // until StartStage starts it again.
        if (curMeter < bossStartPosition)     //보스 출현 위치까지 1초에 1씩 카운트
        {
            curMeter++;
        }
        else                                  //보스 출현 위치가 되면 bool값을 true로 변경
        {
            curMeter = 0;
            isBossAppear = true;
            yield break;
        }
        // Restarts itself instead of looping, so each step is a new coroutine started one second
        // later.
        StartCoroutine(MeterCountForBoss(1));
    }

    //적 소환 루틴
    IEnumerator EnemySpawn(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Checked only at a spawn tick, so the boss waits for the next tick after the flag goes
        // up.
        if(isBossAppear == true)                //보스 등장
        {
            isBossAppear = false;
            BGMManager.instance.BGMPlay(BGMManager.BGMType.BOSS);
            yield return new WaitForSeconds(4.0f);
            bosses[boss].EnemySpawn(bossHp);
            
            StartCoroutine(CoFeverOn());
            // Nothing restarts EnemySpawn here, so regular spawning stops until the next
            // StartStage call.
            yield break;
        }
        // Column 0 means a fresh start and 24 means the row is used up; either way a tier and row
        // are rolled again. The boss branch returns before the column advances, so the next stage
        // resumes the previous row where it stopped.
        if (curPatternColumn == 0 || curPatternColumn == patternColumns.Length)      //패턴 한 루틴이 종료되었을경우 다시 패턴 초기화
        { 
            curPatternColumn = 0;
            InitializePatternLevel();
        }
            
        // The cell value picks the lane: 0 spawns nothing, 1 bottom, 2 middle, 3 top, and any
        // other number also spawns nothing. Example: a row whose p1 to p3 read 1, 0, 3 gives a
        // bottom enemy, a one-second gap, then a top enemy.
        int curEnemy = int.Parse(patternGroups[curPatternLevel][curPatternLevelIndex][patternColumns[curPatternColumn]] as string);

        switch (curEnemy)
        {
            case 0:
            {
                break;
            }
            case 1:
            {
                // Only the first free pooled enemy is used; if every one is in use, this step
                // spawns nothing.
                for (int i = 0; i < bottomEnemys.Length; i++)
                {
                    if (bottomEnemys[i].isUse == false)
                    {
                        bottomEnemys[i].EnemySpawn();
                        break;
                    }
                }
                break;
            }
            case 2:
            {
                for (int i = 0; i < middleEnemys.Length; i++)
                {
                    if (middleEnemys[i].isUse == false)
                    {
                        middleEnemys[i].EnemySpawn();
                        break;
                    }
                }
                break;
            }
            case 3:
            {
                for (int i = 0; i < topEnemys.Length; i++)
                {
                    if (topEnemys[i].isUse == false)
                    {
                        topEnemys[i].EnemySpawn();
                        break;
                    }
                }
                break;
            }
        }
            
        // Advances even when nothing spawned, so each column takes one second.
        curPatternColumn++;
        StartCoroutine(EnemySpawn(1f));
        
    }

    //패턴 확률을 체크하여 패턴 등급 결정
    void InitializePatternLevel()
    { 
        int pattern1Rand;

        // Three tiers: roll 1 to 100, with 100 + 1 because Random.Range excludes its integer upper
        // bound. Example with per1 60 and per2 30: a roll of 45 picks pattern1, 75 picks pattern2
        // since it is at most 90, and 95 picks pattern3. per3 is never read; pattern3 gets
        // whatever the range leaves.
        if(pattern3 != -1)       //패턴3까지 있을경우
        {
            pattern1Rand = Random.Range(1,100 + 1);
            if(pattern1Rand <= pattern1Per)
            {
                curPatternLevel = pattern1;
            }
            else if(pattern1Rand <= pattern2Per + pattern1Per)
            {
                curPatternLevel = pattern2;
            }
            else
            {
                curPatternLevel = pattern3;
            }
            // Random row of the chosen group; the group must hold at least one row for the lookup
            // in EnemySpawn to succeed.
            curPatternLevelIndex = Random.Range(0, patternGroups[curPatternLevel].Count);
            return;
        }
        // Two tiers: only per1 is compared, and every roll above it picks pattern2.
        if(pattern2 != -1)       //패턴2 까지 있을경우
        {
            pattern1Rand = Random.Range(1, 100 + 1);
            if(pattern1Rand <= pattern1Per)
            {
                curPatternLevel = pattern1;

            }
            else
            {
                curPatternLevel = pattern2;
            }
            curPatternLevelIndex = Random.Range(0, patternGroups[curPatternLevel].Count);
            return;
        }
        // Only pattern1 is configured, so no roll is needed.
        curPatternLevel = pattern1;                  //1개의 패턴
        curPatternLevelIndex = Random.Range(0, patternGroups[curPatternLevel].Count);

    }

    /// <summary>
    /// Runs from the second stage on. Drops Time.timeScale to 0.1 and waits 0.15 scaled seconds,
    /// about 1.5 real seconds at that scale. It then adds 0.1 every 0.1 scaled seconds until
    /// reaching the stage's timeScale. The check comes before each step and float sums drift, so
    /// the result can land up to 0.1 above the target. Example: a target of 1.3 takes about twelve
    /// steps.
    /// </summary>
    IEnumerator CoTimeScaleLevelUp()
    {
        Time.timeScale = .1f;

        yield return new WaitForSeconds(.15f);

        while(Time.timeScale < timeScale)
        {
            Time.timeScale += .1f;
            yield return new WaitForSeconds(.1f);
        }
        Debug.Log("TimeScale = " + Time.timeScale);
    }

    /// <summary>
    /// Started after the boss spawns. Fades the boss background and TouchManager's silhouetteColor
    /// from 0 to 1 in 0.05 steps every 0.05 seconds, about 20 steps. It then holds for 1.5 seconds
    /// and eases down to 0.85 in 0.00625 steps, about 24 steps.
    /// </summary>
    IEnumerator CoFeverOn()
    {
        bossBackgroundParticle.Play(true);
        tempColor.a = 0;
        while (tempColor.a < 1.0f)
        {
            tempColor.a += .05f;
            TouchManager.instance.silhouetteColor = tempColor.a;
            bossBackgroundSprite.color = tempColor;
            yield return new WaitForSeconds(.05f);
        }
        yield return new WaitForSeconds(1.5f);
        while (tempColor.a > 0.85f)
        {
            tempColor.a -= .00625f;
            TouchManager.instance.silhouetteColor = tempColor.a;
            bossBackgroundSprite.color = tempColor;
            yield return new WaitForSeconds(.05f);
        }
    }

    /// <summary>
    /// Run by StartStage for every stage after the first. Stops and clears the particles at once,
    /// then fades alpha from 0.8 in 0.05 steps, about 16 ticks, and exits on the first value at or
    /// below 0.
    /// </summary>
    IEnumerator CoFeverOff()
    {
        bossBackgroundParticle.Stop();
        bossBackgroundParticle.Clear();
        tempColor.a = .8f;
        while (tempColor.a > .0f)
        {
            tempColor.a -= .05f;
            TouchManager.instance.silhouetteColor = tempColor.a;
            bossBackgroundSprite.color = tempColor;
            yield return new WaitForSeconds(.05f);
        }
    }
}
