// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: it gives each product a price and answers
// every purchase unpaid (failed); only a test's own call to PayPurchasesForTest makes it complete them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider { }

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> ids = new List<string>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			ids.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// The prices are fixed, not fetched from a store: product i gets _prices[i % 4], so a
		/// fifth product would cost $0.99 again.
		/// </summary>
		private static readonly string[] _prices = { "$0.99", "$2.99", "$4.99", "$9.99" };
		private static bool _pays;

		internal static void Reset() { _pays = false; }

		/// <summary>For tests only: the stand-in completes the purchases that follow instead of declining them.</summary>
		public static void PayPurchasesForTest() { _pays = true; }

		/// <summary>
		/// OnInitialized is called before this returns and OnInitializeFailed never is, unlike
		/// Unity IAP, which answers later and can fail.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new StoreController(listener);
			for (int i = 0; i < builder.ids.Count; i++)
				controller.products.all.Add(new Product
				{
					definition = new ProductDefinition { id = builder.ids[i] },
					metadata = new ProductMetadata { localizedPriceString = _prices[i % _prices.Length] }
				});
			listener.OnInitialized(controller, controller);
		}

		private class StoreController : IStoreController, IExtensionProvider
		{
			private readonly IStoreListener _listener;

			public StoreController(IStoreListener listener) { _listener = listener; }

			public ProductCollection products { get; } = new ProductCollection();

			/// <summary>
			/// Answers at once and declines unless PayPurchasesForTest was called; the result of
			/// ProcessPurchase is ignored.
			/// </summary>
			public void InitiatePurchase(Product product)
			{
				Console.WriteLine("Purchasing " + product.definition.id + " for " + product.metadata.localizedPriceString);
				if (_pays)
					_listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				else
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}
	}
}
