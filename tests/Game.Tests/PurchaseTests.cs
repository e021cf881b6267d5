/*
 * Exercises in-app purchases against StoreStandIn, whose pays flag decides whether a purchase goes
 * through. It covers cash packs bought from the item panel's cash tab, the per-store order of
 * price and purchase events, and restoring owned products on the carriers build. The premium and
 * demo models must ignore the store entirely. Listen records IAP events as short strings so each
 * test compares their exact order.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	public class PurchaseTests : MenuPlay
	{
		[Fact]
		public void CashPackBoughtInTheMenu()
		{
			// Registered at index 1 of IAP_PACKAGES, shown as CashPack2; the unpaid tap changes
			// nothing, and each paid tap adds 2500: 0 → 2500 → 5000.
			StoreStandIn.AddProduct(Constants.IAP_PACKAGES[1], "2500 cash", "$1.99");
			Menu(0, ToItems, ToItems, "tap TabCash", "tap CashPack2/ButtonBuy");
			Assert.Equal("0", Text("CashLabel"));
			StoreStandIn.pays = true;
			string bought = Do("tap CashPack2/ButtonBuy");
			Assert.Contains("Store: paid for cash_pack_2", bought);
			Assert.Equal("2500", Text("CashLabel"));
			Do("tap CashPack2/ButtonBuy");
			Assert.Equal(5000, GameKeys.GetCash());
			NoErrors();
		}

		// Per store: the price requests answered, then an unpaid, an unknown and a paid purchase.
		[Theory]
		[InlineData(Constants.VERSION.Google, false)]
		[InlineData(Constants.VERSION.AndroidAmazon, true)]
		[InlineData(Constants.VERSION.Carriers, true)]
		[InlineData(Constants.VERSION.Samsung, false)]
		public void DeclinedUnlessPaid(Constants.VERSION version, bool quotes)
		{
			Constants.version = version;
			StoreStandIn.AddProduct(Constants.IAP_STARTER_PACK, "Starter", "$2.99");
			LaunchMenu();
			List<string> events = Listen(IAP.instance);
			IAP.instance.RequestProduct(Constants.IAP_STARTER_PACK);
			IAP.instance.RequestProduct("no_such_pack");
			// Only the Amazon and carriers builds answer price requests, and only for the
			// registered product; the unknown ID raises no event on any build.
			Assert.Equal(quotes ? new[] { "price starter_pack $2.99" } : new string[0], events);
			events.Clear();
			IAP.instance.BuyProduct(Constants.IAP_STARTER_PACK);
			IAP.instance.BuyProduct("no_such_pack");
			StoreStandIn.pays = true;
			IAP.instance.BuyProduct(Constants.IAP_STARTER_PACK);
			// Every BuyProduct raises buy first, then failed while unpaid or for an unknown ID,
			// and paid once pays is set.
			Assert.Equal(new[] { "buy", "failed", "buy", "failed", "buy", "paid" }, events);
			NoErrors();
		}

		[Fact]
		public void CarriersRestoreWhatIsOwned()
		{
			Constants.version = Constants.VERSION.Carriers;
			StoreStandIn.AddProduct(Constants.IAP_PACKAGES[0], "1000 cash", "$0.99");
			Menu(0);
			List<string> events = Listen(IAP.instance);
			// Restoring before any purchase fails with a message and a restore-failed event; after
			// cash pack 1 is bought, the same button restores it, and the price event arrives
			// before the buy.
			Assert.Contains("Restore failed: nothing to restore", Do("tap ButtonOptions", "tap ButtonRestore"));
			StoreStandIn.pays = true;
			Do(ToItems, ToItems, "tap TabCash", "tap CashPack1/ButtonBuy");
			Assert.Equal("1000", Text("CashLabel"));
			Assert.Contains("Restored: cash_pack_1", Do("tap ButtonRestore"));
			Assert.Equal(new[] { "restore failed", "price cash_pack_1 $0.99", "buy", "paid", "restored" }, events);
			NoErrors();
		}

		[Fact]
		public void PremiumAndDemoSkipTheStore()
		{
			foreach (Constants.BUSINESS_MODEL model in new[] { Constants.BUSINESS_MODEL.PREMIUM, Constants.BUSINESS_MODEL.DEMO })
			{
				Constants.businessModel = model;
				Constants.version = Constants.VERSION.Carriers;
				StoreStandIn.AddProduct(Constants.IAP_PACKAGES[0], "1000 cash", "$0.99");
				StoreStandIn.pays = true;
				Menu(0);
				// No billing listener is attached, and every IAP call, even a direct Purchased,
				// raises no event, prints nothing from the store and leaves cash at 0.
				Assert.Null(IAP.instance.GetComponent<KaboomInAppBillingEventListener>());
				List<string> events = Listen(IAP.instance);
				IAP.instance.RequestProduct(Constants.IAP_PACKAGES[0]);
				IAP.instance.RestoreAllTransactions();
				IAP.instance.Purchased(Constants.IAP_PACKAGES[0], 1);
				string tapped = Do(ToItems, ToItems, "tap TabCash", "tap CashPack1/ButtonBuy");
				Assert.DoesNotContain("Store:", tapped);
				Assert.Equal(0, GameKeys.GetCash());
				Assert.Empty(events);
			}
			NoErrors();
		}

		/// <summary>
		/// Handlers are added to IAP.instance and left attached; the returned list grows as events
		/// fire.
		/// </summary>
		static List<string> Listen(IAP iap)
		{
			List<string> events = new List<string>();
			iap.OnBuyProductEvent += () => events.Add("buy");
			iap.OnPurchaseSucessEvent += () => events.Add("paid");
			iap.OnPurchaseFailedEvent += () => events.Add("failed");
			iap.OnRestoreSuccessEvent += () => events.Add("restored");
			iap.OnRestoreFailEvent += () => events.Add("restore failed");
			iap.OnProductReceived += p => events.Add("price " + p.productID + " " + p.price);
			return events;
		}
	}
}
