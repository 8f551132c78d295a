using UnityEngine;

/// <summary>
/// One pooled enemy or boss. EnemyManager takes it into use, EnemyChecker counts it, BallManager
/// kicks it off and FlyEnemyChecker puts it back in the pool.
/// </summary>
public class EnemyStat : MonoBehaviour
{
    public enum EnemyType
    {
        Top,
        Middle,
        Bottom,
        Boss1,
        Boss2,
        Boss3,
        Boss4
    }

    public EnemyType enemyType;
    public bool isUse = false;                          //풀에서 사용중
    public bool isCheck = false;                        //EnemyChecker에서 카운트됨

    public Animator animator;
    public Rigidbody2D rigid;

    int hp;                                             //보스 체력
    Vector3 startPos;                                   //풀 대기 위치
    Vector2 flyVelocity = new Vector2(15f, 15f);        //차였을 때 날아가는 속도

    private void Awake()
    {
        startPos = transform.position;
    }

    /// <summary>
    /// Runs in from its start position toward the player at the stage speed of its kind: bottom
    /// cha1Speed, middle cha2Speed, top cha3Speed; a boss walks at the bottom speed.
    /// </summary>
    public void EnemySpawn()
    {
        isUse = true;
        isCheck = false;
        gameObject.SetActive(true);
        transform.position = startPos;
        animator.SetTrigger("Run");

        float speed = EnemyManager.instance.cha1Speed;
        switch (enemyType)
        {
            case EnemyType.Middle:
                speed = EnemyManager.instance.cha2Speed;
                break;
            case EnemyType.Top:
                speed = EnemyManager.instance.cha3Speed;
                break;
        }
        rigid.velocity = new Vector2(-speed, 0f);
    }

    public void EnemySpawn(int bossHp)
    {
        hp = bossHp;
        EnemySpawn();
    }

    //보스 체력 감소, 남은 체력이 없으면 true
    public bool BossHpDecrease()
    {
        hp--;
        return hp <= 0;
    }

    public void BossHit()
    {
        animator.SetTrigger("Hit");
    }

    /// <summary>
    /// The kicked enemy flies off and no longer counts. A boss also ends its stage: the boss flag
    /// is cleared, its achievement is checked and the next stage starts.
    /// </summary>
    public void EnemyFly()
    {
        GameManager.instance.enemyCount--;
        animator.SetTrigger("Fly");
        rigid.velocity = flyVelocity;

        switch (enemyType)
        {
            case EnemyType.Boss1:
                BossClear(PlayGameCenter.CheckAchiveType.KILL_BOSS_1);
                break;
            case EnemyType.Boss2:
                BossClear(PlayGameCenter.CheckAchiveType.KILL_BOSS_2);
                break;
            case EnemyType.Boss3:
                BossClear(PlayGameCenter.CheckAchiveType.KILL_BOSS_3);
                break;
            case EnemyType.Boss4:
                BossClear(PlayGameCenter.CheckAchiveType.KILL_BOSS_4);
                break;
        }
    }

    void BossClear(PlayGameCenter.CheckAchiveType achieveType)
    {
        GameManager.instance.isBossAppear = false;
        PlayGameCenter.instance.CheckAchieve(achieveType);
        EnemyManager.instance.StartStage();
    }

    //풀로 복귀
    public void EnemyReset()
    {
        isUse = false;
        isCheck = false;
        rigid.velocity = Vector2.zero;
        transform.position = startPos;
        gameObject.SetActive(false);
    }
}
