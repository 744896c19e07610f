/*
 * Sets up the review prompt. It shows the money award and chooses between the review button and
 * the claim button from two Settings checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Review : MonoBehaviour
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

    public void LoadData()
    {
        thisUI.Find("window/award/num").GetComponent<Text>().text = GameDefine.reviewAwardMoney.ToString();
        // The review button is the default. Only a review with the award not yet claimed swaps in
        // the claim button. Once the award is claimed, the award line is hidden and the review
        // button stays.
        thisUI.Find("window/btn_review").gameObject.SetActive(true);
        thisUI.Find("window/btn_getaward").gameObject.SetActive(false);
        if (Settings.IsPlayerReview())
        {
            if (!Settings.IsPlayerGetReviewAward())
            {
                thisUI.Find("window/btn_review").gameObject.SetActive(false);
                thisUI.Find("window/btn_getaward").gameObject.SetActive(true);
            }
            else
            {
                thisUI.Find("window/award").gameObject.SetActive(false);
            }
        }


    }

    void DealWithData()
    {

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
