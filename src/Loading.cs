/*
 * Waits 3.5 seconds, then loads scene 2 for returning players, or writes default settings and
 * loads scene 1 for new ones; its other methods store the channel, ad, boss and pay-discount
 * states they receive in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    void Start()
    {
        Invoke("EnterGame", 3.5f);
    }

    public void EnterGame()
    {
        // A returning player is recognised by the "DearPlayer" pref being "yes", which this class
        // never sets.
        if (PlayerPrefs.GetString("DearPlayer") == "yes")
        {
            SceneManager.LoadSceneAsync(2);
        }
        else
        {
            //默认设置
            PlayerPrefs.SetString("SoundOn", "yes");
            PlayerPrefs.SetString("MusicOn", "yes");
            PlayerPrefs.SetString("AutoSaveOn", "yes");

            //默认初始时，点击进入游戏时，未知状态的存档位
            PlayerPrefs.SetString("SaveIndex-0", "no");
            PlayerPrefs.SetString("SaveIndex-1", "no");
            PlayerPrefs.SetString("SaveIndex-2", "no");

            SceneManager.LoadSceneAsync(1);
        }
    }

    public void GetChannel(string channel)
    {
        Debug.Log("==========Channel: " + channel);

        PlayerPrefs.SetString("Dea_Xianxia_Channel", channel);
    }

    public void GetADState(string state)
    {
        Debug.Log("==========ADState: " + state);

        PlayerPrefs.SetString("Dea_Xianxia_ADState", state);
    }

    public void GetBossState(string state)
    {
        Debug.Log("==========BossState: " + state);

        PlayerPrefs.SetString("Dea_Xianxia_BossState", state);
    }

    public void GetPayDiscountState(string state)
    {
        Debug.Log("==========PayDiscountState: " + state);

        // AndroidPay.ClickToPay applies the discount only when this stored value is "1".
        PlayerPrefs.SetString("Dea_Xianxia_PayDiscount", state);
    }

    void Update()
    {
    }
}
