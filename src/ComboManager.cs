/*
 * Shows the combo count as an "x" sprite followed by one or two digit sprites, replays the combo
 * animation on request, and can deactivate the whole combo object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboManager : MonoBehaviour {
	public GameObject comboObj;
	public SpriteRenderer x, num1, num2;
	public Sprite spriteX;
	public Sprite[] numbers;
	public Animation comboAnim;
	
	private int tenCount, oneCount;
	public void SetCombo (int combo) {
		if (combo < 2) {
			x.sprite = null;
			num1.sprite = null;
			num2.sprite = null;
		} else if (combo < 10) {
			x.sprite = spriteX;
			num1.sprite = numbers[combo];
			num2.sprite = null;
		} else if (combo < 100) {
			tenCount = combo / 10;
			oneCount = combo % 10;
			
			x.sprite = spriteX;
			num1.sprite = numbers[tenCount];
			num2.sprite = numbers[oneCount];
		}
	}
	
	public void PlayComboAnim () {
		comboAnim.Play();
	}
	
	public void KillComboEffect () {
		comboObj.SetActive(false);
	}
}
