// The start: does the Unity host's part. It builds the menu scene (what the editor's scene holds), then reads the
// player's commands from standard input: click NAME, pick NAME N, wait SECONDS. Tests build the scene through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The menu's top object, set by Open. Run and Print walk the scene from it, so Open must have
    /// run before any Run call.
    /// </summary>
    static GameObject root;

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            // The first argument must name a platform exactly as the enum does, e.g.
            // "IPhonePlayer"; an unknown name makes Enum.Parse throw before anything is built. It
            // is set before Open, so the scene is built with it.
            Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
        }
        Open();
        string line;
        // Each input line is one command, and the loop ends when ReadLine returns null at the end
        // of input.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    // Loads the menu scene: built under an inactive root, activated, one frame run, the screen printed.
    public static GameObject Open()
    {
        // Loading first clears the objects of an earlier Open, so a second call starts from an
        // empty scene.
        SceneManager.LoadScene("Menu");
        root = new GameObject("Menu");
        // While the root is inactive, no behaviour added below it gets Awake or OnEnable, so every
        // field that Build assigns is set before any of them runs. SetActive(true) then wakes the
        // tree depth-first, each object's behaviours before its children.
        root.SetActive(false);
        Build(root.transform);
        root.SetActive(true);
        // One frame with no time passing runs each woken behaviour's Start and any callback that
        // is already due.
        MonoBehaviour.Frame(0);
        Print(root.transform, "");
        return root;
    }

    public static void Run(string command)
    {
        // Words are split on single spaces, so "click  BtnMenu" has an empty second word, finds
        // nothing and prints "There is no active ".
        string[] words = command.Split(' ');
        // Find gives the first created active object with that name. BtnMenu exists under Header,
        // MarketPanel and SettingsPanel, and the Header one, built first, wins while it is active.
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        float seconds = 0;
        switch (words[0])
        {
            // The guards pick the case by the target's component; a locked button is reported, not
            // clicked.
            case "click" when target?.GetComponent<Button>() is Button button:
                if (button.interactable) button.onClick.Invoke(); else Console.WriteLine(words[1] + " is locked");
                break;
            case "click" when target?.GetComponent<Toggle>() is Toggle toggle:
                // Flipping always changes the value, so the toggle's onValueChanged listeners run.
                toggle.isOn = !toggle.isOn;
                break;
            case "pick" when target?.GetComponent<Dropdown>() is Dropdown dropdown && words.Length > 2:
                // The index is parsed but not checked against the options: "pick DropCameras 5"
                // stores 5, and Print then shows "DropCameras <>". A non-number makes int.Parse
                // throw.
                dropdown.value = int.Parse(words[2]);
                break;
            case "wait" when words.Length > 1:
                // Invariant culture makes "0.5" mean half a second on any locale; the time itself
                // passes in the frame below.
                seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            // Reached when a click or pick target is missing, inactive or lacks the component, or
            // when pick has no index. For example, "pick DropCameras" prints "There is no active
            // DropCameras" even though the dropdown exists.
            case "click":
            case "pick":
                Console.WriteLine("There is no active " + (words.Length > 1 ? words[1] : "name"));
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
        // Every command, unknown ones too, runs one frame, and only wait advances time. Starts and
        // due Invoke or Later callbacks therefore run before the screen is printed.
        MonoBehaviour.Frame(seconds);
        Print(root.transform, "");
    }

    /// <summary>
    /// Prints active objects depth-first, indenting two spaces per level; an inactive object is
    /// skipped along with its whole subtree. Each line adds, in this order, the text in quotes, the
    /// slider value, the toggle state, the shown option and a locked mark.
    /// </summary>
    static void Print(Transform parent, string indent)
    {
        foreach (Transform child in parent)
        {
            GameObject go = child.gameObject;
            if (!go.activeInHierarchy) continue;
            string line = indent + go.name;
            if (go.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
            if (go.GetComponent<Slider>() is Slider slider) line += " = " + slider.value;
            if (go.GetComponent<Toggle>() is Toggle toggle) line += toggle.isOn ? " [on]" : " [off]";
            // An out-of-range value makes ElementAtOrDefault give null, so the brackets come out
            // empty.
            if (go.GetComponent<Dropdown>() is Dropdown drop) line += " <" + drop.options.ElementAtOrDefault(drop.value)?.text + ">";
            if (go.GetComponent<Button>() is Button button && !button.interactable) line += " (locked)";
            Console.WriteLine(line);
            Print(child, indent + "  ");
        }
    }

    /// <summary>
    /// Parenting comes before SetActive so that the refresh sees the parent chain: under an
    /// inactive parent nothing wakes yet. The fresh object holds only its Transform, so being
    /// briefly active and unparented wakes nothing.
    /// </summary>
    static GameObject Add(Transform parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(Transform parent, string name, bool active = true) where T : Component, new()
    {
        // The component is added after parenting and activation, so in an active chain its Awake
        // and OnEnable run inside AddComponent.
        return Add(parent, name, active).AddComponent<T>();
    }

    static GameObject Btn(Transform parent, string name, UnityAction onClick, bool active = true)
    {
        var button = Add<Button>(parent, name, active);
        button.onClick.AddListener(onClick);
        // Returns the GameObject, not the Button, because UIManager's BtnBuy and the market's page
        // buttons are stored as objects.
        return button.gameObject;
    }

    /// <summary>
    /// Term and callback are set after AddComponent. This works only while the root is inactive,
    /// since Localize looks its term up in OnEnable.
    /// </summary>
    static Text Localized(Transform parent, string name, string term, UnityAction callback)
    {
        var text = Add<Text>(parent, name);
        var localize = text.gameObject.AddComponent<Localize>();
        localize.Term = term;
        localize.Callback.AddListener(callback);
        return text;
    }

    static Dropdown Drop(Transform parent, string name, params string[] options)
    {
        var drop = Add<Dropdown>(parent, name);
        // Options are appended in order and the value stays 0, so the first option is shown;
        // DropLanguages is left with none.
        drop.AddOptions(options.Select(o => new Dropdown.OptionData { text = o }).ToList());
        return drop;
    }

    static void Build(Transform scene)
    {
        var ads = Add<AdManager>(scene, "AdManager");
        ads.androidLeaderBoardId = "android_best_scores";
        ads.IosLeaderBoardId = "ios_best_scores";
        var audio = Add<AudioManager>(scene, "AudioManager").transform;
        // The Music and SFX children, and the sound names under them, are what AudioManager looks
        // up by name.
        Add<AudioSource>(Add(audio, "Music").transform, "BackgroundMusic");
        var sfx = Add(audio, "SFX").transform;
        foreach (var sound in new[] { "ButtonClick", "CoinSound", "GameCoinCollect", "NoCoin" })
        {
            Add<AudioSource>(sfx, sound);
        }
        // Placed on the root itself; its methods are the Localize callbacks of the market titles
        // and the free-reward text.
        var localization = scene.gameObject.AddComponent<ParamaterLocalization>();

        var ui = Add<UIManager>(scene, "UIManager");
        ui.Orbit = Add<bl_CameraOrbit>(scene, "Orbit");
        ui.Loader = Add<bl_SceneLoader>(scene, "Loader");
        var cars = Add(scene, "Cars").transform;
        // Each tuple is object name, Name, Price, TurboPrice, Speed, Brake and Acceleration. The
        // cars are created inactive.
        var targets = new[] { ("Car1", "Coupe", 0, 500, 120, 60, 70), ("Car2", "Roadster", 1000, 1500, 160, 70, 80), ("Car3", "Supercar", 50000, 5000, 220, 90, 95) }.Select(d =>
        {
            var car = Add<PlayerCar>(cars, d.Item1, false);
            (car.Name, car.Price, car.TurboPrice, car.Speed, car.Brake, car.Acceleration) = (d.Item2, d.Item3, d.Item4, d.Item5, d.Item6, d.Item7);
            return car.transform;
        }).ToArray();
        // A private [SerializeField] field: the host fills it, as Unity does from the scene.
        typeof(UIManager).GetField("Targets", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, targets);

        // Each panel is stored on UIManager inside the expression, and its transform is the parent
        // for what follows.
        var header = (ui.Header = Add(scene, "Header")).transform;
        ui.PlayerCashTexts = new List<Text> { Add<Text>(header, "PlayerCash") };
        ui.BonusMoneyCount = Add<Text>(header, "BonusMoneyCount");
        Btn(header, "BtnMenu", ui.Menu);
        Btn(header, "BtnMarket", ui.Market);
        Btn(header, "BtnSettings", ui.Settings);

        var menu = (ui.MenuPanel = Add(scene, "MenuPanel")).transform;
        Btn(menu, "BtnLevels", ui.Levels);
        Btn(menu, "BtnCarSelection", () => ui.CarSelection(1));
        Btn(menu, "BtnCarSelectionPractice", ui.CarSelectionPractice);
        Btn(menu, "BtnOpenFortunaWheel", ui.OpenFortunaWheel);
        Btn(menu, "BtnBestScores", ui.BestScores);
        Btn(menu, "BtnGameCenter", ads.GameCenter);
        Btn(menu, "BtnOpenUrl", () => ui.OpenUrl("https://example.com/more-games"));

        var levels = (ui.LevelsPanel = Add(scene, "LevelsPanel")).transform;
        // Builds four level buttons, each with a Text and three inactive marks. LevelSelect's
        // Awake, if it has one, waits for the root's activation, by which time these children
        // exist.
        for (int i = 1; i <= 4; i++)
        {
            var level = Add<Button>(levels, "Level" + i).transform;
            level.gameObject.AddComponent<LevelSelect>();
            Add<Text>(level, "Text");
            foreach (var mark in new[] { "Locked", "Completed", "NotCompleted" })
            {
                Add(level, mark, false);
            }
        }

        var carSelect = (ui.CarSelectPanel = Add(scene, "CarSelectPanel")).transform;
        ui.textCarName = Add<Text>(carSelect, "TextCarName");
        ui.sliderCarSpeed = Add<Slider>(carSelect, "SliderCarSpeed");
        ui.sliderCarBrake = Add<Slider>(carSelect, "SliderCarBrake");
        ui.sliderCarAccel = Add<Slider>(carSelect, "SliderCarAccel");
        Btn(carSelect, "BtnPrevCar", () => ui.ChangeTarget(false));
        Btn(carSelect, "BtnNextCar", () => ui.ChangeTarget(true));
        // BtnBuy starts inactive, and its price text is a child, so Print hides both until the
        // button is shown.
        ui.BtnBuy = Btn(carSelect, "BtnBuy", ui.BuyCar, false);
        ui.CarPrice = Add<Text>(ui.BtnBuy.transform, "CarPrice");
        ui.BtnBuyTurbo = Btn(carSelect, "BtnBuyTurbo", ui.BuyTurbo);
        ui.CarTurboPrice = Add<Text>(ui.BtnBuyTurbo.transform, "CarTurboPrice");
        ui.BtnSelect = Btn(carSelect, "BtnSelect", ui.SelectTarget);

        var market = (ui.MarketPanel = Add(scene, "MarketPanel")).transform;
        var store = market.gameObject.AddComponent<MarketManager>();
        var pages = market.gameObject.AddComponent<MarketPanel>();
        Btn(market, "BtnMenu", ui.Menu);
        pages.btnPrev = Btn(market, "BtnPrev", pages.BtnPrev);
        pages.btnNext = Btn(market, "BtnNext", pages.BtnNext);
        pages.PagesObject = Add(market, "Pages");
        Btn(market, "BtnWatchVideo", ui.WatchVideo);
        store.BtnRestores = new List<GameObject> { Add<Button>(market, "BtnRestore").gameObject };
        store.infoText = Add<Text>(market, "InfoText");
        store.Products = new List<Product>();
        // Each entry is product id, money added and title callback; UnlockAllCars has no money and
        // no callback.
        var products = new (string, int, UnityAction)[] { ("Money100k", 100000, localization.Money100k), ("Money250k", 250000, localization.Money250k), ("Money350k", 350000, localization.Money350k), ("Money500k", 500000, localization.Money500k), ("Money750k", 1000000, localization.Money750k), ("Money1m", 1500000, localization.Money1m), ("UnlockAllCars", 0, null) };
        Transform page = null;
        for (int i = 0; i < products.Length; i++)
        {
            var (id, money, amount) = products[i];
            // Every fourth product opens a new page, so the seven products fill Page1 with four
            // and Page2 with three.
            if (i % 4 == 0)
            {
                page = Add(pages.PagesObject.transform, "Page" + (i / 4 + 1)).transform;
            }
            var button = Add<Button>(page, "Buy" + id);
            Localized(button.transform, "Title", money > 0 ? "MoneyPack" : "AllCars", amount);
            // Money over 0 marks a money pack; otherwise the item unlocks the cars.
            store.Products.Add(new Product { buyButton = button, priceText = Add<Text>(button.transform, "Price"), moneyToAdd = money, itemType = money > 0 ? MarketManager.ItemTypes.money : MarketManager.ItemTypes.unlockCars });
        }

        var settings = (ui.SettingsPanel = Add(scene, "SettingsPanel")).transform;
        var panel = settings.gameObject.AddComponent<SettingsPanel>();
        Btn(settings, "BtnMenu", ui.Menu);
        panel.toggleMusic = Add<Toggle>(settings, "ToggleMusic");
        // The lambda drops the new bool, because SetMusic and SetSfx take no argument.
        panel.toggleMusic.onValueChanged.AddListener(on => panel.SetMusic());
        panel.toggleSfx = Add<Toggle>(settings, "ToggleSfx");
        panel.toggleSfx.onValueChanged.AddListener(on => panel.SetSfx());
        panel.dropLanguages = Drop(settings, "DropLanguages");
        panel.dropCameras = Drop(settings, "DropCameras", "Behind", "Cockpit", "Top");
        panel.dropControl = Drop(settings, "DropControl", "Buttons", "Tilt", "Wheel");
        panel.dropQuality = Drop(settings, "DropQuality", "Low", "Medium", "High");

        var wheel = (ui.FortunaWheel = Add(scene, "FortunaWheel")).transform;
        Btn(wheel, "BtnCloseFortunaWheel", ui.CloseFortunaWheel);
        Btn(wheel, "BtnOpenFreeReward", ui.OpenFreeReward);
        var reward = (ui.FreeRewardPanel = Add(scene, "FreeRewardPanel")).transform;
        Localized(reward, "FreeRewardText", "FreeReward", localization.EarnMoney);
        Btn(reward, "BtnWatchVideoEarnWheel", ui.WatchVideoEarnWheel);
        Btn(reward, "BtnCloseFreeReward", ui.CloseFreeReward);
        ui.OpenAllCarsPanel = Add(scene, "OpenAllCarsPanel");
        // DeviceLowPanel is the only panel built inactive.
        ui.DeviceLowPanel = Add(scene, "DeviceLowPanel", false);
    }
}
