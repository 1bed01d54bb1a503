/*
 * Drives the main menu. SelectScene hides every panel and shows the one saved under the "Panel"
 * PlayerPrefs key, so each navigation method stores its panel first, and the choice persists to
 * the next time the menu starts. The car select screen cycles through Targets by CurrentTarget and
 * refreshes the name, stat sliders and buy buttons. SelectTarget saves that index and loads the
 * game or practice scene. Money, cars and turbos are read from and written to Player, and reward
 * videos go through AdManager.ShowUnityAdAndEarn with a callback.
 */
using Fyber;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIManager : MonoBehaviour
{

    /// <summary>
    /// Values are saved as ints under "Panel", so reordering members changes what saved values
    /// mean.
    /// </summary>
    public enum Panel
    {
        Menu,
        Levels,
        CarSelect,
        Market,
        Settings
    }

    public bl_CameraOrbit Orbit;
    public bl_SceneLoader Loader;
    //Panels
    public GameObject MenuPanel;
    public GameObject LevelsPanel;
    public GameObject CarSelectPanel;
    public GameObject MarketPanel;
    public GameObject SettingsPanel;
    public GameObject FortunaWheel;
    public GameObject FreeRewardPanel;
    public GameObject OpenAllCarsPanel;
    public GameObject Header;
    public GameObject DeviceLowPanel;

    public List<Text> PlayerCashTexts;
    public Text CarPrice;
    public Text CarTurboPrice;
    public Text BonusMoneyCount;
    public Text textCarName;
    public Slider sliderCarSpeed;
    public Slider sliderCarBrake;
    public Slider sliderCarAccel;
    public GameObject BtnBuy;
    public GameObject BtnBuyTurbo;
    public GameObject BtnSelect;
    //Target
    [SerializeField]
    private Transform[] Targets;
    /// <summary>
    /// Index into Targets of the car on display; it is saved as "selectedCar" when a scene is
    /// loaded.
    /// </summary>
    private int CurrentTarget;
    /// <summary>
    /// Static, so the count outlives a reload of this component within a run; it counts entries to
    /// the levels panel.
    /// </summary>
    static int adCount = 0;
    private void Awake()
    {
        Scripts.uiManager = this;
    }

    private void Start()
    {
        if (Player.IsLowDevice())
        {
            DeviceLowPanel.SetActive(true);
        }
        // Only the first car is switched on at start; the others keep their state from the scene.
        if (Targets.Length > 0)
        {
            Targets[0].gameObject.SetActive(true);
        }
        // Menu is only the fallback, because a saved "Panel" value wins. Coming back to the menu
        // reopens the last stored panel.
        SelectScene(Panel.Menu);
        Scripts.GetAudioManager().PlayMusic("BackgroundMusic", 0.8f);
        Scripts.DefaultSettings();
    }

    private void SelectScene(Panel scene = Panel.Menu)
    {
        ButtonClick();
        // The saved panel overrides the argument. The navigation methods store their panel before
        // calling, so both agree.
        Panel p = (Panel)PlayerPrefs.GetInt("Panel", (int)scene);
        Header.SetActive(true);
        MenuPanel.SetActive(false);
        LevelsPanel.SetActive(false);
        CarSelectPanel.SetActive(false);
        MarketPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        FortunaWheel.SetActive(false);
        FreeRewardPanel.SetActive(false);
        OpenAllCarsPanel.SetActive(false);
        UpdateTextValues();
        switch (p)
        {
            case Panel.Menu:
                MenuPanel.SetActive(true);
                break;
            case Panel.Levels:
                // An interstitial is requested on every second visit. Counts 1, 2, 3 and 4 request
                // one on 2 and 4.
                adCount += 1;
                if (adCount % 2 == 0)
                {
                    Scripts.adManager.ShowInterstitial();
                }
                LevelsPanel.SetActive(true);
                break;
            case Panel.CarSelect:
                // Fills in the car details and turbo button but leaves the orbit target and buy
                // buttons to ChangeTarget.
                if (Targets.Length > 0)
                {
                    this.TurboControl();
                    var c = Targets[this.CurrentTarget].GetComponent<PlayerCar>();
                    textCarName.text = c.Name;
                    sliderCarSpeed.value = c.Speed;
                    sliderCarBrake.value = c.Brake;
                    sliderCarAccel.value = c.Acceleration;
                }

                CarSelectPanel.SetActive(true);
                break;
            case Panel.Market:
                Header.SetActive(false);
                MarketPanel.SetActive(true);
                break;
            case Panel.Settings:
                Header.SetActive(false);
                SettingsPanel.SetActive(true);
                break;
        }
    }

    public void UpdateTextValues()
    {
        // Every cash label gets the same Player money, formatted with "." as the separator.
        BonusMoneyCount.text = FortuneWheelManager.DailyUsageAmount.ToString();
        foreach(var item in PlayerCashTexts)
        {
            item.text = GenericFunctionsScript.AddSeparatorInInt(Player.Instance.Money, ".");
        }
        
    }
    //Scene button actions
    #region Scenes 
    public void Menu()
    {
        PlayerPrefs.SetInt("Panel", (int)Panel.Menu);
        SelectScene(Panel.Menu);
    }

    public void LevelSelect(int level)
    {
        // The level number is saved for the game scene, and car selection then opens with freeMode
        // 0.
        PlayerPrefs.SetInt("level", level);
        CarSelection(0);
    }

    public void CarSelection(int freeMode)
    {
        PlayerPrefs.SetInt("freeMode", freeMode);
        // practice 0 is what makes SelectTarget load "Game" rather than "LevelPractice".
        PlayerPrefs.SetInt("practice", 0);
        PlayerPrefs.SetInt("Panel", (int)Panel.CarSelect);
        SelectScene(Panel.CarSelect);
    }
    public void CarSelectionPractice()
    {
        PlayerPrefs.SetInt("freeMode", 1);
        PlayerPrefs.SetInt("practice", 1);
        PlayerPrefs.SetInt("Panel", (int)Panel.CarSelect);
        SelectScene(Panel.CarSelect);
    }

    public void Levels()
    {
        PlayerPrefs.SetInt("Panel", (int)Panel.Levels);
        SelectScene(Panel.Levels);
    }

    public void Market()
    {
        PlayerPrefs.SetInt("Panel", (int)Panel.Market);
        SelectScene(Panel.Market);
    }
    
    public void Settings()
    {
        PlayerPrefs.SetInt("Panel", (int)Panel.Settings);
        SelectScene(Panel.Settings);
    }

    public void SelectTarget()
    {
        Scripts.GetAudioManager().StopMusic("BackgroundMusic");
        // selectedCar is an index into Targets, so the loaded scene depends on the same car order.
        PlayerPrefs.SetInt("selectedCar", CurrentTarget);
        if (PlayerPrefs.GetInt("practice", 0) == 0)
        {

            Loader.LoadLevel("Game");
        }
        else
        {
            Loader.LoadLevel("LevelPractice");
        }
    }

    #endregion
    //Carselect 
    public void ChangeTarget(bool next)
    {
        this.ButtonClick();
        // Wraps in both directions. With 5 cars, next from 4 gives 0, previous from 0 gives 4, and
        // previous from 3 gives 2.
        if (next)
            CurrentTarget = (CurrentTarget + 1) % Targets.Length;
        else if (CurrentTarget > 0)
            CurrentTarget = (CurrentTarget - 1) % Targets.Length;
        else
            CurrentTarget = Targets.Length - 1;

        foreach (var item in Targets)
        {
            item.gameObject.SetActive(false);
        }
        Targets[this.CurrentTarget].gameObject.SetActive(true);
        this.Orbit.SetTarget(Targets[this.CurrentTarget]);
        this.TurboControl();
        var c = Targets[this.CurrentTarget].GetComponent<PlayerCar>();
        textCarName.text = c.Name;
        sliderCarSpeed.value = c.Speed;
        sliderCarBrake.value = c.Brake;
        sliderCarAccel.value = c.Acceleration;
        // Buy is offered only for a car with a non-zero price that the player doesn't own.
        // Unlocking all cars then forces Select in every case.
        if (c.Price != 0 && !Player.Instance.Cars.Contains(c.gameObject.name))
        {
            CarPrice.text = GenericFunctionsScript.AddSeparatorInInt(c.Price, ".") + "$";
            this.BtnBuy.SetActive(true);
            this.BtnSelect.SetActive(false);
        }
        else
        {
            this.BtnBuy.SetActive(false);
            this.BtnSelect.SetActive(true);
        }
        if (Player.Instance.UnlockedAllCars)
        {
            this.BtnBuy.SetActive(false);
            this.BtnSelect.SetActive(true);

        }



    }

    public void BuyCar()
    {
        var c = Targets[this.CurrentTarget].GetComponent<PlayerCar>();
        // With too little money only a sound plays and nothing is deducted.
        if (Player.Instance.Money >= c.Price)
        {
            Player.AddMoney(-c.Price);
            this.UpdateTextValues();
            Scripts.GetAudioManager().PlaySFX("GameCoinCollect");
            Player.AddPlayerCar(c.gameObject.name);
            this.BtnBuy.SetActive(false);
            this.BtnSelect.SetActive(true);
        }
        else
            Scripts.GetAudioManager().PlaySFX("NoCoin");

    }

    public void TurboControl()
    {
        var c = Targets[this.CurrentTarget].GetComponent<PlayerCar>();
        // The turbo is offered for each car until it is bought, and the all-cars unlock hides it.
        if (!Player.Instance.CarsHasTurbo.Contains(c.gameObject.name))
        {
            BtnBuyTurbo.SetActive(true);
            CarTurboPrice.text = GenericFunctionsScript.AddSeparatorInInt(c.TurboPrice, ".") + "$";
        }
        else
        {
            BtnBuyTurbo.SetActive(false);
        }

        if (Player.Instance.UnlockedAllCars)
        {
            BtnBuyTurbo.SetActive(false);

        }
    }

    public void BuyTurbo()
    {
        var c = Targets[this.CurrentTarget].GetComponent<PlayerCar>();
        // A turbo needs enough money and either an owned car or a free car with price 0.
        if ((Player.Instance.Money >= c.TurboPrice && Player.Instance.Cars.Contains(c.gameObject.name)) || (Player.Instance.Money >= c.TurboPrice && c.Price == 0))
        {
            Player.AddMoney(-c.TurboPrice);
            this.UpdateTextValues();
            Scripts.GetAudioManager().PlaySFX("GameCoinCollect");
            Player.AddPlayerTurboCar(c.gameObject.name);
            BtnBuyTurbo.SetActive(false);
        }
        else
            Scripts.GetAudioManager().PlaySFX("NoCoin");
    }

    //Wheel

    public void OpenFortunaWheel()
    {
        this.ButtonClick();
        Scripts.GetAudioManager().SetMusicVolume("BackgroundMusic", 0.1f);
        this.FortunaWheel.SetActive(true);
    }

    public void CloseFortunaWheel()
    {
        this.ButtonClick();
        // Music drops to 0.1 while an overlay is open and returns to 0.8, the level set in Start.
        Scripts.GetAudioManager().SetMusicVolume("BackgroundMusic", 0.8f);
        this.FortunaWheel.SetActive(false);
    }

    public void OpenFreeReward()
    {
        // Waits 2 seconds before closing the wheel and opening the reward panel. Invoke finds the
        // method by name, so renaming InvokeFreeReward breaks the call.
        Invoke("InvokeFreeReward", 2.0f);
    }

    private void InvokeFreeReward()
    {
        this.ButtonClick();
        this.CloseFortunaWheel();
        Scripts.GetAudioManager().SetMusicVolume("BackgroundMusic", 0.1f);
        this.FreeRewardPanel.SetActive(true);
    }

    public void CloseFreeReward()
    {
        this.ButtonClick();
        Scripts.GetAudioManager().SetMusicVolume("BackgroundMusic", 0.8f);
        this.FreeRewardPanel.SetActive(false);
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    //Market Earn Money From Video

    public void WatchVideo()
    {
        // AdManager runs this callback only when the video reports completion, and it grants 500
        // money.
        FindObjectOfType<AdManager>().ShowUnityAdAndEarn(() => { Player.AddMoney(500); this.UpdateTextValues(); Scripts.GetAudioManager().PlaySFX("CoinSound"); });
    }
    public void WatchVideoEarnWheel()
    {
        // A completed video adds one wheel use and then swaps the reward panel for the wheel.
        FindObjectOfType<AdManager>().ShowUnityAdAndEarn(() => { FortuneWheelManager.DailyUsageAmount++; this.UpdateTextValues(); this.CloseFreeReward(); this.OpenFortunaWheel(); });
    }

    public void BuyAllCars()
    {
        this.ButtonClick();
    }

    public void RestoreCars()
    {
        this.ButtonClick();
    }

    //Button Click

    public void ButtonClick()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");
    }

    //Achievements

    public void BestScores()
    {

        // AdManager first connects to the game service when it isn't connected, then shows the
        // platform's leaderboard.
        Scripts.adManager.OpenLeaderBoard();
    }
}
