// Stand-in for Unity IAP (UnityEngine.Purchasing, not available here): lists the products it is configured with; every purchase answers unpaid unless a test set StandInStore.NextPurchaseSucceeds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	// The one switch that lets a purchase be paid: set by a test's own call, used up by the next purchase.
	public static class StandInStore
	{
		public static bool NextPurchaseSucceeds;

		internal static bool TakePaidAnswer()
		{
			bool paid = NextPurchaseSucceeds;
			NextPurchaseSucceeds = false;
			return paid;
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	// The store gives no localized prices here: empty price string, price 0, currency USD.
	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		internal ProductMetadata()
		{
			localizedPriceString = string.Empty;
			isoCurrencyCode = "USD";
			localizedPrice = 0m;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition pDefinition)
		{
			definition = pDefinition;
			metadata = new ProductMetadata();
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> _products;

		internal ProductCollection(IEnumerable<Product> pProducts)
		{
			_products = pProducts.ToList();
		}

		public Product WithID(string id)
		{
			return _products.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product pProduct)
		{
			purchasedProduct = pProduct;
		}
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Definitions = new List<ProductDefinition>();

		/// <summary>
		/// The modules are ignored in this stub, while in Unity IAP they decide which store the
		/// builder configures.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (Definitions.All(d => d.id != id))
				Definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		class StandInController : IStoreController, IExtensionProvider
		{
			readonly IStoreListener _listener;

			public StandInController(IStoreListener pListener, ConfigurationBuilder pBuilder)
			{
				_listener = pListener;
				products = new ProductCollection(pBuilder.Definitions.Select(d => new Product(d)));
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				if (product == null || !product.availableToPurchase)
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!StandInStore.TakePaidAnswer())
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = "standin-" + Guid.NewGuid().ToString("N");
				// The receipt has Unity IAP's Store, TransactionID and Payload fields, but the
				// payload is left empty, where a real store puts its own receipt.
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
				// The returned PurchaseProcessingResult is ignored in this stub, while Unity IAP
				// keeps a Pending purchase open and delivers it again until it is confirmed.
				_listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.Definitions.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StandInController controller = new StandInController(listener, builder);
			listener.OnInitialized(controller, controller);
		}
	}
}
