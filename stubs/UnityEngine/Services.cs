// Stand-ins for Unity's services: Analytics (UnityEngine.Analytics: events are kept for the host to read),
// Ads (UnityEngine.Advertisements: an ad is always ready and ends "Finished" on the next frame),
// Remote Settings (UnityEngine.RemoteSettings: the values the host set, else 0) and
// IAP (UnityEngine.Purchasing: the store always answers unpaid).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        internal static int shown;
        public static bool IsReady() { return true; }
        public static void Show(ShowOptions options)
        {
            shown++;
            Engine.nextFrame.Add(() => options.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out var v) ? v : defaultValue;
        }

        internal static void Reset()
        {
            values.Clear();
            Updated = null;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class Product
    {
        public string id { get; internal set; }
        public bool hasReceipt { get; internal set; }
    }

    // On its Button's object: a click is a purchase of productId. The store answers unpaid.
    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            GetComponent<UI.Button>()?.onClick.AddListener(Purchase);
        }

        void Purchase()
        {
            var product = IAPButtonStoreManager.Instance.GetProduct(productId);
            if (product.hasReceipt) onPurchaseComplete.Invoke(product);
            else onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
        }

        public class IAPButtonStoreManager
        {
            public static IAPButtonStoreManager Instance { get; internal set; } = new IAPButtonStoreManager();
            readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

            public Product GetProduct(string productID)
            {
                if (!products.TryGetValue(productID, out var p)) products[productID] = p = new Product { id = productID };
                return p;
            }

            // For tests only: a test's own call may mark a product bought; nothing in the game or the host does.
            public void MarkBoughtForTest(string productID) { GetProduct(productID).hasReceipt = true; }
        }
    }
}
