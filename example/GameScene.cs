/*
 * Builds the "Game" scene entirely in code and starts it. Launch points persistentDataPath at a
 * folder and registers Build as the host's scene loader. It then calls LoadLevel, which destroys
 * unkept root objects, calls Build, and finally sends Awake to the new behaviours in creation
 * order. Build makes every object through New, adds components and assigns each script's public
 * fields directly. Objects meant to start hidden are created inactive. Creation order also decides
 * which match EngineHost.Find and FindComponent return, since both take the first live one.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the scene "Game" in code, as the editor's scene file would hold it,
/// with every object and component that the scripts' public fields name, wired as the Inspector
/// would, and loads it.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// One name per costume slot, eleven in all, matching the eleven lockers built in Build;
    /// costumeNames[i] names the animator controller of locker i.
    /// </summary>
    static readonly string[] costumeNames = { "Normal", "Germany", "Italy", "Brazil", "Cote", "Korea", "Argen", "Dort", "Inter", "Hyundai", "Mexico" };

    /// <summary>A launch of the app: the data folder holds the stored tables, one folder above persistentDataPath.</summary>
    public static void Launch(string dataFolder)
    {
        // Stored tables go in "files" under dataFolder; CreateDirectory leaves an existing folder
        // as it is.
        Application.persistentDataPath = Path.Combine(dataFolder, "files");
        Directory.CreateDirectory(Application.persistentDataPath);
        // This must be set before LoadLevel, whose EngineHost.LoadScene calls SceneLoader.
        EngineHost.SceneLoader = Build;
        // Build ignores the scene name it receives, so any name builds this scene.
        Application.LoadLevel("Game");
    }

    /// <summary>
    /// x and y are local to the parent, or world coordinates at the root; z is always 0.
    /// </summary>
    static GameObject New(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, string tag = "Untagged")
    {
        // The constructor adds the object to GameObject.all, so Find and FindComponent see it at
        // once.
        var go = new GameObject(name, parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.tag = tag;
        // Inactive objects still get Awake from EngineHost.LoadScene, but get no Start or Update
        // while they or a parent are inactive.
        go.SetActive(active);
        return go;
    }

    static T New<T>(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, string tag = "Untagged") where T : Component, new()
    {
        // During a scene load AddComponent only queues a new MonoBehaviour for Awake, so every
        // field Build assigns after this call is already set when Awake runs after Build returns.
        return New(name, parent, x, y, active, tag).AddComponent<T>();
    }

    static Text Label(string name, Transform parent)
    {
        return New<Text>(name, parent);
    }

    static PopupTextManager Popup(string name, Transform parent)
    {
        // The popup starts inactive, and its five labels are children named after it, e.g.
        // "ExitPopupTitle".
        var popup = New<PopupTextManager>(name, parent, active: false);
        popup.titleText = Label(name + "Title", popup.transform);
        popup.contentText = Label(name + "Content", popup.transform);
        popup.button1Text = Label(name + "Button1", popup.transform);
        popup.button2Text = Label(name + "Button2", popup.transform);
        popup.button3Text = Label(name + "Button3", popup.transform);
        return popup;
    }

    static UnScaledTimeParticle UnscaledParticle(string name)
    {
        var holder = New<UnScaledTimeParticle>(name);
        // Two child particle systems with a 2 s duration each, so their text shows "of 2.00 s".
        New<ParticleSystem>(name + "0", holder.transform).duration = 2f;
        New<ParticleSystem>(name + "1", holder.transform).duration = 2f;
        return holder;
    }

    static EnemyStat Enemy(string name, EnemyStat.EnemyType type, float y)
    {
        // Enemies start inactive at x = 14, to the right of the player at x = −12, tagged "Enemy"
        // and placed at their lane's height.
        var enemy = New<EnemyStat>(name, null, 14f, y, false, "Enemy");
        enemy.enemyType = type;
        // The animator and body are kept in the script's fields; the collider is only added and is
        // not referenced.
        enemy.animator = enemy.gameObject.AddComponent<Animator>();
        enemy.rigid = enemy.gameObject.AddComponent<Rigidbody2D>();
        enemy.gameObject.AddComponent<BoxCollider2D>();
        return enemy;
    }

    static EnemyStat[] Pool(string name, EnemyStat.EnemyType type, float y)
    {
        // Three enemies per lane, named after the pool with an index: "Bottom0", "Bottom1",
        // "Bottom2".
        return Enumerable.Range(0, 3).Select(i => Enemy(name + i, type, y)).ToArray();
    }

    static void Build(string sceneName)
    {
        // The camera and the costume shop wake first: CameraSize and GameManager use them in Awake.
        var cam = New<Camera>("MainCamera");
        // The camera object is created first of all, so CameraSize is the first behaviour to
        // receive Awake.
        cam.gameObject.AddComponent<CameraSize>();

        // The SDK components are children of SDKGroup and get no fields assigned here.
        var sdkGroup = New<SDKGroup>("SDKGroup");
        New<FacebookManager>("FacebookManager", sdkGroup.transform);
        New<PlayGameCenter>("PlayGameCenter", sdkGroup.transform);
        New<UnityAdsManager>("UnityAdsManager", sdkGroup.transform);
        New<PlayHavenManager>("PlayHavenManager", sdkGroup.transform);
        New<RatingManager>("RatingManager", sdkGroup.transform);
        New<UnityAnalyticsIntegration>("UnityAnalyticsIntegration", sdkGroup.transform);
        New<SDKManager>("SDKManager", sdkGroup.transform);

        // Player
        var player = New<PlayerManager>("Player", null, -12f, -3.1f);
        // The player stands at (−12, −3.1), and its Animator is shared with TouchManager,
        // GameManager, DirectionManager and the costume shop.
        var pAnimator = player.gameObject.AddComponent<Animator>();
        player.pAnimator = pAnimator;
        player.kickParticleGood = New<ParticleSystem>("KickParticleGood", player.transform);
        player.kickParticlePerfect = New<ParticleSystem>("KickParticlePerfect", player.transform);
        player.kickParticlePerfectMiddle = New<ParticleSystem>("KickParticlePerfectMiddle", player.transform);
        player.kickParticlePerfectTop = New<ParticleSystem>("KickParticlePerfectTop", player.transform);
        player.kickParticlePerfectText = New<ParticleSystem>("KickParticlePerfectText", player.transform);
        // transformParticleText is the transform of the perfect-text particle object, not a
        // separate object.
        player.transformParticleText = player.kickParticlePerfectText.transform;
        // Silhouette is a bare child offset 0.2 in x; the same object is given to the ball and to
        // DirectionManager.
        var silhouette = New("Silhouette", player.transform, 0.2f, 0f);

        // Ball
        var ball = New<BallManager>("Ball", null, -5f, -3.8f, true, "Ball");
        // The ball at (−5, −3.8), tagged "Ball", gets its Animator and Rigidbody2D through its own
        // fields; TouchManager receives the same instances.
        ball.bAnimator = ball.gameObject.AddComponent<Animator>();
        ball.bRigidbody = ball.gameObject.AddComponent<Rigidbody2D>();
        var bBox = ball.gameObject.AddComponent<BoxCollider2D>();
        // A material of its own makes the collider's text show the friction, 0.4 by default.
        bBox.sharedMaterial = new PhysicsMaterial2D();
        ball.spriteRenderer = ball.gameObject.AddComponent<SpriteRenderer>();
        ball.idleSprite = new Sprite("ball_idle");
        ball.shootSprite = new Sprite("ball_shoot");
        // The ball starts showing its idle sprite.
        ball.spriteRenderer.sprite = ball.idleSprite;
        ball.elecParticle = New<ParticleSystem>("ElecParticle", ball.transform);
        ball.hitParticle = New<ParticleSystem>("HitParticle", ball.transform);
        ball.silhouetteObject = silhouette;

        // Touch and kick
        var kickArea = New("KickArea", null, -4.74f, -3.8f);
        // KickArea at (−4.74, −3.8) lies just right of the ball at x = −5; its two sprite
        // renderers are children.
        var kickAreaSprite = New<SpriteRenderer>("KickAreaSprite", kickArea.transform);
        var kickAreaCircle = New<SpriteRenderer>("KickAreaCircle", kickArea.transform);
        // BallTouch starts inactive; its GameObject also goes to TouchManager and PopupManager.
        var ballTouch = New<KickTouchManager>("BallTouch", active: false);
        var tManager = New<TouchManager>("TouchManager");
        // Ball and TouchManager each hold a reference to the other, and TouchManager gets the very
        // instances built above, so a change through any reference is seen by all.
        ballTouch.tManager = tManager;
        ball.tManager = tManager;
        tManager.cam = cam;
        tManager.bManager = ball;
        tManager.bAnimator = ball.bAnimator;
        tManager.bRigidbody = ball.bRigidbody;
        tManager.bBox = bBox;
        tManager.pManager = player;
        tManager.pAnimator = pAnimator;
        tManager.BallTouchObj = ballTouch.gameObject;
        tManager.kickArea = kickArea;
        tManager.kickAreaSpriteTr = kickAreaSprite.transform;
        tManager.kickAreaSprite = kickAreaSprite;
        tManager.kickAreaCircleSprite = kickAreaCircle;
        // Dust hangs under the player and starts inactive; dustObj is the same object as the
        // animator's.
        tManager.dustAnimator = New<Animator>("Dust", player.transform, active: false);
        tManager.dustObj = tManager.dustAnimator.gameObject;
        // Effect objects are inactive children of the ball, so they follow it, since a child's
        // position is its parent's plus its local offset.
        tManager.fireBallObj = New("FireBall", ball.transform, active: false);
        tManager.birdBallObj = New("BirdBall", ball.transform, active: false);
        tManager.windBallObj = New("WindBall", ball.transform, active: false);
        tManager.hurricaneObj = New("Hurricane", ball.transform, active: false);
        tManager.thunderBallObj = New("ThunderBall", ball.transform, active: false);
        tManager.slashAnim = New<Animation>("SlashBall", ball.transform, active: false);
        tManager.slashBallObj = tManager.slashAnim.gameObject;
        // These three Animation objects sit at the root, apart from the ball and the player.
        tManager.thunderAnim = New<Animation>("Thunder");
        tManager.bgAnimation = New<Animation>("Background");
        tManager.bgStartAnimation = New<Animation>("BackgroundStart");

        // UI
        var canvas = New("Canvas");
        // Canvas is a plain root object that only parents the UI.
        var uiManager = New<UIManager>("UIManager");
        uiManager.coinText = Label("CoinText", canvas.transform);
        uiManager.startButton = New<Button>("StartButton", canvas.transform);
        // The start button is created non-interactable.
        uiManager.startButton.interactable = false;
        uiManager.costumeButtonObj = New("CostumeButton", canvas.transform);
        uiManager.costumeMarkObj = New("CostumeMark", uiManager.costumeButtonObj.transform, active: false);
        uiManager.expandMenuObj = New("ExpandMenu", canvas.transform, active: false);
        uiManager.uiAnimator = New<Animator>("UI", canvas.transform);
        uiManager.titleAnimator = New<Animator>("Title", canvas.transform);
        // TouchManager's Rec animator lives under the canvas.
        tManager.recAnimator = New<Animator>("Rec", canvas.transform);

        // Costume shop
        var costume = New<CostumeManager>("CostumeManager");
        // The shop popup starts inactive; its pages, dots, page buttons and coin text are children
        // of it.
        var shop = New("CostumePopup", canvas.transform, active: false);
        costume._costumePopupObj = shop;
        costume._nextPageObj = New("NextPage", shop.transform);
        costume._prevPageObj = New("PrevPage", shop.transform);
        costume._buyEffectImage = New<Image>("BuyEffect", shop.transform, active: false);
        costume._coinText = Label("CostumeCoinText", shop.transform);
        // Three pages and three page dots, indexed 0 to 2.
        costume._costumePageObjs = Enumerable.Range(0, 3).Select(i => New("CostumePage" + i, shop.transform)).ToArray();
        costume._pageDotObjs = Enumerable.Range(0, 3).Select(i => New("PageDot" + i, shop.transform)).ToArray();
        // Six parallel arrays of eleven, one entry per costume, filled by the loop below.
        costume._lockerObjs = new GameObject[11];
        costume._lockerDoorObjs = new GameObject[11];
        costume._flagsObjs = new GameObject[11];
        costume._costumeAnimators = new Animator[11];
        costume._priceTexts = new Text[11];
        costume._playerControllers = new RuntimeAnimatorController[11];
        for (int i = 0; i < 11; i++)
        {
            // Five lockers per page: i = 0–4 on page 0, 5–9 on page 1, and i = 10 alone on page 2.
            Transform page = costume._costumePageObjs[i < 5 ? 0 : i < 10 ? 1 : 2].transform;
            // x steps by 3 within a page: i = 7 gives 7 % 5 × 3 = 6.
            var locker = New("Locker" + i, page, i % 5 * 3f, 0f);
            costume._lockerObjs[i] = locker;
            costume._lockerDoorObjs[i] = New("LockerDoor" + i, locker.transform);
            costume._flagsObjs[i] = New("Flag" + i, locker.transform, active: false);
            costume._costumeAnimators[i] = New<Animator>("Costume" + i, locker.transform);
            costume._priceTexts[i] = Label("Price" + i, locker.transform);
            // Each controller is named from costumeNames, e.g. locker 0 gets "Normal" and locker
            // 10 gets "Mexico".
            costume._playerControllers[i] = new RuntimeAnimatorController(costumeNames[i]);
        }
        // The shop is given the player's own Animator.
        costume._playerAnimator = pAnimator;

        // Game manager
        var gameManager = New<GameManager>("GameManager");
        // GameManager gets the managers built above; the popup, direction and bonus managers are
        // assigned further down, still before any Awake runs.
        gameManager.uiManager = uiManager;
        gameManager.pManager = player;
        gameManager.bManager = ball;
        gameManager.tManager = tManager;
        gameManager.pAnimator = pAnimator;
        gameManager.scoreText = Label("ScoreText", canvas.transform);
        gameManager.bestScoreText = Label("BestScoreText", canvas.transform);
        // The best-score Animator sits on the best-score text's own object, as the credit Animator
        // does on the credit text.
        gameManager.bestScoreTextAnimator = gameManager.bestScoreText.gameObject.AddComponent<Animator>();
        gameManager.creditText = Label("CreditText", canvas.transform);
        gameManager.creditAnimator = gameManager.creditText.gameObject.AddComponent<Animator>();
        gameManager.medalAnimator = New<Animator>("Medal", canvas.transform);
        gameManager.facebookAnimator = New<Animator>("FacebookButton", canvas.transform);
        gameManager.everyPlayShareAnimator = New<Animator>("EveryPlayShare", canvas.transform);
        // Each unscaled particle is a holder with two child particle systems, as built by
        // UnscaledParticle.
        gameManager.renewUnScaledParticle = UnscaledParticle("RenewParticle");
        gameManager.pollenUnScaledParticle = UnscaledParticle("PollenParticle");

        // Popups
        var popupManager = New<PopupManager>("PopupManager");
        // PopupManager gets the same costume shop and BallTouch object as the other scripts.
        popupManager._costumeManager = costume;
        popupManager.ballTouchObj = ballTouch.gameObject;
        // Four popups, all children of the canvas and all inactive at first.
        popupManager.exitPopupTextManager = Popup("ExitPopup", canvas.transform);
        popupManager.ratingPopupTextManager = Popup("RatingPopup", canvas.transform);
        popupManager.tutorialPopupTextManager = Popup("TutorialPopup", canvas.transform);
        popupManager.gamecenterPopupTextManager = Popup("GameCenterPopup", canvas.transform);
        gameManager.popupManager = popupManager;

        // Intro and game over
        var direction = New<DirectionManager>("DirectionManager");
        // DirectionManager takes the player and ball objects themselves, not their scripts.
        direction.uiManager = uiManager;
        direction.player = player.gameObject;
        direction.ball = ball.gameObject;
        direction.silhouette = silhouette;
        // The door starts inactive at (−10, −3.1), between the player and the ball, and its three
        // intro enemies are inactive children of it.
        direction.doorAnim = New<Animation>("Door", null, -10f, -3.1f, false);
        var introBottom = New<Animator>("IntroBottom", direction.doorAnim.transform, active: false);
        var introMiddle = New<Animator>("IntroMiddle", direction.doorAnim.transform, active: false);
        var introTop = New<Animator>("IntroTop", direction.doorAnim.transform, active: false);
        // The enemys array holds the intro enemies in the order bottom, middle, top, the same
        // order as the three animator and body fields.
        direction.enemys = new[] { introBottom.gameObject, introMiddle.gameObject, introTop.gameObject };
        direction.bottomEnemyAnimator = introBottom;
        direction.middleEnemyAnimator = introMiddle;
        direction.topEnemyAnimator = introTop;
        // The intro enemies get bodies here; the lane enemies get theirs in Enemy.
        direction.bottomEnemyRigidbody = introBottom.gameObject.AddComponent<Rigidbody2D>();
        direction.middleEnemyRigidbody = introMiddle.gameObject.AddComponent<Rigidbody2D>();
        direction.topEnemyRigidbody = introTop.gameObject.AddComponent<Rigidbody2D>();
        direction.playerAnimator = pAnimator;
        // These are the same Animators as UIManager's, not copies.
        direction.uiAnimator = uiManager.uiAnimator;
        direction.titleAnimator = uiManager.titleAnimator;
        direction.gameoverAlpha = New<SpriteRenderer>("GameOverAlpha", canvas.transform);
        // Fully transparent black, so the game-over overlay starts invisible.
        direction.gameoverAlpha.color = new Color(0, 0, 0, 0);
        direction.sunlightTr = New("Sunlight", canvas.transform).transform;
        // Sunlight starts scaled to zero in x and y, so its text shows its scale.
        direction.sunlightTr.localScale = new Vector3(0, 0, 1);
        gameManager.directionManager = direction;
        // GameManager and TouchManager share one DirectionManager.
        tManager.directionManager = direction;

        // Bonus, coins and combo
        var bonusManager = New<BonusManager>("BonusManager");
        // Three bonus slots under the canvas, each with a hidden text child, "BonusText0" to
        // "BonusText2".
        bonusManager.bonusStats = Enumerable.Range(0, 3).Select(i =>
        {
            var bonus = New<BonusStat>("Bonus" + i, canvas.transform);
            bonus.bonusText = New<Text>("BonusText" + i, bonus.transform, active: false);
            return bonus;
        }).ToArray();
        gameManager.bonusManager = bonusManager;

        var coinAnim = New<CoinAnimManager>("CoinAnimManager");
        // Three coins at the root, each with an inactive image child whose object is also kept as
        // _coinObj.
        coinAnim._coinStats = Enumerable.Range(0, 3).Select(i =>
        {
            var coin = New<CoinStat>("Coin" + i);
            coin._coinAnimator = New<Animator>("CoinImage" + i, coin.transform, active: false);
            coin._coinObj = coin._coinAnimator.gameObject;
            return coin;
        }).ToArray();
        // _coinTr lists the coins' transforms in the same order as _coinStats.
        coinAnim._coinTr = coinAnim._coinStats.Select(c => c.transform).ToArray();

        var combo = New<ComboManager>("ComboManager");
        combo.comboAnim = New<Animation>("Combo", canvas.transform);
        combo.comboObj = combo.comboAnim.gameObject;
        combo.x = New<SpriteRenderer>("ComboX", combo.comboObj.transform);
        combo.num1 = New<SpriteRenderer>("ComboNum1", combo.comboObj.transform);
        combo.num2 = New<SpriteRenderer>("ComboNum2", combo.comboObj.transform);
        combo.spriteX = new Sprite("x");
        // numbers[d] is the sprite named for digit d, from "0" to "9".
        combo.numbers = Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString())).ToArray();
        tManager.comboManager = combo;

        // Enemies
        var enemyManager = New<EnemyManager>("EnemyManager");
        // Lane heights are −3.1, −2.2 and −1.3; the bottom lane matches the player's y.
        enemyManager.bottomEnemys = Pool("Bottom", EnemyStat.EnemyType.Bottom, -3.1f);
        enemyManager.middleEnemys = Pool("Middle", EnemyStat.EnemyType.Middle, -2.2f);
        enemyManager.topEnemys = Pool("Top", EnemyStat.EnemyType.Top, -1.3f);
        // The four bosses use the middle-lane height and are named after their type, e.g. "Boss1".
        enemyManager.bosses = new[] { EnemyStat.EnemyType.Boss1, EnemyStat.EnemyType.Boss2, EnemyStat.EnemyType.Boss3, EnemyStat.EnemyType.Boss4 }
            .Select(t => Enemy(t.ToString(), t, -2.2f)).ToArray();
        enemyManager.bossBackgroundSprite = New<SpriteRenderer>("BossBackground");
        // Transparent white, so the boss background starts invisible.
        enemyManager.bossBackgroundSprite.color = new Color(1, 1, 1, 0);
        enemyManager.bossBackgroundParticle = New<ParticleSystem>("BossBackgroundParticle");

        // Sound
        var bgm = New<BGMManager>("BGMManager");
        // Three audio sources are children of BGMManager; only the main one loops.
        bgm.audioSource = New<AudioSource>("BGM", bgm.transform);
        bgm.audioSource.loop = true;
        bgm.bossAudioSource = New<AudioSource>("BossBGM", bgm.transform);
        bgm.bossClearSource = New<AudioSource>("BossClear", bgm.transform);
        bgm.baceClip = new AudioClip("bace");
        bgm.firstIngameClip = new AudioClip("first_ingame");
        bgm.bossClip = new AudioClip("boss");
        bgm.gameoverClip = new AudioClip("gameover");
        bgm.bossClearClip = new AudioClip("boss_clear");
        // The boss sources are preloaded with their clips; the main source gets no clip here.
        bgm.bossAudioSource.clip = bgm.bossClip;
        bgm.bossClearSource.clip = bgm.bossClearClip;
        // GameManager gets the main music source, not the boss ones.
        gameManager.BGMSource = bgm.audioSource;

        var sfx = New<SFXManager>("SFXManager");
        sfx.aSource = sfx.gameObject.AddComponent<AudioSource>();
        // One clip per SFXType name, named after it; GetNames orders them by value, so with
        // default values clips[(int)t] is the clip named t.
        sfx.clips = System.Enum.GetNames(typeof(SFXManager.SFXType)).Select(n => new AudioClip(n)).ToArray();

        var everyPlay = New<EveryPlayManager>("EveryPlayManager");
        // EveryPlayManager's object is the share animator's object made for GameManager.
        everyPlay.everyPlayObj = gameManager.everyPlayShareAnimator.gameObject;

        // Trigger zones and the ground
        foreach (BallChecker.KickTiming timing in System.Enum.GetValues(typeof(BallChecker.KickTiming)))
        {
            // One trigger zone per KickTiming value, named after it, each at the origin with a
            // collider.
            var zone = New<BallChecker>(timing.ToString());
            zone.kickTiming = timing;
            zone.tManager = tManager;
            zone.gameObject.AddComponent<BoxCollider2D>();
        }
        // The enemy checkers get colliders but no fields.
        New<EnemyChecker>("EnemyChecker").gameObject.AddComponent<BoxCollider2D>();
        New<FlyEnemyChecker>("FlyEnemyChecker").gameObject.AddComponent<BoxCollider2D>();

        var backgroundChecker = New<BackgroundChecker>("BackgroundChecker");
        // Four more Animations, "Background0" to "Background3", separate from the "Background"
        // object at the root.
        backgroundChecker.bgAnimations = Enumerable.Range(0, 4).Select(i => New<Animation>("Background" + i)).ToArray();
        // BgEnd is a bare collider object tagged "BgEnd".
        New<BoxCollider2D>("BgEnd", null, 0, 0, true, "BgEnd");

        // The ground lies at y = −4.3, tagged "Ground"; its hit particle is a separate root object
        // at the same spot.
        var ground = New<GroundChecker>("Ground", null, 0f, -4.3f, true, "Ground");
        ground.gameObject.AddComponent<BoxCollider2D>();
        ground.touchManager = tManager;
        ground.groundHitParticle = New<ParticleSystem>("GroundHitParticle", null, 0f, -4.3f);
    }
}
