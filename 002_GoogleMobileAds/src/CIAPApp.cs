/*
 * Provides IAP entry points whose bodies do nothing. Init ignores its arguments and callback, and
 * CheckRestoreIAP always returns false.
 */
using System;

public class CIAPApp
{
	public void Init(int idx, string val, Action<string> callback)
	{
	}

	public void Destory()
	{
	}

	public bool CheckRestoreIAP(string productId)
	{
		return false;
	}

	public void AnsPaymentPayload(string purchaseId, string payload)
	{
	}

	public void AnsPaymentPurchaseProduct(EERROR_CODE errorCode)
	{
	}

	public void PaymentRestore()
	{
	}
}
