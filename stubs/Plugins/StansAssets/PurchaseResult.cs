// Stand-in for SA.IOSNative.StoreKit.PurchaseResult (Stan's Assets IOS Native): the outcome of a
// StoreKit purchase of one product.
using SA.Common.Models;

namespace SA.IOSNative.StoreKit
{
    public class PurchaseResult : Result
    {
        public PurchaseResult(string productIdentifier, Error error)
            : base(error)
        {
            ProductIdentifier = productIdentifier;
        }

        public PurchaseResult(string productIdentifier)
        {
            ProductIdentifier = productIdentifier;
        }

        public string ProductIdentifier { get; private set; }
    }
}
