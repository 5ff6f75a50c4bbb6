// A plain stand-in for Unity IAP's store. It has no prices of its own (its host sets prices) and answers
// every purchase unpaid, unless a test's own call sets paying; then it hands the purchase to ProcessPurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { UserCancelled }

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (string productId);
	}

	public class ProductDefinition
	{
		public string id = null;
		public ProductType type = ProductType.Consumable;
	}

	public class ProductMetadata
	{
		public string localizedPriceString = "";
	}

	public class Product
	{
		public ProductDefinition definition = new ProductDefinition ();
		public ProductMetadata metadata = new ProductMetadata ();
		public string receipt = null;
		public bool hasReceipt { get { return receipt != null; } }
	}

	public class ProductCollection
	{
		public List<Product> all = new List<Product> ();

		public Product WithID (string id)
		{
			return all.Find (p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct = null;
	}

	public class ConfigurationBuilder
	{
		public List<ProductDefinition> products = new List<ProductDefinition> ();

		public static ConfigurationBuilder Instance ()
		{
			return new ConfigurationBuilder ();
		}
		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			ProductDefinition d = new ProductDefinition ();
			d.id = id;
			d.type = type;
			products.Add (d);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static Dictionary<string, string> prices = new Dictionary<string, string> ();
		public static bool paying = false;

		// The store is ready a frame later, as a real store answers after a while.
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController store = new StoreController ();
			store.listener = listener;
			foreach (ProductDefinition d in builder.products) {
				Product p = new Product ();
				p.definition = d;
				if (prices.ContainsKey (d.id) == true) {
					p.metadata.localizedPriceString = prices [d.id];
				}
				store.products.all.Add (p);
			}
			Engine.later.Add (() => listener.OnInitialized (store));
		}

		private class StoreController : IStoreController
		{
			public IStoreListener listener = null;
			public ProductCollection products { get; } = new ProductCollection ();

			public void InitiatePurchase (string productId)
			{
				Product p = products.WithID (productId);
				if (paying == false) {
					Component.print ("store: purchase of " + productId + " declined (unpaid)");
					listener.OnPurchaseFailed (p, PurchaseFailureReason.UserCancelled);
					return;
				}
				Component.print ("store: purchase of " + productId + " paid");
				if (p.definition.type == ProductType.NonConsumable) {
					p.receipt = "receipt:" + productId;
				}
				PurchaseEventArgs e = new PurchaseEventArgs ();
				e.purchasedProduct = p;
				listener.ProcessPurchase (e);
			}
		}
	}
}
