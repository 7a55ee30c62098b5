// Stand-in for the store billing behind IapSample: the One Store in-app purchase plug-in. No store
// can be reached here, so every purchase answers unpaid (callback(false)), unless a test's own call
// sets AnswerPaid.
using UnityEngine;

public class IapSample : MonoBehaviour
{
    /// <summary>Set only by a test, to make purchases answer paid.</summary>
    public static bool AnswerPaid = false;

    public void BuyItem(string productId, string productName, CBFuncToBool callback)
    {
        bool paid = AnswerPaid;
        Debug.Log("IapSample BuyItem " + productId + " (" + productName + "): " + (paid ? "paid" : "not paid"));
        if (callback != null)
            callback(paid);
    }
}
