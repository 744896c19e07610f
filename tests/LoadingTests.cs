/*
 * Drives the loading scene through its platform callbacks and timed waits, then checks the saved
 * preferences and which scene becomes active. The first test checks that the state values are
 * stored before the first-run defaults. It then checks that the defaults are written and the start
 * scene loads one second later. The second test checks that a "DearPlayer" flag skips both the
 * defaults and the start scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoadingTests : GameTest
{
    [Fact]
    public void FirstRunStoresThePlatformStatesThenWritesDefaultsAndLoadsStart()
    {
        Run("Loading GetChannel 4399", "Loading GetADState 1", "Loading GetBossState 0", "Loading GetPayDiscountState 1", "wait 3");
        Assert.Equal(new[] { "4399", "1", "0", "1" }, new[] { "Channel", "ADState", "BossState", "PayDiscount" }.Select(k => PlayerPrefs.GetString("Dea_Xianxia_" + k)));
        // After three seconds only the four prefixed state keys are set; no first-run default
        // exists yet.
        Assert.Equal("", PlayerPrefs.GetString("SoundOn"));

        Run("wait 1");
        Assert.All(new[] { "SoundOn", "MusicOn", "AutoSaveOn" }, k => Assert.Equal("yes", PlayerPrefs.GetString(k)));
        Assert.All(new[] { "SaveIndex-0", "SaveIndex-1", "SaveIndex-2" }, k => Assert.Equal("no", PlayerPrefs.GetString(k)));
        Assert.Equal("start", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ADearPlayerGoesStraightToTheGame()
    {
        PlayerPrefs.SetString("DearPlayer", "yes");
        Run("wait 4");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        // The default slot flags stay unwritten on this route.
        Assert.Equal("", PlayerPrefs.GetString("SaveIndex-0"));
    }
}
