// Stand-in for SA.IOSNative.StoreKit.PaymentManager (Stan's Assets IOS Native, StoreKit): the store
// loads, but a purchase answers unpaid: OnTransactionComplete reports a failed PurchaseResult.
// Only a test may set another answer (SetPaidForTest).
using System;
using SA.Common.Models;

namespace SA.IOSNative.StoreKit
{
    public class PaymentManager
    {
        private static readonly PaymentManager s_Instance = new PaymentManager();

        private static bool s_PaidForTest;

        public static event Action<Result> OnStoreKitInitComplete;

        public static event Action<PurchaseResult> OnTransactionComplete;

        public static PaymentManager Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// For tests only: true makes each purchase answer paid, false (the default) unpaid.
        /// </summary>
        internal static void SetPaidForTest(bool paid)
        {
            s_PaidForTest = paid;
        }

        /// <summary>
        /// Names a product to load from the App Store; the stand-in sells nothing, so none is kept.
        /// </summary>
        public void AddProductId(string productId)
        {
        }

        public void LoadStore(bool forceLoad)
        {
            Action<Result> handler = OnStoreKitInitComplete;
            if (handler != null)
                handler(new Result());
        }

        public void BuyProduct(string productId)
        {
            PurchaseResult result = s_PaidForTest
                ? new PurchaseResult(productId)
                : new PurchaseResult(productId, new Error(1, "Not paid: no App Store in this build."));
            Action<PurchaseResult> handler = OnTransactionComplete;
            if (handler != null)
                handler(result);
        }
    }
}
