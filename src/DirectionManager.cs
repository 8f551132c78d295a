/*
 * Plays the scripted scene sequences chosen through PlayDirection. The start sequence opens the
 * door, sends three enemies and the player running, then shows the ball, silhouette, UI and title.
 * The game-over sequence switches music, fades in a dark overlay and widens a sunlight object
 * before the rating and ad checks. The start sequence waits on scaled time, and the game-over
 * sequence waits on real time.
 */
using UnityEngine;
using System.Collections;

public class DirectionManager : MonoBehaviour {
	public enum DirectionType {
		START,
		GAMEOVER
	}
	
	public UIManager uiManager;
			
	public GameObject player, ball, silhouette;
	public Animation doorAnim;
	public GameObject[] enemys;
	public Animator bottomEnemyAnimator, middleEnemyAnimator, topEnemyAnimator, playerAnimator, uiAnimator, titleAnimator;
	public Rigidbody2D bottomEnemyRigidbody, middleEnemyRigidbody, topEnemyRigidbody;
	public SpriteRenderer gameoverAlpha;
	public Transform sunlightTr;
	
	private Vector3 tempPos;
	
    private Vector3 bottomEnemyStartPos = new Vector3(0.3f, 0, 0);
    private Vector3 middleEnemyStartPos = new Vector3(0.3f, -0.06f, -1);
    private Vector3 topEnemyStartPos = new Vector3(0.3f, 0.06f, -2);
    
    private Color tempColor = new Color(1,1,1,1);
    private Vector3 tempLocalScale = new Vector3(1,1,1);
	
	/// <summary>
	/// On a first start, the door is shown and the ball and silhouette stay hidden until the start
	/// sequence turns them on.
	/// </summary>
	private void Awake () {
		if (UIManager.isFirstStart) {
			doorAnim.gameObject.SetActive(true);
			
			ball.SetActive(false);
			silhouette.SetActive(false);
		}
	}
	
	public void PlayDirection (DirectionType dType) {
		switch (dType) {
			case DirectionType.START :
				StartCoroutine(CoPlayDirectionStart());
				break;
			case DirectionType.GAMEOVER :
				StartCoroutine(CoPlayDirectionGameOver());
				break;
		}
	}
	
	private IEnumerator CoPlayDirectionGameOver () {
		if (!UIManager.isEveryPlayOnOff)
		uiManager.CheckCostumeButton();
		
		//InHouse Ad 조건 검사
		if (PlayerPrefs.GetString("InHouseAd", "False").Equals("False")) {
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Startup);
			PlayerPrefs.SetString("InHouseAd", "True");
		}
		
		//BGM OFF
		BGMManager.instance.BGMStop();
		
		yield return StartCoroutine(WaitForRealSeconds(1f));
		
		//Gaveover BGM Play
		BGMManager.instance.BGMPlay(BGMManager.BGMType.GAMEOVER);
		
		tempColor = gameoverAlpha.color;
		
		//Gameover Effect
		while (tempColor.a < 0.7f) {
			tempColor.a += 0.1f;
			gameoverAlpha.color = tempColor;
			
			yield return StartCoroutine(WaitForRealSeconds(0.1f));
		}
		
		tempLocalScale = sunlightTr.localScale;
		
		// Grows only the x scale by 0.1 every 0.025 s until it reaches 1.
		while (tempLocalScale.x < 1f) {
			tempLocalScale.x += 0.1f;
			sunlightTr.localScale = tempLocalScale;
			
			yield return StartCoroutine(WaitForRealSeconds(0.025f));
		}
		
		RatingManager.instance.CheckRating();
		
		UnityAdsManager.instance.AdsCheck();
	}
	
	private IEnumerator CoPlayDirectionStart () {
		PlayerPrefs.SetString("InHouseAd", "False");
	
		yield return new WaitForSeconds(1f);
		
		doorAnim.Play();
		
		SFXManager.instance.SFXPlay (SFXManager.SFXType.DoorFly);
		
		yield return new WaitForSeconds(0.5f);
		
		for (int i = 0; i < enemys.Length; i++) {
			enemys[i].SetActive(true);
		}
		
		middleEnemyAnimator.SetTrigger("MiddleRun");
		// Each enemy is reset to a fixed local start position before its velocity is set, with a
		// slightly different depth for each so they layer.
		enemys[1].transform.localPosition = middleEnemyStartPos;
		middleEnemyRigidbody.velocity = new Vector2(8.0f, 0.0f);
		
		yield return new WaitForSeconds(0.3f);
		
		bottomEnemyAnimator.SetTrigger("BottomRun");
		enemys[0].transform.localPosition = bottomEnemyStartPos;
		bottomEnemyRigidbody.velocity = new Vector2(7.0f, 0.0f);
		
		yield return new WaitForSeconds(0.2f);
		
		topEnemyAnimator.SetTrigger("TopRun");
		enemys[2].transform.localPosition = topEnemyStartPos;
		topEnemyRigidbody.velocity = new Vector2(9.0f, 0.0f);
		
		playerAnimator.SetTrigger("Run");
		
		float t = 0.0f;
        float rate = 1f;
        Vector3 startPos = player.transform.position;
        Vector3 endPos = startPos;

        endPos.x = -6f;

        // t grows by frame time, so the player reaches x = -6 after about one second; Lerp clamps
        // t, so a last step past 1 does not overshoot.
        while (t < 1f) {
            t += Time.deltaTime * rate;
            tempPos = Vector3.Lerp(startPos, endPos, t);
            player.transform.position = tempPos;
            
            yield return null;    
        }
        
        playerAnimator.SetTrigger("Idle");
	    
	    ball.SetActive(true);
		silhouette.SetActive(true);
		uiAnimator.SetTrigger("UIOn");
		titleAnimator.SetTrigger("TitleOn");
		
		uiManager.CheckCostumeButton();
		// The start button becomes usable only once the whole sequence has finished.
		uiManager.SetStartButtonInteractable(true);
	}
	
	private IEnumerator WaitForRealSeconds (float time) {
 		float start = Time.realtimeSinceStartup;

 		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
 		}
	}
}
