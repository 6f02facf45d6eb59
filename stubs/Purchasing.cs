// Stand-in for Unity IAP (UnityEngine.Purchasing), unpaid: a purchase press reports PurchasingUnavailable and nothing ever completes a purchase.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Purchasing {
    /// <summary>
    /// Only PurchasingUnavailable exists here; Unity IAP's enum also has reasons such as
    /// UserCancelled and PaymentDeclined.
    /// </summary>
    public enum PurchaseFailureReason {
        PurchasingUnavailable
    }

    public enum AppStore { NotSpecified, AmazonAppStore }

    public class ProductDefinition {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class Product {
        public Product(string id) { definition = new ProductDefinition(id); }
        public ProductDefinition definition { get; }
    }

    public class StandardPurchasingModule {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
        // A desktop player has no store.
        public AppStore appStore => AppStore.NotSpecified;
    }

    public class IAPButton : MonoBehaviour {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        public void Purchase() {
            onPurchaseFailed.Invoke(new Product(productId), PurchaseFailureReason.PurchasingUnavailable);
        }
    }
}
