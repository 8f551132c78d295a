/*
 * Handles kick input and the ball physics it triggers: BallTouch reads timing flags set elsewhere,
 * scores the kick, and either dribbles the ball back up when no enemies remain or shoots it at
 * them. A running perfectCount, reset by any Good kick, picks the ball skill effect at thresholds
 * 5, 10, 15 and 20, driving the tint and the objects toggled by SetKickBallEffect and
 * SetHitBallEffect. Update keeps the kick-area marker at the ball's height and scales, fades and
 * spins it by the ball's horizontal distance. A miss or SetStumble ends the run by saving and
 * setting Time.timeScale to 0. StartGame must be called first; its first call only shows the
 * tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class TouchManager : MonoBehaviour {

	public static TouchManager instance;
	
	public enum KickJudge{GOOD, PERFECT};
	public KickJudge kickJudge;
	enum BallType{DribblePerfect, DribbleGood, ShootPerfect, ShootGood};
	public enum BallEffectType{FIRE, WIND, THUNDER, NONE, SLASH};
	Vector3 perfectPos = new Vector3(-4.74f, -3.8f, 0f);
	/// <summary>
	/// Scratch position reused by every kick branch: x is always reset to -5.5 and y clamped to the
	/// ball's height before the player is moved there.
	/// </summary>
	Vector3 playerPos = new Vector3(-6f, -3.1f, -1f);
	/// <summary>
	/// Only x is changed, in SetHitBallEffect.
	/// </summary>
	Vector3 thunderPos = new Vector3(0f,0f,0f);
	Color fireColor=new Color(0.9f, 0.4f, 0.4f, 1f);
	Color windColor=new Color(0.4f, 0.8f, 0.9f, 1f);
	Color thunderColor=new Color(0.8f, 0.8f, 0.5f, 1f);

	public Camera cam;

	public BallManager bManager;
	public ComboManager comboManager;
	public DirectionManager directionManager;

	public Animator bAnimator;
	public Rigidbody2D bRigidbody;
	public BoxCollider2D bBox;

	public PlayerManager pManager;
	public Animator pAnimator;
	public Animator recAnimator;
	public Animation bgAnimation;
	public Animation bgStartAnimation;

	//Kick Effect
	public GameObject dustObj;
	public Animator dustAnimator;

	//Game End Touch
	public GameObject BallTouchObj;

	/// <summary>
	/// Timing judgement flags written by other components; BallTouch tests them in the order
	/// perfect, good early or late, miss, so if several are set the first match wins.
	/// </summary>
	public bool isMiss;
	public bool isGoodEarly;
	public bool isGoodLate;
	public bool isPerfect;
	
	public GameObject kickArea;
	public Transform kickAreaSpriteTr;
	public SpriteRenderer kickAreaSprite;
	public SpriteRenderer kickAreaCircleSprite;

	//Skill Effect
	public GameObject fireBallObj;
	public GameObject birdBallObj;
	public GameObject windBallObj;
	public GameObject hurricaneObj;
	public GameObject thunderBallObj;
	public Animation thunderAnim;
	public GameObject slashBallObj;
	public Animation slashAnim;

	/// <summary>
	/// Cleared after every kick and at game start; BallTouch ignores input until it is set true
	/// again elsewhere.
	/// </summary>
	public bool isCanTouch;
	public bool isSucessKick;
	public bool isShoot;

	/// <summary>
	/// Length of the current perfect streak; maxPerfectCount keeps the highest value reached, both
	/// updated through PerfectPlus.
	/// </summary>
	public int perfectCount;
	public int maxPerfectCount;

	/// <summary>
	/// Holds the kick area's starting position from Start; Update only overwrites its y.
	/// </summary>
	Vector3 tempPos = Vector3.zero;
	Vector3 mousePos = Vector3.zero;


	StringBuilder sb;

	bool isGameStart;
	bool isGameEnd;

	public bool isAutoMode;
	/// <summary>
	/// StartGame sets this on its first call and then calls GLManager.SaveData.
	/// </summary>
	public bool isTutorial;

	void Awake(){

		instance=this;

	}

	void Start () {
	
		sb=new StringBuilder();
		tempPos = kickArea.transform.position;

	}

	/// <summary>
	/// With isTutorial false this only opens the tutorial popup and saves; the run begins on a
	/// later call.
	/// </summary>
	public void StartGame(){

		if(!isTutorial){
			isTutorial = true;
			PopupManager.instance.OpenPopup(PopupManager.PopupType.TUTORIAL);
			GLManager.SaveData();
		}
		else{

			//기타 스킬 부위&스피드 코스튬 장비 해제
			UIManager.instance.SetoffCostumeButton();
			//숏비디오 시작 연출
			if(UIManager.isEveryPlayOnOff){
				recAnimator.SetTrigger("RecordOn");
				EveryPlayManager.instance.StartEveryPlay();
			}

			UIManager.instance.CloseExpandMenu();

			BallTouchObj.SetActive(true);

			UIManager.instance.SetStartButtonInteractable(false);
			UIManager.instance.UIOff();
			UIManager.isFirstStart = false;
			isGameStart = true;
			
			pAnimator.SetTrigger("Run");
			bAnimator.SetTrigger("Perfect");
			
			// Opening lob uses the same (6, 5) velocity as a perfect dribble.
			bRigidbody.velocity = new Vector2(6f, 5f);
			
			// Friction is changed on the shared material, so every collider using it is affected;
			// disabling and re-enabling the collider makes the new value take effect, and the
			// coroutine later stops the forward roll.
			bBox.sharedMaterial.friction = 0.4f;
			bBox.enabled = false;
			bBox.enabled = true;
			StartCoroutine(CoCheckBallVelocityZero(0.5f));
			
			pAnimator.SetTrigger("Shoot");
			
			bgAnimation.Play();
			bgStartAnimation.Play();
			
			isCanTouch = false;
			
			EnemyManager.instance.StartStage();

		}

	}

	/// <summary>
	/// Rotation of the kick-area sprite in degrees, lowered by 1 per frame and wrapped back to 360,
	/// so spin speed follows the frame rate.
	/// </summary>
	float degree=360f;

	/// <summary>
	/// Grey level applied to both kick-area sprites; it is set from outside this class.
	/// </summary>
	public float silhouetteColor;

	void Update () {
	
		tempPos.y = bManager.transform.position.y;
		kickArea.transform.position = tempPos;
		kickAreaCircleSprite.color = new Color(silhouetteColor, silhouetteColor, silhouetteColor, 0.17f);

		float ballGap = bManager.transform.position.x - tempPos.x;

		// Inside 5 units the marker shrinks and brightens as the ball nears: gap 4 gives scale
		// 1.56 and alpha 0.34, gap 0 gives 1 and 0.5. A negative gap goes below scale 1 and above
		// alpha 0.5; from 5 on it is fixed at 1.7 and 0.2.
		if(ballGap < 5f){
		
			float spriteScale = ballGap * 0.14f + 1f;
			kickAreaSpriteTr.localScale = new Vector3(spriteScale, spriteScale, 1f);
			float spriteColor = 0.5f- ballGap * 0.04f;
			kickAreaSprite.color = new Color(silhouetteColor, silhouetteColor, silhouetteColor, spriteColor);

		}
		else{
			kickAreaSpriteTr.localScale = new Vector3(1.7f, 1.7f, 1f);
			kickAreaSprite.color = new Color(silhouetteColor, silhouetteColor, silhouetteColor, 0.2f);
		}

		kickAreaSpriteTr.eulerAngles = new Vector3(0f, 0f, degree);
		degree -=1f;

		if(degree <= 0)
			degree = 360;

	}

	//슈팅 또는 드리블 (난이도 적용될 것들은 반드시 이 함수에서 다룰 것)
	void BallControlMechanism(BallType bType){

		//스킬 사용 해금 퍼펙트 카운트 계산
		if(perfectCount >= 20){
			// On a dribble, tiers 10, 15 and 20 switch objects directly, each enabling its own and
			// hiding the tier below; 5 to 9 leaves everything unchanged and below 5 everything is
			// cleared and the tint reset to white.
			thunderBallObj.SetActive(true);
			windBallObj.SetActive(false);
			bManager.spriteRenderer.color=thunderColor;
		}
		else if(perfectCount >= 15){
			windBallObj.SetActive(true);
			fireBallObj.SetActive(false);
			bManager.spriteRenderer.color=windColor;
		}
		else if(perfectCount >= 10){
			fireBallObj.SetActive(true);
			slashBallObj.SetActive(false);
			bManager.spriteRenderer.color=fireColor;
		}
		else if(perfectCount >= 5){
			
		}
		else{
			
			SetKickBallEffect(BallEffectType.NONE);
			bManager.spriteRenderer.color = Color.white;
			
		}

		// A perfect dribble relaunches at (6, 5) and flags GameManager.isPerfect, a good one at
		// (8, 6) without it; both move the player beside the ball and block further touches.
		switch(bType){

		case BallType.DribblePerfect:

			PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DRIBBLE);
			
			GameManager.instance.isPerfect = true;
			
			//볼 콜라이더 초기화
			isSucessKick = true;
			
			// Restores the gravity that BallTouch set to 0 just before, so the dribbled ball arcs
			// back down.
			bRigidbody.gravityScale = 3f;
			bAnimator.enabled = true;
			bAnimator.Play("Idle");
			bAnimator.SetTrigger("Perfect");
			
			// The player never goes below y -3.1: a ball at -3.5 puts the player at -3.1, a ball
			// at -2.0 puts it at -2.0.
			if(bManager.transform.position.y > -3.1f)
				playerPos.y = bManager.transform.position.y;	
			else
				playerPos.y = -3.1f;

			playerPos.x = -5.5f;
				
			pManager.transform.transform.position = playerPos;

			bRigidbody.velocity = new Vector2(6f, 5f);
			
			bBox.sharedMaterial.friction = 0.4f;
			bBox.enabled = false;
			bBox.enabled = true;
			StartCoroutine(CoCheckBallVelocityZero(0.5f));

			pAnimator.SetTrigger("Shoot");
				
			isCanTouch = false;

		break;

		case BallType.DribbleGood:
			
			PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DRIBBLE);

			isSucessKick = true;
			
			bRigidbody.gravityScale = 3f;
			bAnimator.enabled = true;
			bAnimator.Play("Idle");
			bAnimator.SetTrigger("Perfect");
			
			if(bManager.transform.position.y > -3.1f)
				playerPos.y = bManager.transform.position.y;	
			else
				playerPos.y = -3.1f;
			
			playerPos.x = -5.5f;
			
			pManager.transform.transform.position = playerPos;
			
			bRigidbody.velocity = new Vector2(8f, 6f);
			
			bBox.sharedMaterial.friction = 0.4f;
			bBox.enabled = false;
			bBox.enabled = true;
			StartCoroutine(CoCheckBallVelocityZero(0.5f));
			
			pAnimator.SetTrigger("Shoot");
			
			isCanTouch = false;

		break;

		}

	}


	public void BallTouch(){
		
		if(!isCanTouch)
			return;

		// A negative enemy count is clamped so the greater-than-zero test below picks a dribble.
		if(GameManager.instance.enemyCount < 0)
			GameManager.instance.enemyCount = 0;

		if(isPerfect){

			// A perfect scores 1, extends the streak and shows it as the combo.
			GameManager.instance.RecordScore(1);

			pManager.kickType = PlayerManager.KickType.Perfect;
			kickJudge = KickJudge.PERFECT;

			PerfectPlus();
			comboManager.SetCombo(perfectCount);
			
			sb.Remove(0, sb.Length);

			//볼 콜라이더 초기화
			GameManager.instance.isPerfect = true;
			isSucessKick = true;

			// Gravity is off so a shot flies straight; the dribble branch turns it back on.
			bRigidbody.gravityScale = 0f;

			// Any remaining enemy means a shot, otherwise the ball is dribbled.
			if(GameManager.instance.enemyCount > 0)
				Shoot();
			else
				BallControlMechanism(BallType.DribblePerfect); //드리블 슈팅 분기처리
				
		}
		else if(isGoodEarly || isGoodLate){

			GameManager.instance.RecordScore(1);

			// A good kick still scores but breaks the streak, so the following shot gets no skill
			// effect.
			perfectCount=0;
			comboManager.SetCombo(perfectCount);

			pManager.kickType = PlayerManager.KickType.Good;
			kickJudge = KickJudge.GOOD;

			isSucessKick = true;

			bRigidbody.gravityScale = 0f;

			if(GameManager.instance.enemyCount > 0)
				Shoot();
			else
				BallControlMechanism(BallType.DribbleGood); //드리블 슈팅 분기처리

		}
		else if(isMiss){

			//볼 터치 못하게
			isGameEnd = true;
			// Ends the run; the player animator switches to unscaled time so the Miss animation
			// still plays after Time.timeScale is set to 0.
			BallTouchObj.SetActive(false);
			KillEffect();

			GameManager.instance.CheckBestScoreMove();
			directionManager.PlayDirection(DirectionManager.DirectionType.GAMEOVER);
			bgAnimation.Stop();
			pAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
			pAnimator.SetTrigger("Miss");

			PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD);
			PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD_FRONT);

			GLManager.SaveData();
			GLManager.SaveCostumeData();
			Time.timeScale=0;

		}

	}

	/// <summary>
	/// Fires the ball: speed 45 on a perfect, 30 on a good; the streak tier sets the effect and
	/// tint (20 thunder, 15 wind, 10 fire, 5 slash without a tint change, else none), then the boss
	/// branch or the height switch sets the velocity.
	/// </summary>
	void Shoot(){
		
		isShoot=true;
		PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.SHOOT);

		dustObj.SetActive(true);
		dustAnimator.SetTrigger("Dust");

		float kickSpeed=45;

		if(kickJudge == KickJudge.GOOD)
			kickSpeed = 30;

		//스킬 발동후 슈팅으로 넘어감
		if(perfectCount >= 20){
			SetKickBallEffect(BallEffectType.THUNDER);
			bManager.spriteRenderer.color=thunderColor;
		}
		else if(perfectCount >= 15){
			SetKickBallEffect(BallEffectType.WIND);
			bManager.spriteRenderer.color=windColor;
		}
		else if(perfectCount >= 10){
			SetKickBallEffect(BallEffectType.FIRE);
			bManager.spriteRenderer.color=fireColor;
		}
		else if(perfectCount >= 5){
			
			SetKickBallEffect(BallEffectType.SLASH);
			
		}
		else{
			
			SetKickBallEffect(BallEffectType.NONE);
			bManager.spriteRenderer.color = Color.white;
			
		}
		//스킬 발동부 끝나고 통상슛을 쏨
		isCanTouch = false;
		bAnimator.enabled = false;
		
		bManager.spriteRenderer.sprite = bManager.shootSprite;
			
		bManager.PlayParticle(BallManager.ParticleType.ElectricityBall);

		// Effects are already applied above; the boss shot only differs in speed.
		if(GameManager.instance.isBossAppear){
			ShootToBoss();
			return;
		}

		// All three height cases run the same code; vertical speed depends only on the clamped
		// player y: below -2.7 a volley at 3, below -1.6 a volley at -5, otherwise an overhead at
		// -15. Example: ball at y -2.0 on a perfect gives Volley and (45, -5).
		switch(bManager.returnHeightType){

		case BallManager.ReturnHeightType.Top:

			if(bManager.transform.position.y > -3.1f)
				playerPos.y = bManager.transform.position.y;	
			else
				playerPos.y = -3.1f;
			
			playerPos.x = -5.5f;
			
			pManager.transform.transform.position = playerPos;

			if(playerPos.y < -2.7){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, 3f);
			}
			else if(playerPos.y < -1.6f){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, -5f);
			}
			else{
				pAnimator.SetTrigger("Overhead");
				bRigidbody.velocity = new Vector2(kickSpeed, -15f);
			}

		break;

		case BallManager.ReturnHeightType.Middle:

			if(bManager.transform.position.y > -3.1f)
				playerPos.y = bManager.transform.position.y;	
			else
				playerPos.y = -3.1f;
			
			playerPos.x = -5.5f;

			pManager.transform.transform.position = playerPos;

			if(playerPos.y < -2.7){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, 3f);
			}
			else if(playerPos.y < -1.6f){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, -5f);
			}
			else{
				pAnimator.SetTrigger("Overhead");
				bRigidbody.velocity = new Vector2(kickSpeed, -15f);
			}
		break;

		case BallManager.ReturnHeightType.Bottom:

			if(bManager.transform.position.y > -3.1f)
				playerPos.y = bManager.transform.position.y;	
			else
				playerPos.y = -3.1f;
			
			playerPos.x = -5.5f;

			pManager.transform.transform.position = playerPos;

			if(playerPos.y < -2.7){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, 3f);
			}
			else if(playerPos.y < -1.6f){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, -5f);
			}
			else{
				pAnimator.SetTrigger("Overhead");
				bRigidbody.velocity = new Vector2(kickSpeed, -15f);
			}
			break;

		}

	}

	/// <summary>
	/// Uses the same positioning and height rule as Shoot, but a perfect kick is 35 instead of 45,
	/// while a good stays 30.
	/// </summary>
	void ShootToBoss(){

		float kickSpeed=35;
		
		if(kickJudge == KickJudge.GOOD)
			kickSpeed = 30;

		switch(bManager.returnHeightType){
			
		case BallManager.ReturnHeightType.Top:
			
			if(bManager.transform.position.y > -3.1f)
				playerPos.y = bManager.transform.position.y;	
			else
				playerPos.y = -3.1f;
			
			playerPos.x = -5.5f;
			
			pManager.transform.transform.position = playerPos;
			
			if(playerPos.y < -2.7){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, 3f);
			}
			else if(playerPos.y < -1.6f){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, -5f);
			}
			else{
				pAnimator.SetTrigger("Overhead");
				bRigidbody.velocity = new Vector2(kickSpeed, -15f);
			}
			
			break;
			
		case BallManager.ReturnHeightType.Middle:
			
			if(bManager.transform.position.y > -3.1f)
				playerPos.y = bManager.transform.position.y;	
			else
				playerPos.y = -3.1f;
			
			playerPos.x = -5.5f;
			
			pManager.transform.transform.position = playerPos;
			
			if(playerPos.y < -2.7){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, 3f);
			}
			else if(playerPos.y < -1.6f){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, -5f);
			}
			else{
				pAnimator.SetTrigger("Overhead");
				bRigidbody.velocity = new Vector2(kickSpeed, -15f);
			}
			break;
			
		case BallManager.ReturnHeightType.Bottom:
			
			if(bManager.transform.position.y > -3.1f)
				playerPos.y = bManager.transform.position.y;	
			else
				playerPos.y = -3.1f;
			
			playerPos.x = -5.5f;
			
			pManager.transform.transform.position = playerPos;
			
			if(playerPos.y < -2.7){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, 3f);
			}
			else if(playerPos.y < -1.6f){
				pAnimator.SetTrigger("Volley");
				bRigidbody.velocity = new Vector2(kickSpeed, -5f);
			}
			else{
				pAnimator.SetTrigger("Overhead");
				bRigidbody.velocity = new Vector2(kickSpeed, -15f);
			}
			break;
			
		}

	}


	/// <summary>
	/// Game-over for a stumble, matching the miss branch of BallTouch except for the Stumble
	/// trigger and the DEAD_BACK achievement.
	/// </summary>
	public void SetStumble(){

		isGameEnd = true;

		BallTouchObj.SetActive(false);
		KillEffect();

		GameManager.instance.CheckBestScoreMove();
		directionManager.PlayDirection(DirectionManager.DirectionType.GAMEOVER);

		pAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;

		bgAnimation.Stop();
		pAnimator.SetTrigger("Stumble");

		PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD);
		PlayGameCenter.instance.CheckAchieve(PlayGameCenter.CheckAchiveType.DEAD_BACK);

		GLManager.SaveData();
		GLManager.SaveCostumeData();

		Time.timeScale=0;

	}

	/// <summary>
	/// Waits delay seconds, then checks once per frame (a zero delay still yields a frame) until
	/// the ball's x speed is 2 or less; it then sets friction to 0, re-enables the collider and
	/// rolls the ball back at -3.5. The wait uses scaled time, so it stalls while timeScale is 0.
	/// </summary>
	IEnumerator CoCheckBallVelocityZero(float delay){
	
		yield return new WaitForSeconds(delay);

		if(bRigidbody.velocity.x <= 2f){
			bBox.sharedMaterial.friction = 0f;
			bBox.enabled = false;
			bBox.enabled = true;
			bRigidbody.velocity = new Vector2(-3.5f, 0f);
		}
		else{
			StartCoroutine(CoCheckBallVelocityZero(0f));
		}

	}

	public bool GetIsGameStart(){
	
		return isGameStart;

	}

	public bool IsGameEnd{

		get {return isGameEnd;}
		set {isGameEnd = value;}

	}

	/// <summary>
	/// Each tier enables its own objects and hides only the tier below it; NONE hides five objects
	/// but leaves birdBallObj as it is.
	/// </summary>
	public void SetKickBallEffect(BallEffectType eType){
	
		switch(eType){

		case BallEffectType.SLASH:
			
			slashBallObj.SetActive(true);
			slashAnim.Play();
			
			break;
		
		case BallEffectType.FIRE:
			
			SFXManager.instance.SFXPlay(SFXManager.SFXType.FireBall);

			slashBallObj.SetActive(false);
			birdBallObj.SetActive(true);
			fireBallObj.SetActive(true);

			break;

		case BallEffectType.WIND:

			SFXManager.instance.SFXPlay(SFXManager.SFXType.WindBall);

			fireBallObj.SetActive(false);
			windBallObj.SetActive(true);
			hurricaneObj.SetActive(true);
			
			break;

		case BallEffectType.THUNDER:

			windBallObj.SetActive(false);
			thunderBallObj.SetActive(true);

			break;

		case BallEffectType.NONE:

			fireBallObj.SetActive(false);
			windBallObj.SetActive(false);
			hurricaneObj.SetActive(false);
			thunderBallObj.SetActive(false);
			slashBallObj.SetActive(false);

			break;

		}

	}

	/// <summary>
	/// At 20 or more perfects, moves the thunder animation to the given local x and plays it with
	/// its sound; lower tiers only hide their travelling effect objects.
	/// </summary>
	public void SetHitBallEffect(float thunderX){

		if(perfectCount >= 20){
			thunderPos.x = thunderX;
			thunderAnim.transform.localPosition = thunderPos;
			thunderAnim.Play();

			SFXManager.instance.SFXPlay(SFXManager.SFXType.ThunerBall);
		}
		else if(perfectCount >= 15){
			hurricaneObj.SetActive(false);
		}
		else if(perfectCount >= 10){
			fireBallObj.SetActive(false);
			birdBallObj.SetActive(false);
		}
		else if(perfectCount >= 5){
			slashBallObj.SetActive(false);
		}
		else{
			fireBallObj.SetActive(false);
			windBallObj.SetActive(false);
			hurricaneObj.SetActive(false);
			thunderBallObj.SetActive(false);
			slashBallObj.SetActive(false);
		}

	}

	public void PerfectPlus(){
	
		perfectCount++;

		if(perfectCount > maxPerfectCount)
			maxPerfectCount = perfectCount;

	}

	/// <summary>
	/// Hides the combo effect, the slash object and the thunder animation's object; the other
	/// effect objects are left unchanged.
	/// </summary>
	void KillEffect(){
	
		comboManager.KillComboEffect();
		slashBallObj.SetActive(false);
		thunderAnim.gameObject.SetActive(false);

	}

}
