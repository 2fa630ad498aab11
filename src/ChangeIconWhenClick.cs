/*
 * Swaps an image to its on sprite when clicked, and Invoke swaps it back to the off sprite one
 * second later by method name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeIconWhenClick : MonoBehaviour {

    [SerializeField]
    private Sprite onIcon;
    [SerializeField]
    private Sprite offIcon;

    [SerializeField]
    private Image myImage;

    private void ChangeIconTurnOn()
    {
        myImage.sprite = onIcon;
    }

    private void ChangeIconTurnOff()
    {
        myImage.sprite = offIcon;
    }

    public void OnClick()
    {
        ChangeIconTurnOn();
        Invoke("ChangeIconTurnOff", 1f);
    }
}
