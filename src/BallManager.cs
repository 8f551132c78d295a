/*
 * Sends the ball back after it touches an enemy, by solving for the launch velocity that lands it
 * on a target point after a set flight time. OnTriggerEnter2D handles ordinary enemies and hands
 * boss hits to BossHit; both pick a return height, take a flight time from the ball's x zone, and
 * set the Rigidbody2D velocity through CalculateInverseTrajectoryVelocity. The target's y depends
 * on the kick judgement held by TouchManager, while its x stays fixed. Coins, particles and sound
 * are triggered on the same hit.
 */
using UnityEngine;

public class BallManager : MonoBehaviour
{
    public enum ParticleType
    {
        ElectricityBall,
        EnemyHit
    }

    public enum ReturnHeightType
    {
        Top,
        Middle,
        Bottom
    }

    public static BallManager instance;

    public TouchManager tManager;
    public Animator bAnimator;
    public Rigidbody2D bRigidbody;
    public ParticleSystem elecParticle;
    public ParticleSystem hitParticle;
    public SpriteRenderer spriteRenderer;
    public Sprite shootSprite;
    public Sprite idleSprite;
    public GameObject silhouetteObject;

    public float ballSpeedMin;
    public float ballSpeedMax;

    public float area1Speed;
    public float area2Speed;
    public float area3Speed;
    public float area4Speed;
    public float area5Speed;

    /// <summary>
    /// Landing target for the returned ball; the hit code only changes y, so x stays at -4.74.
    /// </summary>
    Vector3 perfectPos = new Vector3(-4.74f, -3.8f, 0);
    /// <summary>
    /// Offset of the silhouette marker, set to match the chosen return height.
    /// </summary>
    Vector3 silhouetteLocalPos = new Vector3(0.2f, 0, 0);

