// Stand-in for the store billing behind IabUnity: the Google Play / App Store in-app purchase
// plug-in. No store can be reached here, so every purchase answers unpaid (callback(false)), unless
// a test's own call sets AnswerPaid; a product id not given to OnInit is never paid.
using System.Collections.Generic;
using UnityEngine;

public class IabUnity : MonoBehaviour
{
    /// <summary>Set only by a test, to make known products answer paid.</summary>
    public static bool AnswerPaid = false;

    private List<string> m_ProductIds = new List<string>();

    public void OnInit(List<string> productIds)
    {
        m_ProductIds = productIds != null ? new List<string>(productIds) : new List<string>();
        Debug.Log("IabUnity OnInit: " + m_ProductIds.Count + " products");
    }

    public void BuyProductID(string productId, CBFuncToBool callback)
    {
        bool paid = AnswerPaid && productId != null && m_ProductIds.Contains(productId);
        Debug.Log("IabUnity BuyProductID " + productId + ": " + (paid ? "paid" : "not paid"));
        if (callback != null)
            callback(paid);
    }
}
