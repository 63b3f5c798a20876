using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Monetization
{
    /// <summary>
    /// Scene-wide singleton for real-money purchases through Unity IAP. The products are the SKUs
    /// of the bundled data whose cost type is Money, registered under their store id.
    /// </summary>
    public class PurchasesManager : MonoBehaviour, IStoreListener
    {
        private static PurchasesManager _instance;
        public static PurchasesManager Instance
        {
            get { return _instance; }
        }

        private IStoreController _storeController;
        private bool _initializing;

        /// <summary>
        /// Result, message, transaction id, receipt and receipt signature of the purchase in
        /// progress; only one purchase runs at a time.
        /// </summary>
        private Action<bool, string, string, string, string> _onPurchaseResult;

        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public bool IsInitialized()
        {
            return _storeController != null;
        }

        /// <summary>
        /// Safe to call on every menu entry: it does nothing once the store is ready or while it is
        /// starting.
        /// </summary>
        public void InitializePurchasing()
        {
            if (IsInitialized() || _initializing || SkusData.Instance == null)
            {
                return;
            }

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (MoneySkus skuType in Enum.GetValues(typeof(MoneySkus)))
            {
                Sku sku = SkusData.Instance.GetSku(skuType);
                if (sku.costType == InventoryItemType.Money && !string.IsNullOrEmpty(sku.GetId()))
                {
                    builder.AddProduct(sku.GetId(), sku.durable ? ProductType.NonConsumable : ProductType.Consumable);
                }
            }

            _initializing = true;
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyProductID(string pProductId, Action<bool, string, string, string, string> pOnPurchaseResult)
        {
            if (!IsInitialized())
            {
                pOnPurchaseResult(false, "Purchasing is not available", string.Empty, string.Empty, string.Empty);
                return;
            }

            Product product = _storeController.products.WithID(pProductId);
            if (product == null || !product.availableToPurchase)
            {
                pOnPurchaseResult(false, "Product not available", string.Empty, string.Empty, string.Empty);
                return;
            }

            _onPurchaseResult = pOnPurchaseResult;
            _storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// The store's localized price, or empty when the store has none, so Sku shows its bundled
        /// cost instead.
        /// </summary>
        public string GetProductFormattedPrice(string pProductId)
        {
            Product product = GetProduct(pProductId);
            return product != null ? product.metadata.localizedPriceString : string.Empty;
        }

        public string GetProductCurrency(string pProductId)
        {
            Product product = GetProduct(pProductId);
            return product != null ? product.metadata.isoCurrencyCode : string.Empty;
        }

        /// <summary>
        /// The store's price; when the store gives none, the cost of the bundled SKU with that id.
        /// </summary>
        public decimal GetProductPrice(string pProductId)
        {
            Product product = GetProduct(pProductId);
            if (product != null && product.metadata.localizedPrice > 0m)
            {
                return product.metadata.localizedPrice;
            }

            foreach (MoneySkus skuType in Enum.GetValues(typeof(MoneySkus)))
            {
                Sku sku = SkusData.Instance.GetSku(skuType);
                decimal cost;
                if (sku.GetId() == pProductId && decimal.TryParse(sku.cost, NumberStyles.Number, CultureInfo.InvariantCulture, out cost))
                {
                    return cost;
                }
            }
            return 0m;
        }

        private Product GetProduct(string pProductId)
        {
            return IsInitialized() ? _storeController.products.WithID(pProductId) : null;
        }

        public void OnInitialized(IStoreController pController, IExtensionProvider pExtensions)
        {
            _initializing = false;
            _storeController = pController;
        }

        public void OnInitializeFailed(InitializationFailureReason pError)
        {
            _initializing = false;
            Debug.Log("Purchasing failed to initialize: " + pError);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs pArgs)
        {
            Product product = pArgs.purchasedProduct;
            Answer(true, string.Empty, product.transactionID, product.receipt, string.Empty);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product pProduct, PurchaseFailureReason pReason)
        {
            Debug.Log("Purchase of " + (pProduct != null ? pProduct.definition.id : "unknown product") + " failed: " + pReason);
            Answer(false, "Purchase failed: " + pReason, string.Empty, string.Empty, string.Empty);
        }

        private void Answer(bool pResult, string pMessage, string pTransactionId, string pReceipt, string pSignature)
        {
            Action<bool, string, string, string, string> callback = _onPurchaseResult;
            _onPurchaseResult = null;
            if (callback != null)
            {
                callback(pResult, pMessage, pTransactionId, pReceipt, pSignature);
            }
        }
    }
}
