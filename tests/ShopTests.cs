/*
 * Checks the character shop: how each tile shows ownership, price and affordability, buying with
 * coins or gems, choosing an owned character, and closing the shop. OpenShop sets the coins and
 * gems before opening, so each test fixes what can be afforded, and returns what Do printed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    static string OpenShop(int coins, int gems)
    {
        (Global.coins, Global.gems) = (coins, gems);
        return Do("MenuManager OpenShop");
    }

    static string Text(string name) { return Get<Text>(name).text; }

    static bool Enabled(string name) { return Get<Button>(name).interactable; }

    [Fact]
    public void ShopListsATilePerCharacterWithItsStateAndTheOwnedOnes()
    {
        string printed = OpenShop(30, 3);
        // Zed's tile prints as disabled because neither 30 coins nor 3 gems can pay for it.
        Assert.Contains("GemsLabel: 0\nBuyLabel: BUY\nNameLabel: Max", printed);
        Assert.Contains("CharShopObject(Clone) disabled\nBuyLabel: BUY\nNameLabel: Zed", printed);
        Assert.Equal(("Bob", "OWNED", false), (Text("ShopContent/0/NameLabel"), Text("ShopContent/0/BuyLabel"), Enabled("ShopContent/0")));
        // Max costs 25 coins or 2 gems, so with 30 coins its tile is green and clickable; the
        // fourth tile is a placeholder, and only Bob is owned at the start.
        Assert.Equal(("Max", "25", "2"), (Text("ShopContent/1/NameLabel"), Text("ShopContent/1/CoinsLabel"), Text("ShopContent/1/GemsLabel")));
        Assert.Equal(("BUY", true, Color.green), (Text("ShopContent/1/BuyLabel"), Enabled("ShopContent/1"), Get<Image>("ShopContent/1").color));
        Assert.Equal(("BUY", false, Color.red), (Text("ShopContent/2/BuyLabel"), Enabled("ShopContent/2"), Get<Image>("ShopContent/2").color));
        Assert.Equal(4, Find("ShopContent").transform.childCount);
        Assert.Equal("Coming soon", Text("ShopContent/3/ComingSoonLabel"));
        Assert.Equal(1, Find("OwnedContent").transform.childCount);
        Assert.Equal("Bob", Text("OwnedContent/0/NameLabel"));
    }

    [Fact]
    public void BuyingWithGemsOrCoinsSpendsOwnsSavesAndRebuildsTheLists()
    {
        OpenShop(30, 5);
        Do("ShopContent/2 BuyItemClicked");
        Assert.Equal("Zed", Text("CharName"));
        Assert.False(Enabled("CoinsBuyButton"));
        // With 5 gems only the gems button works for Zed; buying rebuilds the tiles, marks Zed
        // owned and closes the panel.
        Assert.Contains("CharShopObject(Clone) disabled\nBuyLabel: OWNED\nNameLabel: Zed", Do("ShopCanvas BuyForGemsClicked"));
        Assert.False(Find("BuyItemPanel").activeSelf);
        Do("ShopContent/1 BuyItemClicked");
        Assert.False(Enabled("GemsBuyButton"));
        Do("ShopCanvas BuyForCoinsClicked");
        Assert.Equal(("OWNED", "OWNED", 3), (Text("ShopContent/1/BuyLabel"), Text("ShopContent/2/BuyLabel"), Find("OwnedContent").transform.childCount));
        // start again without quitting, so only the purchases' own saves count
        Host.Start();
        // Worked balance: 30 − 25 coins for Max leaves 5, and 5 − 5 gems for Zed leaves 0;
        // charsOwned keeps purchase order.
        Assert.Equal((5, 0), (Global.coins, Global.gems));
        Assert.Equal(new[] { 0, 2, 1 }, Global.charsOwned);
    }

    [Fact]
    public void FundCodesLetEitherCurrencyBuyAndOfferBothWhenBothSuffice()
    {
        OpenShop(25, 5);
        // 5 gems alone pay for Zed, so its tile is clickable with only 25 coins.
        Assert.True(Enabled("ShopContent/2"));
        Do("ShopContent/2 BuyItemClicked", "ShopContent/1 BuyItemClicked");
        Assert.Equal("Max", Text("CharName"));
        Assert.True(Enabled("CoinsBuyButton") && Enabled("GemsBuyButton"));
        (Global.coins, Global.gems) = (59, 4);
        Assert.Equal(1, Global.NotPurchasedAndEnoughFunds(2, 60, 5));
        Assert.Equal(0, Global.CheckFundsAvailable(2, 60, 5));
    }

    [Fact]
    public void SelectingAnOwnedCharacterIsSavedAndSpawnedInTheNextLevel()
    {
        // Owning id 1 puts Max second in the owned list; the choice must survive Host.Start and
        // decide which player the level spawns.
        Global.charsOwned.Add(1);
        OpenShop(0, 0);
        Do("OwnedContent/1 SelectItemClicked");
        Assert.Equal(1, Global.charSelected);
        Assert.Equal("SELECTED", Text("OwnedContent/1/SelectLabel"));
        Host.Start();
        Assert.Equal(1, Global.charSelected);
        PlayLevel(2);
        Assert.StartsWith("Max", Player.name);
    }

    [Fact]
    public void CloseShopUnloadsItAndLeavesLevelSelect()
    {
        ToLevelSelect();
        Do("LevelSelectManager OpenShop", "ShopCanvas CloseShop");
        Assert.Null(Find("ShopCanvas"));
        Assert.Null(Find("CharShopObject"));
        Assert.Equal("LevelSelect", Scene);
        Assert.True(Find("TownSelectCanvas").activeSelf);
    }
}
