using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 메인 UI 매니저
/// </summary>
/// <remarks>
/// Coin label, start button, costume-shop button and expand menu of the title screen; the sound
/// and Everyplay settings and the first-start flag are static, so they outlive a scene reload.
/// </remarks>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;                   //UI매니저 싱글톤 객체
    public static bool isFirstStart = true;             //앱 실행 후 첫 게임 전까지 true
    public static bool isSoundOnOff = true;             //사운드 On/Off
    public static bool isEveryPlayOnOff = true;         //에브리플레이 녹화 On/Off

    public Text coinText;
    public Button startButton;
    public GameObject costumeButtonObj;
    public GameObject costumeMarkObj;                   //코인이 의상 가격 이상일 때 켜지는 표시
    public GameObject expandMenuObj;
    public Animator uiAnimator;
    public Animator titleAnimator;

    private void Awake()
    {
        //싱글톤 할당
        instance = this;
    }

    public void InitializeSoundOnOff(string onOff)
    {
        switch (onOff)
        {
            case "On":
                isSoundOnOff = true;
                break;
            case "Off":
                isSoundOnOff = false;
                break;
        }
    }

    public void InitializeEveryPlayOnOff(string onOff)
    {
        switch (onOff)
        {
            case "On":
                isEveryPlayOnOff = true;
                break;
            case "Off":
                isEveryPlayOnOff = false;
                break;
        }
    }

    public void SetCoinText(int coin)
    {
        coinText.text = coin.ToString();
    }

    public void SetStartButtonInteractable(bool isInteractable)
    {
        startButton.interactable = isInteractable;
    }

    // The counterpart of the "UIOn" and "TitleOn" triggers of the intro.
    public void UIOff()
    {
        uiAnimator.SetTrigger("UIOff");
        titleAnimator.SetTrigger("TitleOff");
    }

    public void CheckCostumeButton()
    {
        costumeButtonObj.SetActive(true);
        costumeMarkObj.SetActive(GameManager.instance.coin >= CostumeManager._instance._price);
    }

    public void SetoffCostumeButton()
    {
        costumeButtonObj.SetActive(false);
    }

    public bool CheckExpandMenu()
    {
        return expandMenuObj.activeSelf;
    }

    public void CloseExpandMenu()
    {
        expandMenuObj.SetActive(false);
    }
}
