// Stand-in for Plugin.InAppBilling: it answers unpaid. Only a test's own call may make a purchase succeed (CrossInAppBilling.TestPurchase).
using Microsoft.Maui;

namespace Plugin.InAppBilling
{
    /// <summary>
    /// Keeps purchases in memory: PurchaseAsync returns and records the purchase a test put in
    /// CrossInAppBilling.TestPurchase, then clears it, and FinalizePurchaseAsync acknowledges
    /// purchases whose token matches.
    /// </summary>
    public enum ItemType { InAppPurchase, InAppPurchaseConsumable, Subscription }
    public enum PurchaseState { Unknown, Purchased, Canceled, Refunded, Purchasing, Failed, Restored, Deferred, PaymentPending }
    public enum PurchaseError { BillingUnavailable, UserCancelled, GeneralError }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message = null) : base(message ?? error.ToString()) => PurchaseError = error;
        public PurchaseError PurchaseError { get; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public string PurchaseToken { get; set; }
        public int Quantity { get; set; } = 1;
        public bool AutoRenewing { get; set; }
        public bool? IsAcknowledged { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingImplementation
    {
        readonly List<InAppBillingPurchase> purchases = new();

        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);
        public Task DisconnectAsync() => Task.CompletedTask;

        /// <summary>
        /// Ignores itemType and returns every recorded purchase, where the plugin asks the store
        /// for purchases of that type.
        /// </summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (purchases) return Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases.ToList());
        }

        // Null (nothing bought) unless a test put its purchase in CrossInAppBilling.TestPurchase.
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null)
        {
            var purchase = CrossInAppBilling.TestPurchase;
            CrossInAppBilling.TestPurchase = null;
            if (purchase == null) DeviceHost.Log($"[billing] {productId}: not purchased");
            else lock (purchases) purchases.Add(purchase);
            return Task.FromResult(purchase);
        }

        public Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier)
        {
            lock (purchases)
                return Task.FromResult<IEnumerable<(string, bool)>>(transactionIdentifier.Select(token =>
                {
                    var found = purchases.Where(p => p.PurchaseToken == token).ToList();
                    found.ForEach(p => p.IsAcknowledged = true);
                    return (token, found.Count > 0);
                }).ToList());
        }
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new();

        // Set by tests only: the purchase the next PurchaseAsync returns.
        public static InAppBillingPurchase TestPurchase { get; set; }
    }
}
