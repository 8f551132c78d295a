using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One "+N" bonus label; it is in use while the label shows.
/// </summary>
public class BonusStat : MonoBehaviour
{
    public bool isUse = false;
    public Text bonusText;

    public void ShowBonus(int bonus)
    {
        isUse = true;
        bonusText.text = "+" + bonus;
        bonusText.gameObject.SetActive(true);
        StartCoroutine(CoHideBonus());
    }

    IEnumerator CoHideBonus()
    {
        yield return new WaitForSeconds(1f);

        bonusText.gameObject.SetActive(false);
        isUse = false;
    }
}
