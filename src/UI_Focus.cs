/*
 * Opens its window by activating the root transform.
 */
using UnityEngine;

//关注公众号领取礼包码，输入框在window/InputField
public class UI_Focus : MonoBehaviour
{
    public Transform thisUI;

    public void OpenWindow()
    {
        thisUI.gameObject.SetActive(true);
    }
}
