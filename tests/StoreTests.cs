/*
 * Checks the in-app store of a fresh scene per test against GoogleIAB: shown prices, coin packs,
 * remove-ads, restore and a disabled store. xUnit makes a new instance, and so a new Scene, for
 * each test and disposes it afterwards; PlayerPrefs and GoogleIAB's static state outlive a test,
 * which is why parallel runs are off.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StoreTests : IDisposable
{
	readonly Scene scene = new Scene();

	static int RemoveAds => PlayerPrefs.GetInt("remove_ads");

	public void Dispose()
	{
		scene.Dispose();
		// Buying removeads puts it in GoogleIAB's static owned set; consuming it here keeps a
		// later restore test from finding it.
		GoogleIAB.paysForTests = false;
		GoogleIAB.consumeProduct("removeads");
	}

	[Fact]
	public void StartUpShowsEachPriceWithItsCurrency()
	{
		PauseMenu menu = scene.main.pause_menu;
		Assert.Equal("0.99USD", menu.price_money0.text);
		Assert.Equal("9.99USD", menu.price_money4.text);
		Assert.Equal("1.99USD", menu.price_ads.text);
	}

	[Fact]
	public void CoinPacksAddTheirMoneyOnlyWhenPaidAndAreConsumed()
	{
		int money = Level.GetMoney();
		scene.store.PurchaseProduct("money0");
		Assert.Equal(money, Level.GetMoney());

		GoogleIAB.paysForTests = true;
		Level.SetRemoveAds(0);
		string[] skus = { "money0", "money1", "money2", "money3", "money4" };
		// Expected money per pack; money4 is also expected to set remove-ads, since the flag is 0
		// before each purchase and 1 after the loop.
		int[] amounts = { 100000, 200000, 350000, 500000, 1500000 };
		for (int i = 0; i < skus.Length; i++)
		{
			Assert.Equal(0, RemoveAds);
			scene.store.PurchaseProduct(skus[i]);
			money += amounts[i];
			Assert.Equal(money.ToString(), scene.main.pause_menu.money_text.text);
		}
		Assert.Equal(1, RemoveAds);

		List<GooglePurchase> owned = null;
		Action<List<GooglePurchase>, List<GoogleSkuInfo>> inventory = (purchases, listed) => owned = purchases;
		GoogleIABManager.queryInventorySucceededEvent += inventory;
		GoogleIAB.queryInventory(skus);
		GoogleIABManager.queryInventorySucceededEvent -= inventory;
		// Each paid pack is expected to be consumed, so a query reports none of them owned.
		Assert.Empty(owned);
	}

	[Fact]
	public void RemoveAdsRemovesAds()
	{
		Level.SetRemoveAds(0);
		GoogleIAB.paysForTests = true;
		scene.store.PurchaseProduct("removeads");
		Assert.Equal(1, RemoveAds);
	}

	[Fact]
	public void RestoreGivesBackAnOwnedRemoveAdsOnly()
	{
		Level.SetRemoveAds(0);
		scene.store.RestorePurchases();
		Assert.Equal(0, RemoveAds);

		GoogleIAB.paysForTests = true;
		scene.store.PurchaseProduct("removeads");
		Level.SetRemoveAds(0);
		scene.store.RestorePurchases();
		Assert.Equal(1, RemoveAds);
	}

	[Fact]
	public void DisabledStoreHearsNoPurchase()
	{
		int money = Level.GetMoney();
		scene.Command("store OnDisable");
		GoogleIAB.paysForTests = true;
		scene.store.PurchaseProduct("money0");
		Assert.Equal(money, Level.GetMoney());
	}
}
