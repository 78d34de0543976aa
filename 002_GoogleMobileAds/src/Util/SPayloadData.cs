namespace Util
{
    /// <summary>
    /// One store order that CPayLoader keeps until the server has confirmed it: the product
    /// bought, its price, and the store's transaction id and receipt once the store has paid.
    /// </summary>
    public struct SPayloadData
    {
        public string productId;
        public string price;
        public string txId;
        public string receipt;
    }
}
