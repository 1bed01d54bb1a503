/*
 * Drives the menu scene by building it with Program.Open and feeding text commands to Program.Run,
 * then checks the scene objects, saved PlayerPrefs values and console log that result. Each test
 * starts from the state the constructor resets: an empty save, no paid store products, the Android
 * platform and a fresh console capture. Helpers look scene objects up by name, and an object
 * counts as shown only when GameObject.Find returns it. Parallel runs are turned off for the
 * assembly because all tests share this static state. Calling Program.Open again inside a test
 * rebuilds the scene while keeping the save, which is how restarts are checked.
 */
using System;
using System.IO;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the menu scene that the start builds, with the start's commands, from an empty save.
public class MenuTests
{
    /// <summary>
    /// Collects everything the game writes to the console during one test, so log lines such as
    /// ads, sounds and scene loads can be asserted.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one.
    /// </summary>
    public MenuTests()
    {
        PlayerPrefs.DeleteAll();
        // Clearing the paid products keeps a purchase made paid in an earlier test from succeeding
        // in the next one.
        UM_InAppPurchaseManager.Client.Paid.Clear();
        // Android is the default platform; tests that need iPhone behaviour switch it themselves
        // and then reopen the scene or press a button again.
        Application.platform = RuntimePlatform.Android;
        // Redirecting per test means Said holds only this test's output.
        Console.SetOut(output);
    }

    /// <summary>
    /// Commands run in the order given, such as "click Name", "pick Dropdown index" or "wait
    /// seconds".
    /// </summary>
    static void Run(params string[] commands)
    {
        foreach (var command in commands) Program.Run(command);
    }

    string Said => output.ToString();

    /// <summary>
    /// Throws if the object is not found, so call it only for objects expected to be shown.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static bool Shown(string name) => GameObject.Find(name) != null;
    static string TextIn(string name, string child) => GenericFunctionsScript.FindChild(GameObject.Find(name), child).GetComponent<Text>().text;
    /// <summary>
    /// Reads the active flag of a mark child such as Completed, NotCompleted or Locked under a
    /// level button.
    /// </summary>
    static bool Marked(string level, string mark) => GenericFunctionsScript.FindChild(GameObject.Find(level), mark).activeSelf;

    [Fact]
    public void StartShowsTheMenuCashSpinsAndMusic()
    {
        PlayerPrefs.SetInt("Money", 1500000);
        FortuneWheelManager.DailyUsageAmount = 3;
        Program.Open();
        Assert.True(Shown("MenuPanel") && Shown("Header") && Shown("Car1"));
        Assert.False(Shown("LevelsPanel") || Shown("FortunaWheel") || Shown("DeviceLowPanel"));
        // The start formats 1500000 with dot separators as 1.500.000.
        Assert.Equal("1.500.000", Get<Text>("PlayerCash").text);
        Assert.Equal("3", Get<Text>("BonusMoneyCount").text);
        Assert.True(Get<AudioSource>("BackgroundMusic").isPlaying);
        Assert.Equal(0.8f, Get<AudioSource>("BackgroundMusic").volume);
    }

    [Fact]
    public void PanelsSwitchHideTheHeaderInMarketAndSettingsAndShowAnInterstitialEverySecondLevelsVisit()
    {
        Program.Open();
        Run("click BtnMarket");
        Assert.True(Shown("MarketPanel") && !Shown("Header") && !Shown("MenuPanel"));
        Run("click BtnMenu", "click BtnSettings");
        Assert.True(Shown("SettingsPanel") && !Shown("Header"));
        Run("click BtnMenu");
        Assert.True(Shown("MenuPanel") && Shown("Header") && !Shown("SettingsPanel"));
        Run("click BtnLevels", "click BtnMenu", "click BtnLevels");
        Assert.True(Shown("LevelsPanel"));
        // Splitting on the ad line gives one more part than there are ads, so 2 means exactly one
        // interstitial across two visits to the levels panel.
        Assert.Equal(2, Said.Split("Interstitial ad shown").Length);
    }

    [Fact]
    public void NoAdShowsWhenAdsAreOff()
    {
        PlayerPrefs.SetInt("AdDisabled", 1);
        Program.Open();
        Run("click BtnLevels", "click BtnMenu", "click BtnLevels", "click BtnMenu", "click BtnMarket", "click BtnWatchVideo");
        Assert.DoesNotContain("ad shown", Said);
        // With ads off the rewarded video pays nothing, so money stays at 0.
        Assert.Equal(0, Player.Instance.Money);
    }

