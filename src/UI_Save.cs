/*
 * Builds one row per save slot from PlayerPrefs values whose keys are formed from the slot index.
 * A slot marked "yes" shows its name, first stored power value, first learned skill of type 0 and
 * first stored scene, and shows a delete button. An empty slot shows a fixed label and hides those
 * parts. The grid is looked up on each call, and closing the window removes the cloned rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Save : MonoBehaviour
{
    public Transform thisUI;

    public void OpenWindow()
    {
        LoadData();
        thisUI.gameObject.SetActive(true);
    }

    public void CloseWindow()
    {
        thisUI.gameObject.SetActive(false);
        DealWithData();
    }

    void LoadData()
    {
        Transform grid = thisUI.Find("window/scroll/grid");
        // Slots run from 0 to MaxSaveIndex minus one, and each clone's ID is its slot number.
        for (int i = 0; i < GameDefine.MaxSaveIndex; i++)
        {
            Transform transform1 = Instantiate(grid.Find("child"));
            transform1.SetParent(grid, false);
            transform1.GetComponent<OptionData>().ID = i;
            transform1.gameObject.SetActive(true);

            bool isSkillShow = false;
            bool isPowerShow = false;
            bool isSceneShow = false;
            bool isDeleteShow = false;
            if (PlayerPrefs.GetString(string.Format("SaveIndex-{0}", i)) == "yes")
            {

                // Keys use the slot number, so slot 2 reads save2Name and save2Schools_Power.
                transform1.Find("name").GetComponent<Text>().text = PlayerPrefs.GetString($"save{i}Name");
                List<int> School_Power = new List<int>(PlayerPrefsX.GetIntArray($"save{i}Schools_Power"));
                transform1.Find("power/num").GetComponent<Text>().text = School_Power[0].ToString();

                int PlayerSceneIndex = PlayerPrefs.GetInt($"save{i}SceneIndex");

                //打印已掌握最高技能
                List<int> School_Skill = new List<int>(PlayerPrefsX.GetIntArray($"save{i}Skill_StudyLevel"));
                // Scans skills in config order and stops at the first one with a stored level
                // above zero and Type 0, so the lowest such index is shown. If none match, the
                // template's skill text stays.
                for (int j = 0; j < GameConfig.Skill.Type.Length; j++)
                {
                    if (School_Skill[j] > 0 && GameConfig.Skill.Type[j] == 0)
                    {
                        transform1.Find("skill").GetComponent<Text>().text = LanguageBase.GetString(GameConfig.Skill.NameId[j]);
                        break;
                    }
                }


                List<int> School_SceneId = new List<int>(PlayerPrefsX.GetIntArray($"save{i}Schools_SceneId"));
                // A first scene ID of -1 or lower leaves the scene text as cloned, but the scene
                // part is still shown.
                if (School_SceneId[0] > -1)
                {
                    transform1.Find("scene/text").GetComponent<Text>().text = LanguageBase.GetString(GameConfig.Scene.NameId[School_SceneId[0]]);
                }
                isDeleteShow = true;

                isSkillShow = true;
                isPowerShow = true;
                isSceneShow = true;

            }
            else
            {
                transform1.Find("name").GetComponent<Text>().text = LanguageBase.GetString(994);
            }
            // The four flags start false, so empty slots hide the details and the delete button.
            transform1.Find("skill").gameObject.SetActive(isSkillShow);
            transform1.Find("power").gameObject.SetActive(isPowerShow);
            transform1.Find("scene").gameObject.SetActive(isSceneShow);
            transform1.Find("btn_delete").gameObject.SetActive(isDeleteShow);
        }
    }

    void DealWithData()
    {
        Transform grid = thisUI.Find("window/scroll/grid");
        foreach (Transform transform in grid)
        {
            int ID = transform.GetComponent<OptionData>().ID;
            if (ID != -99)
            {
                Destroy(transform.gameObject);
            }
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
