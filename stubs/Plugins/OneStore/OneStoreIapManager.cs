// Stand-in for OneStoreIapManager (ONE store in-app purchase plug-in): the store initializes
// ("0"), but a purchase answers unpaid: a result whose code is not "0000". Only a test may set
// another answer (SetBuyAnswerForTest).
using System;
using UnityEngine;

public class OneStoreIapManager : MonoBehaviour
{
    private const string UnpaidAnswer = "{\"result\":{\"code\":\"1\",\"message\":\"Not paid: no ONE store in this build.\"}}";

    private static string s_BuyAnswerForTest;

    /// <summary>
    /// For tests only: the JSON that each purchase answers with; null restores the unpaid answer.
    /// </summary>
    internal static void SetBuyAnswerForTest(string json)
    {
        s_BuyAnswerForTest = json;
    }

    public void RequestlAPInit(ELOCAL loacle, EPAYMENT_STORE storeType, int idx, string key, Action<string> callback)
    {
        if (callback != null)
            callback("0");
    }

    public void RequestlAPBuy(string productId, string payload, Action<string> callback)
    {
        if (callback != null)
            callback(s_BuyAnswerForTest ?? UnpaidAnswer);
    }
}
