/*
 * Shows the skill being studied and its countdown, and hides the panel while StudyAffairsId is -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Skill : MonoBehaviour
{
    public Transform thisUI;

    //正在修习的技能与剩余时间
    public void RefreshUI()
    {
        int id = GameData.Skill.StudyAffairsId;
        thisUI.Find("window/study").gameObject.SetActive(id > -1);
        // This guard is needed because NameId is indexed by the id, and -1 is not a valid index.
        if (id > -1)
        {
            thisUI.Find("window/study/name").GetComponent<Text>().text = LanguageBase.GetString(GameConfig.Skill.NameId[id]);
            thisUI.Find("window/study/time").GetComponent<Text>().text = Base.GetCountdown(GameData.Skill.StudyAffairsLeftTime);
        }
    }
}