    [Fact]
    public void LevelButtonsFollowTheLastLevelAndOpenCarSelectForTheirLevel()
    {
        // With last level 2, level 1 shows as completed, level 2 as open but not completed, and
        // level 3 as locked.
        PlayerPrefs.SetInt("LastLevel", 2);
        Program.Open();
        Run("click BtnLevels");
        Assert.Equal("3", TextIn("Level3", "Text"));
        Assert.True(Marked("Level1", "Completed") && !Marked("Level1", "Locked"));
        Assert.True(Marked("Level2", "NotCompleted") && !Marked("Level2", "Completed") && !Marked("Level2", "Locked"));
        Assert.True(Marked("Level3", "Locked") && !Marked("Level3", "NotCompleted"));
        Assert.False(Get<Button>("Level3").interactable);
        // Clicking the locked, non-interactable level 3 leaves the levels panel in place.
        Run("click Level3");
        Assert.True(Shown("LevelsPanel"));
        Run("click Level2");
        Assert.True(Shown("CarSelectPanel"));
        Assert.Equal((2, 0), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("freeMode")));
    }

    [Fact]
    public void FreeModeAndPracticeOpenCarSelectWithTheirModesSaved()
    {
        Program.Open();
        Run("click BtnCarSelectionPractice");
        Assert.True(Shown("CarSelectPanel"));
        // Practice saves both freeMode and practice as 1, and plain car selection then resets
        // practice to 0 while keeping freeMode 1.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("freeMode"), PlayerPrefs.GetInt("practice")));
        Run("click BtnMenu", "click BtnCarSelection");
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("freeMode"), PlayerPrefs.GetInt("practice")));
    }

    [Fact]
    public void BrowsingCarsWrapsRoundAndShowsTheChosenCar()
    {
        Program.Open();
        // Going back from Car1 wraps to Car3, the last of the three cars, and going forward from
        // Car3 wraps back to Car1.
        Run("click BtnCarSelection", "click BtnPrevCar");
        Assert.True(Shown("Car3") && !Shown("Car1"));
        Assert.Equal("Car3", Get<bl_CameraOrbit>("Orbit").Target.name);
        Assert.Equal("Supercar", Get<Text>("TextCarName").text);
        Assert.Equal((220f, 90f, 95f), (Get<Slider>("SliderCarSpeed").value, Get<Slider>("SliderCarBrake").value, Get<Slider>("SliderCarAccel").value));
        Assert.Equal(("50.000$", "5.000$"), (Get<Text>("CarPrice").text, Get<Text>("CarTurboPrice").text));
        Assert.True(Shown("BtnBuy") && !Shown("BtnSelect"));
        Run("click BtnNextCar");
        Assert.True(Shown("Car1") && !Shown("Car3"));
        Assert.Equal("Coupe", Get<Text>("TextCarName").text);
        Assert.True(Shown("BtnSelect") && !Shown("BtnBuy"));
        // Once all cars are unlocked, Car2 offers Select with no Buy or turbo button.
        Player.SetUnlockAllCars(true);
        Run("click BtnNextCar");
        Assert.True(Shown("BtnSelect") && !Shown("BtnBuy") && !Shown("BtnBuyTurbo"));
    }

    [Fact]
    public void BuyingACarAndATurboTakesThePriceOrPlaysNoCoin()
    {
        // With 2000, the turbo for the unowned Car2 plays NoCoin; buying the car leaves 1000, so
        // it costs 1000.
        PlayerPrefs.SetInt("Money", 2000);
        Program.Open();
        Run("click BtnCarSelection", "click BtnNextCar", "click BtnBuyTurbo");
        Assert.Contains("Playing NoCoin", Said);
        Run("click BtnBuy");
        Assert.Equal("1.000", Get<Text>("PlayerCash").text);
        Assert.Equal(new[] { "Car2" }, Player.Instance.Cars);
        Assert.True(Shown("BtnSelect") && !Shown("BtnBuy"));
        // Setting the saved money to 1500 makes the turbo purchase drain it to 0.
        PlayerPrefs.SetInt("Money", 1500);
        Run("click BtnBuyTurbo");
        Assert.Equal(0, Player.Instance.Money);
        Assert.Equal(new[] { "Car2" }, Player.Instance.CarsHasTurbo);
        Assert.False(Shown("BtnBuyTurbo"));
        // Clearing the capture makes the next NoCoin check belong only to the Car3 purchase, whose
        // 50.000$ price is above the 0 left.
        output.GetStringBuilder().Clear();
        Run("click BtnNextCar", "click BtnBuy");
        Assert.Contains("Playing NoCoin", Said);
        Assert.True(Shown("BtnBuy") && !Shown("BtnSelect"));
    }

    [Fact]
    public void SelectSavesTheCarStopsTheMusicAndLoadsTheRace()
    {
        // Car2 is owned from the save, so its Select saves index 1 and loads the race scene.
        PlayerPrefs.SetString("Cars", "Car2");
        Program.Open();
        var music = Get<AudioSource>("BackgroundMusic");
        Run("click BtnCarSelection", "click BtnNextCar", "click BtnSelect");
        Assert.Contains("Scene Game loaded", Said);
        Assert.Equal(1, PlayerPrefs.GetInt("selectedCar"));
        Assert.False(music.isPlaying);
        Assert.False(Shown("CarSelectPanel"));
        // Reopening and going through practice makes Select load the practice scene.
        Program.Open();
        Run("click BtnMenu", "click BtnCarSelectionPractice", "click BtnSelect");
        Assert.Contains("Scene LevelPractice loaded", Said);
    }

    [Fact]
    public void WheelAndFreeRewardOpenAndCloseTheRewardTwoSecondsLater()
    {
        Program.Open();
        var music = Get<AudioSource>("BackgroundMusic");
        // Opening the wheel lowers the music from 0.8 to 0.1, and closing it restores 0.8.
        Run("click BtnOpenFortunaWheel");
        Assert.True(Shown("FortunaWheel"));
        Assert.Equal(0.1f, music.volume);
        Run("click BtnCloseFortunaWheel");
        Assert.False(Shown("FortunaWheel"));
        Assert.Equal(0.8f, music.volume);
        // The free reward appears only after 2 seconds in total: after 1.5 it is still hidden, and
        // 0.5 more shows it and hides the wheel.
        Run("click BtnOpenFortunaWheel", "click BtnOpenFreeReward", "wait 1.5");
        Assert.False(Shown("FreeRewardPanel"));
        Run("wait 0.5");
        Assert.True(Shown("FreeRewardPanel") && !Shown("FortunaWheel"));
        Run("click BtnCloseFreeReward");
        Assert.False(Shown("FreeRewardPanel"));
        Assert.Equal(0.8f, music.volume);
    }

    [Fact]
    public void RewardedVideosAddMoneyOrAWheelSpin()
    {
        Program.Open();
        // Two rewarded videos together bring the cash from 0 to 1.000 and play the coin sound.
        Run("click BtnMarket", "click BtnWatchVideo", "click BtnWatchVideo");
        Assert.Equal("1.000", Scripts.uiManager.PlayerCashTexts[0].text);
        Assert.Contains("Playing CoinSound", Said);
        // Waiting 2 seconds lets the free reward panel appear; its video adds one wheel spin and
        // returns to the wheel.
        Run("click BtnMenu", "click BtnOpenFortunaWheel", "click BtnOpenFreeReward", "wait 2", "click BtnWatchVideoEarnWheel");
        Assert.Equal("1", Get<Text>("BonusMoneyCount").text);
        Assert.True(Shown("FortunaWheel") && !Shown("FreeRewardPanel"));
    }

    // The only test that uses the game service, which stays connected once it is.
    [Fact]
    public void GameServiceConnectsShowsThePlatformsBoardAndKeepsTheBestScore()
    {
        Program.Open();
        Run("click BtnGameCenter");
        Assert.Equal(UM_ConnectionState.CONNECTED, Singleton<UM_GameServiceManager>.Instance.ConnectionSate);
        Run("click BtnBestScores");
        Assert.Contains("Leaderboard android_best_scores, best score: 0", Said);
        // Only the 300 is reported as a new high score; the lower 200 that follows prints no such
        // line.
        Scripts.adManager.LeaderBoardAddScore(300);
        Scripts.adManager.LeaderBoardAddScore(200);
        Assert.EndsWith("new player high score: 300" + Environment.NewLine, Said);
        // The leaderboard id follows the platform, switching from the android to the ios board.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Run("click BtnBestScores");
        Assert.Contains("Leaderboard ios_best_scores, best score: 0", Said);
    }

    [Fact]
    public void StoreShowsPricesAnswersAPurchaseAFrameLaterAndRestoresWhatWasBought()
    {
        Program.Open();
        Run("click BtnMarket");
        Assert.Equal("$0.99", TextIn("BuyMoney100k", "Price"));
        Run("click BuyMoney100k");
        Assert.Equal("Start purchasing Money100k product", Get<Text>("InfoText").text);
        // Waiting 0 advances one frame, when the store answers; the product is not paid, so it
        // fails and money stays 0.
        Run("wait 0");
        Assert.Equal("Product Money100k purchase Failed", Get<Text>("InfoText").text);
        Assert.Equal(0, Player.Instance.Money);
        UM_InAppPurchaseManager.Client.Paid.Add("Money1m");
        Run("click BtnNext", "click BuyMoney1m", "wait 0");
        Assert.Equal(1500000, Player.Instance.Money);
        Assert.Equal("$9.99", TextIn("BuyUnlockAllCars", "Price"));
        // A product already paid is restored on click without waiting for a frame.
        UM_InAppPurchaseManager.Client.Paid.Add("UnlockAllCars");
        Run("click BuyUnlockAllCars");
        Assert.Equal("Products are restored", Get<Text>("InfoText").text);
        Assert.True(Player.Instance.UnlockedAllCars);
        // With the store disconnected, a purchase only reports a connection problem.
        UM_InAppPurchaseManager.Client.IsConnected = false;
        Run("click BuyUnlockAllCars");
        Assert.Equal("Internet Connection Problem", Get<Text>("InfoText").text);
    }

    [Fact]
    public void RestoreButtonOnlyOnIPhoneRestoresWithPopups()
    {
        Program.Open();
        Run("click BtnMarket");
        // The restore button is hidden on Android and appears once the scene is reopened on
        // iPhone.
        Assert.False(Shown("BtnRestore"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        UM_InAppPurchaseManager.Client.Paid.Add("UnlockAllCars");
        Program.Open();
        Run("click BtnRestore");
        Assert.Contains("Store Kit Response: product UnlockAllCars state: Restored", Said);
        Assert.Contains("Success: Restore Completed", Said);
        Assert.True(Player.Instance.UnlockedAllCars);
    }

    [Fact]
    public void MarketPagesMoveWithinBounds()
    {
        Program.Open();
        Run("click BtnMarket");
        Assert.True(Shown("Page1") && !Shown("Page2") && !Shown("BtnPrev") && Shown("BtnNext"));
        Run("click BtnNext");
        Assert.True(Shown("Page2") && !Shown("Page1") && Shown("BtnPrev") && !Shown("BtnNext"));
        // Calling BtnNext directly on the last page, where its button is hidden, keeps page 2.
        Get<MarketPanel>("MarketPanel").BtnNext();
        Assert.True(Shown("Page2"));
        Run("click BtnPrev");
        Assert.True(Shown("Page1") && !Shown("Page2") && !Shown("BtnPrev") && Shown("BtnNext"));
    }

    [Fact]
    public void SettingsMuteAndSaveAndAreRememberedAfterARestart()
    {
        Program.Open();
        Run("click BtnSettings", "click ToggleMusic", "click ToggleSfx", "pick DropCameras 1", "pick DropControl 2", "pick DropQuality 1");
        Assert.True(Get<AudioSource>("BackgroundMusic").mute && Get<AudioSource>("NoCoin").mute);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // Resetting quality here proves that the restart below reapplies the saved level 1.
        QualitySettings.SetQualityLevel(0);
        Program.Open();
        // After a restart the settings panel comes back, with both toggles off and the dropdown
        // picks kept.
        Assert.True(Shown("SettingsPanel") && Get<AudioSource>("BackgroundMusic").mute);
        Assert.False(Get<Toggle>("ToggleMusic").isOn || Get<Toggle>("ToggleSfx").isOn);
        Assert.Equal((1, 2, 1), (Get<Dropdown>("DropCameras").value, Get<Dropdown>("DropControl").value, Get<Dropdown>("DropQuality").value));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Run("click ToggleMusic");
        Assert.False(Get<AudioSource>("BackgroundMusic").mute);
        Assert.True(Player.Instance.MusicStatus);
    }

    [Fact]
    public void LanguageChoiceTranslatesTheTextsWithTheirAmountsAndIsRemembered()
    {
        Program.Open();
        var reward = GenericFunctionsScript.FindChild(Scripts.uiManager.FreeRewardPanel, "FreeRewardText").GetComponent<Text>();
        // The free reward text includes its amount, 500$.
        Assert.Equal("Free reward: 500$", reward.text);
        Run("click BtnMarket");
        Assert.Equal("100.000 coins", TextIn("BuyMoney100k", "Title"));
        Run("click BtnMenu", "click BtnSettings");
        Assert.Equal(new[] { "English", "Spanish" }, Get<Dropdown>("DropLanguages").options.Select(o => o.text));
        Assert.Equal(0, Get<Dropdown>("DropLanguages").value);
        // Choosing Spanish translates market titles and keeps their formatted amounts, and the
        // choice survives a restart.
        Run("pick DropLanguages 1", "click BtnMenu", "click BtnMarket", "click BtnNext");
        Assert.Equal("1.500.000 monedas", TextIn("BuyMoney1m", "Title"));
        Program.Open();
        Assert.Equal("100.000 monedas", TextIn("BuyMoney100k", "Title"));
    }

    [Fact]
    public void OpenUrlOpensTheAddress()
    {
        Program.Open();
        // The log line starts with "Opening" and is followed by the address opened.
        Run("click BtnOpenUrl");
        Assert.Contains("Opening https://example.com/more-games", Said);
    }

    [Fact]
    public void SeparatorsGroupThousands()
    {
        // Numbers under 1000 get no separator, and a negative number keeps its sign before the
        // groups.
        Assert.Equal(new[] { "0", "999", "1.000", "-1.500.000" }, new[] { 0, 999, 1000, -1500000 }.Select(n => GenericFunctionsScript.AddSeparatorInInt(n, ".")));
    }
}
