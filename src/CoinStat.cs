using UnityEngine;
using System.Collections;

/// <summary>
/// One coin animation; it is in use while the coin shows.
/// </summary>
public class CoinStat : MonoBehaviour
{
    public bool _isUse = false;
    public GameObject _coinObj;
    public Animator _coinAnimator;

    public void PlayCoinAnim()
    {
        _isUse = true;
        _coinObj.SetActive(true);
        _coinAnimator.SetTrigger("Coin");
        StartCoroutine(CoEndCoinAnim());
    }

    IEnumerator CoEndCoinAnim()
    {
        yield return new WaitForSeconds(1f);

        _coinObj.SetActive(false);
        _isUse = false;
    }
}
