// Stand-in for UnityEngine.Purchasing (the billing service). There is no store: products have a
// placeholder price "-", and every purchase fails (OnPurchaseFailed) unless a test has called
// UnityPurchasing.PayForTest(true); only then does InitiatePurchase call ProcessPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PurchasingUnavailable }
	public enum InitializationFailureReason { PurchasingUnavailable }

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider { }

	public class ProductDefinition {
		public string id, storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata {
		public string localizedPriceString;
	}

	public class Product {
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
	}

	public class ProductCollection {
		public Product[] all;
		public Product WithID(string id){ return Array.Find(all, p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance(){ return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module){ return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type){
			products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing {
		static bool pay;

		// For tests only: makes every later purchase pay (true) or fail again (false).
		public static void PayForTest(bool pay){ UnityPurchasing.pay = pay; }

		/// <summary>
		/// This stub calls OnInitialized at once, before Initialize returns, and never calls
		/// OnInitializeFailed; Unity IAP initializes asynchronously and reports to the listener
		/// later.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder){
			var all = builder.products.ConvertAll(d => new Product {
				definition = d, metadata = new ProductMetadata { localizedPriceString = "-" }, availableToPurchase = true });
			listener.OnInitialized(new Controller { listener = listener, products = new ProductCollection { all = all.ToArray() } }, new Extensions());
		}

		class Extensions : IExtensionProvider { }

		class Controller : IStoreController {
			internal IStoreListener listener;
			public ProductCollection products { get; internal set; }

			/// <summary>
			/// The outcome is delivered inside this call, and ProcessPurchase's returned result is
			/// ignored; in Unity IAP the purchase result arrives later through the listener.
			/// </summary>
			public void InitiatePurchase(Product product){
				if (pay) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
			}
		}
	}
}
