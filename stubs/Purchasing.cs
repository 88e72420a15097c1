// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: no store is asked. Initialize
// hands the listener the builder's products, and every purchase answers unpaid; only a test's own call
// (CompletePurchase, visible to the tests alone) completes one.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		AppNotKnown,
		PurchasingUnavailable,
		NoProductsAvailable
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
	}

	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class ProductMetadata
	{
		public string localizedTitle, localizedDescription, isoCurrencyCode, localizedPriceString;
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public string receipt;
		public bool availableToPurchase;
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	// Each product's id in each store.
	public class IDs : IEnumerable
	{
		private readonly List<(string id, string store)> ids = new List<(string, string)>();

		public void Add(string id, string store)
		{
			ids.Add((id, store));
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ids.GetEnumerator();
		}
	}

	public class StandardPurchasingModule
	{
		public bool useMockBillingSystem;

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>()
		{
			return (T)(object)this;
		}

		// No store checks receipts here, so the key is not needed.
		public void SetPublicKey(string key)
		{
		}

		/// <summary>
		/// This stub ignores the type and store ids, unlike Unity IAP. Every product is available
		/// and titled by its own id.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product
			{
				definition = new ProductDefinition { id = id },
				metadata = new ProductMetadata { localizedTitle = id },
				availableToPurchase = true
			});
			return this;
		}
	}

	public static class UnityPurchasing
	{
		private static IStoreListener listener;
		private static Store store;

		public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
		{
			listener = storeListener;
			store = new Store { products = new ProductCollection { all = builder.products.ToArray() } };
			// This stub calls OnInitialized at once, inside Initialize, where Unity IAP calls it
			// later, once the store answers.
			listener.OnInitialized(store, store);
		}

		// For the tests alone: the store completes a purchase of that product.
		internal static void CompletePurchase(string productId)
		{
			listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = store.products.WithID(productId) });
		}

		private class Store : IStoreController, IExtensionProvider
		{
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product)
			{
				Engine.Log("store: " + product.definition.id + " not paid");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			// No platform extensions here.
			public T GetExtension<T>()
			{
				return default(T);
			}
		}
	}
}