    public ReturnHeightType returnHeightType;


    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Reset every frame so the ball keeps an unrotated pose whatever rotation physics gives
        // it.
        transform.eulerAngles = Vector3.zero;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Enemy"))
        {
            // The ordinary 1 coin is granted before the boss branch too, so a boss hit adds it to
            // whatever BossHit gives.
            GameManager.instance.GetCoin(1);
            CoinAnimManager._instance.PlayCoinAnim(col.transform.position.x);

            bAnimator.enabled = true;
            bAnimator.Play("Idle");
            bAnimator.SetTrigger("FastSpin");
            tManager.isShoot = false;

            tManager.SetHitBallEffect(transform.position.x);

            if (GameManager.instance.isBossAppear)
            {
                BossHit(col.GetComponent<EnemyStat>());
                return;
            }

            // Integer Random.Range excludes the upper bound, so this picks 1, 2 or 3 with equal
            // odds.
            int _randomHeight = Random.Range(1, 4);

            switch (_randomHeight)
            {
                case 1:
                    perfectPos.y = -0.5f;
                    silhouetteLocalPos.y = 1.3f;
                    // The y written just above is replaced here: a PERFECT kick gets a random
                    // height between -0.5 and -2, any other judgement gets the fixed height of its
                    // case (-2.5 Top, -3.3 Middle, -3.8 Bottom).
                    if (tManager.kickJudge == TouchManager.KickJudge.PERFECT)
                        perfectPos.y = Random.Range(-0.5f, -2f);
                    else
                        perfectPos.y = -2.5f;
                    returnHeightType = ReturnHeightType.Top;
                    break;
                case 2:
                    perfectPos.y = -2f;
                    silhouetteLocalPos.y = 0.5f;
                    if (tManager.kickJudge == TouchManager.KickJudge.PERFECT)
                        perfectPos.y = Random.Range(-0.5f, -2f);
                    else
                        perfectPos.y = -3.3f;
                    returnHeightType = ReturnHeightType.Middle;
                    break;
                case 3:
                    perfectPos.y = -3.8f;
                    silhouetteLocalPos.y = 0;
                    if (tManager.kickJudge == TouchManager.KickJudge.PERFECT)
                        perfectPos.y = Random.Range(-0.5f, -2f);
                    else
                        perfectPos.y = -3.8f;
                    returnHeightType = ReturnHeightType.Bottom;
                    break;
            }
            silhouetteObject.transform.localPosition = silhouetteLocalPos;

            float _ballSpeed = 0;
            float _ballPositionX = transform.position.x;

            // Flight time in seconds by x zone: below 0, 0 to 2.2, 2.2 to 4.4, 4.4 to 6.6, and 6.6
            // up. For example x = 3.0 falls in the third zone and uses area3Speed. The value is
            // passed as arrival time, so a larger one gives a slower, higher arc.
            if (_ballPositionX < 0)
                _ballSpeed = area1Speed;
            else if (_ballPositionX < 2.2f)
                _ballSpeed = area2Speed;
            else if (_ballPositionX < 4.4f)
                _ballSpeed = area3Speed;
            else if (_ballPositionX < 6.6f)
                _ballSpeed = area4Speed;
            else
                _ballSpeed = area5Speed;

            spriteRenderer.sprite = idleSprite;

            // Gravity is passed as (0, -10) with gravityScale 1, so the ball lands on perfectPos
            // only if the 2D physics gravity is (0, -10).
            bRigidbody.velocity = CalculateInverseTrajectoryVelocity(transform.position, perfectPos, new Vector2(0, -10), _ballSpeed);
            bRigidbody.gravityScale = 1;
            PlayParticle(ParticleType.EnemyHit);
            SFXManager.instance.SFXPlay(SFXManager.SFXType.EnemyHit);

            col.GetComponent<EnemyStat>().EnemyFly();
        }
    }

    public void BossHit(EnemyStat enemyStat)
    {
        // The result picks the branch: true gives 5 more coins, sends the boss flying and returns
        // the ball at Bottom height; false picks a random height as for ordinary enemies and plays
        // the boss hit reaction.
        bool isCrack = enemyStat.BossHpDecrease();

        if (isCrack)
        {
            GameManager.instance.GetCoin(5);

            enemyStat.EnemyFly();

            perfectPos.y = -3.8f;
            silhouetteLocalPos.y = 0;
            if (tManager.kickJudge == TouchManager.KickJudge.PERFECT)
                perfectPos.y = Random.Range(-0.5f, -2f);
            else
                perfectPos.y = -3.8f;
            returnHeightType = ReturnHeightType.Bottom;
        }
        else
        {
            int _randomHeight = Random.Range(1, 4);

            switch (_randomHeight)
            {
                case 1:
                    perfectPos.y = -0.5f;
                    silhouetteLocalPos.y = 1.3f;
                    if (tManager.kickJudge == TouchManager.KickJudge.PERFECT)
                        perfectPos.y = Random.Range(-0.5f, -2f);
                    else
                        perfectPos.y = -2.5f;
                    returnHeightType = ReturnHeightType.Top;
                    break;
                case 2:
                    perfectPos.y = -2f;
                    silhouetteLocalPos.y = 0.5f;
                    if (tManager.kickJudge == TouchManager.KickJudge.PERFECT)
                        perfectPos.y = Random.Range(-0.5f, -2f);
                    else
                        perfectPos.y = -3.3f;
                    returnHeightType = ReturnHeightType.Middle;
                    break;
                case 3:
                    perfectPos.y = -3.8f;
                    silhouetteLocalPos.y = 0;
                    if (tManager.kickJudge == TouchManager.KickJudge.PERFECT)
                        perfectPos.y = Random.Range(-0.5f, -2f);
                    else
                        perfectPos.y = -3.8f;
                    returnHeightType = ReturnHeightType.Bottom;
                    break;
            }

            enemyStat.BossHit();
        }
        silhouetteObject.transform.localPosition = silhouetteLocalPos;

        float _ballSpeed = Random.Range(ballSpeedMin, ballSpeedMax);
        float _ballPositionX = transform.position.x;

        // Same five x zones and area speeds as for ordinary enemies.
        if (_ballPositionX < 0)
            _ballSpeed = area1Speed;
        else if (_ballPositionX < 2.2f)
            _ballSpeed = area2Speed;
        else if (_ballPositionX < 4.4f)
            _ballSpeed = area3Speed;
        else if (_ballPositionX < 6.6f)
            _ballSpeed = area4Speed;
        else
            _ballSpeed = area5Speed;

        spriteRenderer.sprite = idleSprite;

        bRigidbody.velocity = CalculateInverseTrajectoryVelocity(transform.position, perfectPos, new Vector2(0, -10), _ballSpeed);
        bRigidbody.gravityScale = 1;
        PlayParticle(ParticleType.EnemyHit);
        SFXManager.instance.SFXPlay(SFXManager.SFXType.EnemyHit);
    }

    /// <summary>
    /// Solves p = p0 + v·t + ½·g·t² for v, giving v = d/t − ½·g·t. Example: d = (−6, 2), t = 1, g =
    /// (0, −10) gives v = (−6, 7); after 1 s x has moved −6 and y 7 − 5 = 2.
    /// </summary>
    public Vector2 CalculateInverseTrajectoryVelocity(Vector3 initialPosition, Vector3 terminalPosition, Vector2 gravity, float arrivalTime)
    {
        // A time shorter than one physics step is raised to it, which keeps zero or negative times
        // from dividing by zero or flipping the solution.
        if (arrivalTime < Time.fixedDeltaTime)
        {
            arrivalTime = Time.fixedDeltaTime;
        }

        // Converting Vector3 to Vector2 drops z, so the solution lies only in the x-y plane.
        Vector2 displacement = terminalPosition - initialPosition;
        Vector2 velocity = displacement / arrivalTime - 0.5f * gravity * arrivalTime;
        return velocity;
    }

    public void PlayParticle(ParticleType pType)
    {
        switch (pType)
        {
            case ParticleType.ElectricityBall:
                // Play(true) also starts child particle systems.
                elecParticle.Play(true);
                break;
            case ParticleType.EnemyHit:
                hitParticle.Play(true);
                break;
        }
    }
}
