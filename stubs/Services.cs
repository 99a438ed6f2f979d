// Stand-ins for the services the game reaches that cannot run here: Unity Ads
// (UnityEngine.Advertisements), Unity IAP (UnityEngine.Purchasing) and the Social API
// (UnityEngine.Social, UnityEngine.SocialPlatforms). No ad plays: Show answers Finished. The store
// answers UNPAID: every purchase fails as declined, no product holds a receipt, prices are empty.
// Social signs the local user in, records what is reported and answers success.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            Debug.Log("Advertisement.Show: " + placementId);
            // The callback runs before Show returns, where Unity Ads calls it only after the ad
            // closes.
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }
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
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.All(p => p.definition.id != id)) products.Add(new Product(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public string receipt;
        public bool hasReceipt => receipt != null;
        internal Product(string id, ProductType type) { definition = new ProductDefinition { id = id, type = type }; }
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = new ProductCollection { all = builder.products.ToArray() } };
            // OnInitialized is called at once, inside Initialize, with one object as controller
            // and extensions; Unity IAP reports initialization later, asynchronously.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            /// <summary>No payment can be made here: the store declines.</summary>
            public void InitiatePurchase(string productId)
            {
                Product p = products.WithID(productId);
                Debug.Log("Store: purchase of " + productId + " declined");
                listener.OnPurchaseFailed(p, p == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        static ILocalUser user = new LocalUser();
        /// <summary>What was reported, e.g. "score 3 board" or "progress id 100".</summary>
        public static readonly List<string> reported = new List<string>();

        public static ILocalUser localUser => user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reported.Add("score " + score + " " + board);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reported.Add("progress " + achievementID + " " + progress);
            callback(true);
        }

        public static void ShowAchievementsUI() => reported.Add("achievements shown");

        internal static void Clear()
        {
            user = new LocalUser();
            reported.Clear();
        }
    }
}
