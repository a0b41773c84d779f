// Stand-in for the in-app store (UnityEngine.Purchasing), a billing service, so it answers unpaid:
// a purchase prints its product and fails with PaymentDeclined. Only a test's own call sets it to
// pay, and then it hands the product to ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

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

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Every product is always purchasable in this stub, whereas in Unity IAP this value comes
        /// from the store's answer for that product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Whether purchases are paid; only a test's own call sets it.</summary>
        internal static bool pays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized runs at once, inside Initialize, in this stub; Unity IAP calls it
            // later, after the store has answered.
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }

        class Extensions : IExtensionProvider { }

        class Store : IStoreController
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("purchase " + product.definition.id + (pays ? ": paid" : ": declined"));
                if (pays)
                {
                    // The returned result is ignored in this stub, whereas in Unity IAP it decides
                    // whether the transaction is finished or left pending.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
