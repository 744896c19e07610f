/*
 * Shows the claim button instead of the watch-ad button after an ad is watched or once purchase
 * index 5 is owned.
 */
using UnityEngine;

public class UI_Award : MonoBehaviour
{
    public Transform thisUI;

    //看完广告或已购免广告时可领取
    public void RefreshUI()
    {
        bool canGet = Settings.viewAD_Award == 1 || GameLogic.IsGoodBought(5);
        thisUI.Find("window/btn_viewad").gameObject.SetActive(!canGet);
        thisUI.Find("window/btn_getaward").gameObject.SetActive(canGet);
    }
}
