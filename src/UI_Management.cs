/*
 * Shows the study panel only while a policy is being studied, together with its countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Management : MonoBehaviour
{
    public Transform thisUI;

    //正在研究的政策的剩余时间
    public void RefreshUI()
    {
        thisUI.Find("window/study").gameObject.SetActive(GameData.Management.StudyPolicyId > -1);
        // The time text is updated even while the panel is hidden.
        thisUI.Find("window/study/time").GetComponent<Text>().text = Base.GetCountdown(GameData.Management.StudyPolicyLeftTime);
    }
}
