/*
 * Exercises the coin, gem, life and starter pack shops through MapScene, Engine and the Store
 * stub: tests open a shop, let the store initialize, click buttons, then check prices, PlayerPrefs
 * balances, logged messages and scene changes. Setting Store.pays makes a purchase succeed;
 * without it the purchase is declined. Each test starts from a reset engine, cleared preferences
 * and a fresh scene, with console output captured. Test parallelization is disabled for the
 * assembly, so tests run one at a time over this shared static state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopTests
{
    readonly StringWriter output = new StringWriter();

    public ShopTests()
    {
        Console.SetOut(output);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        MapScene.Build();
    }

    static string TextOf(string path)
    {
        return MapScene.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Opens the shop, gives the store 0.1 s to initialize, clicks the button, then waits 0.1 s
    /// more for the purchase result to apply.
    /// </summary>
    static void Buy(string shop, string button)
    {
        MapScene.Find(shop).SetActive(true);
        Engine.Advance(0.1f);
        MapScene.Click(shop + "/" + button);
        Engine.Advance(0.1f);
    }

    [Theory]
    [InlineData("CoinShop", "1.99 3.99 7.99 19.99 49.99 99.99", "2.49 4.49 8.99 21.99 54.99 109.99")]
    [InlineData("GemShop", "0.99 4.99 9.99 19.99 49.99 99.99", "1.09 5.49 10.99 21.99 54.99 109.99")]
    public void ShopShowsDefaultPricesUntilTheStoreAnswersThenTheStores(string shop, string defaults, string catalog)
    {
        MapScene.Find(shop).SetActive(true);
        // One step after opening, the labels show fallback prices; after a second step the store's
        // catalog prices replace them and Currency5 shows the currency code.
        Engine.Advance(Engine.Step);
        Assert.Equal(defaults, string.Join(" ", Enumerable.Range(0, 6).Select(i => TextOf(shop + "/Price" + i))));

        Engine.Advance(Engine.Step);
        Assert.Equal(catalog, string.Join(" ", Enumerable.Range(0, 6).Select(i => TextOf(shop + "/Price" + i))));
        Assert.Equal("USD", TextOf(shop + "/Currency5"));
    }

    [Theory]
    [InlineData("CoinShop", "500Coins", "Coin", 2500)]
    [InlineData("GemShop", "30Gems", "Gem", 45)]
    public void PaidPurchaseAddsWhatItSells(string shop, string button, string key, int amount)
    {
        Store.pays = true;
        Buy(shop, button);

        // 500Coins credits 2500 coins and 30Gems credits 45 gems, and every paid purchase here
        // sets buyAnyThing to 1.
        Assert.Equal(amount, PlayerPrefs.GetInt(key));
        Assert.Equal(1, PlayerPrefs.GetInt("buyAnyThing"));
    }

    [Fact]
    public void DeclinedPurchaseAddsNothing()
    {
        Buy("CoinShop", "500Coins");

        // A declined purchase credits no coins, leaves no buyAnyThing key at all and logs
        // PaymentDeclined.
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.False(PlayerPrefs.HasKey("buyAnyThing"));
        Assert.Contains("PaymentDeclined", output.ToString());
    }

    [Theory]
    [InlineData("CoinShop")]
    [InlineData("GemShop")]
    public void PaidStarterPackGrantsCoinsAndGems(string shop)
    {
        Store.pays = true;
        Buy(shop, "btnBuyStarterPack");

        // From either shop the starter pack gives 4000 coins and 25 gems and records
        // is_buy_starter_pack.
        Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(25, PlayerPrefs.GetInt("Gem"));
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
    }

    [Fact]
    public void StarterPackOfferShowsItsPriceAndGoesOnceBought()
    {
        Store.pays = true;
        MapScene.Find("StarterPack").SetActive(true);
        Engine.Advance(0.1f);
        // The price label joins the currency code and the price with a space.
        Assert.Equal("USD 3.49", TextOf("StarterPack/StartPackPrice"));

        MapScene.Click("StarterPack/btnBuyStarterPack");
        Engine.Advance(0.1f);
        Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(25, PlayerPrefs.GetInt("Gem"));
        // A successful purchase removes the offer object.
        Assert.Null(MapScene.Find("StarterPack"));
    }

    [Fact]
    public void PaidLivesUpgradeAddsFiveHearts()
    {
        Store.pays = true;
        Buy("LifeShop", "ButtonBuy");

        // The life upgrade stores 5 hearts, updates both the shop label and the top bar, and hides
        // its buy button.
        Assert.Equal(5, PlayerPrefs.GetInt("Heart"));
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_life"));
        Assert.Equal("5", TextOf("LifeShop/NumberLife"));
        Assert.Equal("5", TextOf("TopBar/Heart"));
        Assert.False(MapScene.Find("LifeShop/ButtonBuy").activeSelf);
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 2)]
    public void StarterPackBoughtInAGameShowsTheWinPanelOrGoesBackToTheMap(bool won, int scene)
    {
        // A GameManage with win and lose panels stands in for a running game; exactly one panel
        // stays active, marking a won or lost game.
        var game = new GameObject("Game");
        var manage = game.AddComponent<GameManage>();
        game.AddComponent<GameLost>();
        manage._gameWin = new GameObject("Win");
        manage._gameLose = new GameObject("Lose");
        (won ? manage._gameLose : manage._gameWin).SetActive(false);
        Store.pays = true;
        Buy("LifeShop", "btnBuyStarterPack");

        Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
        // After buying, the life shop is destroyed; a won game keeps the win panel shown and the
        // map (index 0) active, while a lost game loads build index 2.
        Assert.Null(MapScene.Find("LifeShop"));
        // _gameWin is tested with Unity's implicit bool, so a destroyed panel counts as not shown.
        Assert.Equal(won, manage._gameWin && manage._gameWin.activeSelf);
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void RestoreNeedsTheStoreAndThisPlatform()
    {
        MapScene.Find("CoinShop").SetActive(true);
        MapScene.Click("CoinShop/Restore");
        // Clicking Restore before any time has passed reports the store as not initialized.
        Assert.Contains("RestorePurchases FAIL. Not initialized.", output.ToString());

        Engine.Advance(0.1f);
        MapScene.Click("CoinShop/Restore");
        // Once the store is initialized, restore still fails on this platform.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform.", output.ToString());
    }
}
