/*
 * Holds up to five Text labels that PopupManager fills with table text before showing a popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupTextManager : MonoBehaviour {

    public Text titleText;
    public Text contentText;
    public Text button1Text;
    public Text button2Text;
    public Text button3Text;

}
