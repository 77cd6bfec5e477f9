/*
 * Builds the map's screens as hidden root objects. Each screen gets the game component it needs
 * and named children for the fields that component reads, and each clickable child is recorded in
 * the static buttons table under its "Screen/Child" path. Build must run first: Find, Show and
 * Level read the roots it made. Click runs an action only when the table has the path and Find
 * resolves that same path to a shown object. A screen's components stay asleep until the end of
 * Build, an open command or Level shows that screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part: builds the map scene as Unity would load it, and delivers clicks to its buttons.
public static class MapScene
{
    /// <summary>
    /// Keyed by screen name, a slash and the button name, as Button builds the key; registering one
    /// path twice keeps only the later action.
    /// </summary>
    public static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    static readonly string[] coinButtons = { "500Coins", "3000Coins", "6000Coins", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack" };
    /// <summary>
    /// Names shared with the coin list do not collide, because each key starts with its screen, as
    /// in CoinShop/juniorpack and GemShop/juniorpack.
    /// </summary>
    static readonly string[] gemButtons = { "5Gems", "30Gems", "60Gems", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack" };

    public static void Build()
    {
        // Emptied first so that a second Build holds only its own actions; objects from an earlier
        // build are not destroyed here.
        buttons.Clear();
        var sound = Screen("SoundManager");
        var soundManager = sound.AddComponent<SoundManager>();
        soundManager.buttonClick = Child<AudioSource>(sound, "ButtonClick");
        soundManager.buttonClosed = Child<AudioSource>(sound, "ButtonClosed");
        soundManager.buttonPlay = Child<AudioSource>(sound, "ButtonPlay");
        soundManager.buyIAP = Child<AudioSource>(sound, "BuyIAP");

        var immortal = Screen("Immortal");
        var soundSwitch = immortal.AddComponent<Immortal>();
        // The mixer goes in by reflection, so the field name must match exactly; otherwise
        // GetField returns null and SetValue throws.
        Wire(soundSwitch, "_audioMixed", new AudioMixer());
        Button(immortal, "Mute", soundSwitch.MuteSound);
        Button(immortal, "Unmute", soundSwitch.UnmuteSound);

        var topBar = Screen("TopBar");
        topBar.AddComponent<TopBarMap>().txtHeart = Child<Text>(topBar, "Heart");

        var tutorial = Screen("TutorialMap");
        // Step0 to Step4 are each hidden, so none shows until TutorialMap.SetStep turns one on.
        tutorial.AddComponent<TutorialMap>().steps = Enumerable.Range(0, 5).Select(i => Hidden(Child(tutorial, "Step" + i))).ToArray();

        // The lambdas reach buyIAPs and RestorePurchases on the concrete shop type, which Shop
        // only knows as a MonoBehaviour; a click passes the button name, such as 500Coins.
        Shop<IAPManager>("CoinShop", coinButtons, (shop, name) => shop.buyIAPs(name), shop => shop.RestorePurchases());
        Shop<IAPManagerGem>("GemShop", gemButtons, (shop, name) => shop.buyIAPs(name), shop => shop.RestorePurchases());

        var life = Screen("LifeShop");
        var lifeShop = life.AddComponent<IAPManagerBuyLife>();
        lifeShop.lifePrice = Child<Text>(life, "LifePrice");
        lifeShop.lifeCurrency = Child<Text>(life, "LifeCurrency");
        lifeShop.numberLife = Child<Text>(life, "NumberLife");
        lifeShop.startPackPrice = Child<Text>(life, "StartPackPrice");
        lifeShop.buttonBuy = Button(life, "ButtonBuy", () => lifeShop.buyIAPs("ButtonBuy"));
        Button(life, "btnBuyStarterPack", () => lifeShop.buyIAPs("btnBuyStarterPack"));
        Button(life, "Restore", lifeShop.RestorePurchases);

        var starter = Screen("StarterPack");
        var starterPack = starter.AddComponent<IAPManagerStarterPack>();
        starterPack.startPackPrice = Child<Text>(starter, "StartPackPrice");
        Button(starter, "btnBuyStarterPack", starterPack.buyIAPs);
        Button(starter, "Restore", starterPack.RestorePurchases);

        var level = Screen("LevelScreen");
        var levelScreen = level.AddComponent<LevelScreen>();
        Wire(levelScreen, "txtLevel", Child<Text>(level, "TxtLevel"));
        Wire(levelScreen, "wave", Enumerable.Range(0, 3).Select(i => Child(level, "Wave" + i)).ToArray());
        levelScreen.blue = Child<Image>(level, "Blue");
        levelScreen.star = Enumerable.Range(0, 3).Select(i => Child<Image>(level, "Star" + i).gameObject).ToArray();
        levelScreen.buttonUpgrade = Child(level, "ButtonUpgrade");
        levelScreen.lockUpgrade = Child(level, "LockUpgrade");
        levelScreen.highScores = Child(level, "HighScores");
        // FBFunctions is hidden before FBManager is added, so that manager stays asleep even when
        // the level screen opens.
        levelScreen._FBFunctions = Hidden(Child(level, "FBFunctions"));
        levelScreen._FBFunctions.AddComponent<GS.FBManager>();
        levelScreen.audio = level.AddComponent<AudioSource>();
        Button(level, "Play", levelScreen.Play);
        Button(level, "Close", levelScreen.Closed);
        levelScreen.btnFacebook = Button(level, "btnFacebook", levelScreen.LoginFBFunctions);
        Button(level, "afterLoading", levelScreen.afterLoading);

        var order = Screen("Order");
        order.AddComponent<ListOrder>().Coins = Child(order, "Coins");

        // Only these four screens start shown; the shops, level and order screens wait for an open
        // command or Level.
        foreach (var name in new[] { "SoundManager", "Immortal", "TopBar", "TutorialMap" })
        {
            Find(name).SetActive(true);
        }
    }

    /// <summary>
    /// Splits at the first slash only. For "LevelScreen/Play" the first root named LevelScreen is
    /// taken and Transform.FindChild walks "Play". A bare name returns the root itself, and a
    /// missing root or child gives null.
    /// </summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/', 2);
        var root = SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(o => o.name == names[0]);
        return names.Length == 1 || root == null ? root : root.transform.FindChild(names[1])?.gameObject;
    }

    // What the map does on a level: it picks the level and its stars, then opens the level screen.
    public static void Level(int level, int stars)
    {
        // Both statics are set before the screen is activated, so anything it reads on waking
        // already sees this level and star count.
        GameSetting.Num_Levels = level;
        LevelScreen.numberStar = stars;
        Find("LevelScreen").SetActive(true);
    }

    public static void Click(string path)
    {
        var button = Find(path);
        // All three must hold; a button on a hidden screen, such as CoinShop/500Coins before the
        // shop is opened, only prints the notice.
        if (!buttons.ContainsKey(path) || !button || !button.activeInHierarchy)
        {
            Console.WriteLine("No button shown at " + path);
            return;
        }
        EventSystem.current.SetSelectedGameObject(button);
        buttons[path]();
    }

    public static void Show(string name)
    {
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            if (name == null || root.name == name)
            {
                Show(root, root.name);
            }
        }
    }

    /// <summary>
    /// Prints active objects depth first, one line each with its slash path; an inactive object
    /// cuts off its whole branch.
    /// </summary>
    static void Show(GameObject gameObject, string path)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        var text = gameObject.GetComponent<Text>();
        var image = gameObject.GetComponent<Image>();
        // A Text wins over an Image, and an Image without a sprite adds nothing; an empty heart
        // text prints "TopBar/Heart: ".
        Console.WriteLine(path + (text ? ": " + text.text : image && image.sprite ? ": " + image.sprite.name : ""));
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            var child = gameObject.transform.GetChild(i).gameObject;
            Show(child, path + "/" + child.name);
        }
    }

    static void Shop<T>(string name, string[] buyButtons, Action<T, string> buy, Action<T> restore) where T : MonoBehaviour
    {
        var screen = Screen(name);
        var shop = screen.AddComponent<T>();
        Wire(shop, "arrayCurrencyText", Texts(screen, "Currency", 6));
        Wire(shop, "arrayPriceText", Texts(screen, "Price", 6));
        foreach (var button in buyButtons)
        {
            // Since C# 5 each foreach iteration has its own variable, so every lambda keeps its
            // own button name.
            Button(screen, button, () => buy(shop, button));
        }
        Button(screen, "Restore", () => restore(shop));
    }

    static GameObject Screen(string name)
    {
        return Hidden(new GameObject(name));
    }

    static GameObject Hidden(GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        // The child is parented before the component is added, so under a hidden screen the
        // component is not woken early.
        return Child(parent, name).AddComponent<T>();
    }

    static Text[] Texts(GameObject parent, string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Child<Text>(parent, name + i)).ToArray();
    }

    static GameObject Button(GameObject screen, string name, Action onClick)
    {
        // The key is exactly the path that Find resolves to the child made next; the button object
        // itself carries no component.
        buttons[screen.name + "/" + name] = onClick;
        return Child(screen, name);
    }

    // Sets a field as the scene file would, private [SerializeField] ones too.
    static void Wire(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
