/*
 * Connects the game to the in-app billing plugin. Start initialises billing, and once billing is
 * reported as supported, the handler queries inventory for all six product IDs. The inventory
 * callback restores the ad-removal flag from owned purchases and, when main is set, fills the
 * pause menu's price labels. The purchase callback adds money or sets the ad flag according to the
 * product ID. Handlers are subscribed in OnEnable and removed in OnDisable, so callbacks only
 * reach an enabled component.
 */
using UnityEngine;

public class InAppWrapper : MonoBehaviour
{
	public MainGameplay main;

	private void OnEnable()
	{
		Prime31.GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
	}

	private void OnDisable()
	{
		Prime31.GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
	}

	private void Start()
	{
		string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		Prime31.GoogleIAB.init(base64EncodedPublicKey);
	}

	public void PurchaseProduct(string p_id)
	{
		Prime31.GoogleIAB.purchaseProduct(p_id);
	}

	public void RestorePurchases()
	{
		// Asks only for the ad-removal item; the result arrives through
		// queryInventorySucceededEvent, which sets the flag again if the item is owned.
		Prime31.GoogleIAB.queryInventory(new string[1] { "removeads" });
	}

	private void billingSupportedEvent()
	{
		Debug.Log("billingSupportedEvent");
		string[] skus = new string[6] { "money0", "money1", "money2", "money3", "money4", "removeads" };
		Prime31.GoogleIAB.queryInventory(skus);
	}

	private void purchaseSucceededEvent(Prime31.GooglePurchase purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);
		// Each money pack is consumed right after it is credited, so the same product can be
		// bought again; for example, money4 also sets the ad flag and adds 1,500,000. These are
		// separate ifs, but each ID matches at most one branch.
		if (purchase.productId == "money0")
		{
			Level.SetMoney(Level.GetMoney() + 100000);
			Prime31.GoogleIAB.consumeProduct("money0");
			main.pause_menu.UpdateStats();
		}
		if (purchase.productId == "money1")
		{
			Level.SetMoney(Level.GetMoney() + 200000);
			Prime31.GoogleIAB.consumeProduct("money1");
			main.pause_menu.UpdateStats();
		}
		if (purchase.productId == "money2")
		{
			Level.SetMoney(Level.GetMoney() + 350000);
			Prime31.GoogleIAB.consumeProduct("money2");
			main.pause_menu.UpdateStats();
		}
		if (purchase.productId == "money3")
		{
			Level.SetMoney(Level.GetMoney() + 500000);
			Prime31.GoogleIAB.consumeProduct("money3");
			main.pause_menu.UpdateStats();
		}
		if (purchase.productId == "money4")
		{
			Level.SetRemoveAds(1);
			Level.SetMoney(Level.GetMoney() + 1500000);
			Prime31.GoogleIAB.consumeProduct("money4");
			main.pause_menu.UpdateStats();
		}
		if (purchase.productId == "removeads")
		{
			// Not consumed here, so later inventory queries can report this purchase again.
			Level.SetRemoveAds(1);
		}
	}

	private void queryInventorySucceededEvent(System.Collections.Generic.List<Prime31.GooglePurchase> purchases, System.Collections.Generic.List<Prime31.GoogleSkuInfo> skus)
	{
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
		for (int i = 0; i < purchases.Count; i++)
		{
			if (purchases[i].productId == "removeads")
			{
				Level.SetRemoveAds(1);
			}
		}
		if (main != null)
		{
			for (int i = 0; i < skus.Count; i++)
			{
				if (skus[i].productId == "money0")
				{
					// The label text is the price followed directly by the currency code, with no
					// separator.
					main.pause_menu.price_money0.text = skus[i].price + skus[i].priceCurrencyCode;
				}
				if (skus[i].productId == "money1")
				{
					main.pause_menu.price_money1.text = skus[i].price + skus[i].priceCurrencyCode;
				}
				if (skus[i].productId == "money2")
				{
					main.pause_menu.price_money2.text = skus[i].price + skus[i].priceCurrencyCode;
				}
				if (skus[i].productId == "money3")
				{
					main.pause_menu.price_money3.text = skus[i].price + skus[i].priceCurrencyCode;
				}
				if (skus[i].productId == "money4")
				{
					main.pause_menu.price_money4.text = skus[i].price + skus[i].priceCurrencyCode;
				}
				if (skus[i].productId == "removeads")
				{
					main.pause_menu.price_ads.text = skus[i].price + skus[i].priceCurrencyCode;
				}
			}
		}
	}
}
