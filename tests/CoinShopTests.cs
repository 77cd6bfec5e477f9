using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoinShopTests
{
    public CoinShopTests()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        MapScene.Build();
    }

    static string TextOf(string path)
    {
        return MapScene.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void OpenedCoinShopShowsTheStoresPricesOnceItAnswers()
    {
        MapScene.Find("CoinShop").SetActive(true);
        Engine.Advance(0.1f);

        Assert.Equal("USD", TextOf("CoinShop/Currency5"));
        Assert.Equal(new[] { "2.49", "4.49", "8.99", "21.99", "54.99", "109.99" },
            new[] { 0, 1, 2, 3, 4, 5 }.Select(i => TextOf("CoinShop/Price" + i)));
    }
}
