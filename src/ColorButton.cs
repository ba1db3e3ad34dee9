/*
 * UI for one colour entry: SetInfo shows the entry's colour and count, and id maps the button back
 * to its index in CanvasEdit's colours list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour {

    public int id;
    public Image ButtonImage;
    public GameObject ButtonRemove;
    public GameObject ButtonAdd;
    public Text NumberText;
    
    public GameObject MoreButton;
    public GameObject LessButton;

    public void SetInfo(ButtonColorOption.ColorInfo info)
    {
        ButtonImage.color = info.color;
        NumberText.text = string.Empty + info.amount;
    }
}
