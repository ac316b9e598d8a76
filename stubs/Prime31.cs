// Stand-in for the Google Play billing plug-in: a store with a small table of products that
// answers unpaid. Only a test's own call sets it to take payment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;

		public override string ToString() => productId;
	}

	public class GoogleSkuInfo
	{
		public string productId, price, priceCurrencyCode;

		public override string ToString() => productId + " " + price + priceCurrencyCode;
	}

	public static class GoogleIABManager
	{
		public static Action billingSupportedEvent;
		public static Action<GooglePurchase> purchaseSucceededEvent;
		public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	}

	public static class GoogleIAB
	{
		public static bool paysForTests;
		static readonly HashSet<string> owned = new HashSet<string>();
		static readonly string[] listed = { "money0 0.99", "money1 1.99", "money2 2.99", "money3 3.99", "money4 9.99", "removeads 1.99" };

		public static void init(string publicKey)
		{
			// The key is ignored and the event fires at once; the real plug-in answers
			// asynchronously.
			GoogleIABManager.billingSupportedEvent?.Invoke();
		}

		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.queryInventorySucceededEvent?.Invoke(
				skus.Where(owned.Contains).Select(s => new GooglePurchase { productId = s }).ToList(),
				listed.Select(l => l.Split(' ')).Where(l => skus.Contains(l[0]))
					.Select(l => new GoogleSkuInfo { productId = l[0], price = l[1], priceCurrencyCode = "USD" }).ToList());
		}

		public static void purchaseProduct(string sku)
		{
			if (paysForTests)
			{
				owned.Add(sku);
				GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
			}
		}

		public static void consumeProduct(string sku)
		{
			owned.Remove(sku);
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			foreach (object item in obj as IEnumerable ?? new[] { obj })
			{
				Console.WriteLine(item);
			}
		}
	}
}
