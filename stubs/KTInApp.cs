// Stand-in for the store's billing service, reached through the game's KTInApp: no payment is ever
// taken. Purchase answers unpaid (KTPurchaseFailed); only a test that sets paymentAccepted gets
// KTPurchaseSuccessful, and only for a product set up with InitializeInApps.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KTInApp : MonoBehaviour
{
    static KTInApp instance;
    public event Action<string> KTPurchaseSuccessful, KTPurchaseFailed, KTRestorePurchaseSuccessful, KTRestorePurchaseFailed;
    public readonly Dictionary<string, string> products = new Dictionary<string, string>();
    public bool paymentAccepted;

    public static KTInApp SharedController() { return GameLoop.Service(ref instance); }

    public void InitializeInApps(string[] ids, string[] names, bool flag1, bool flag2)
    {
        for (int i = 0; i < ids.Length; i++) products[ids[i]] = names[i];
        Debug.Log("Billing: products set up: " + string.Join(", ", ids));
    }

    public void Purchase(string productId)
    {
        if (paymentAccepted && products.ContainsKey(productId)) KTPurchaseSuccessful?.Invoke(productId);
        else KTPurchaseFailed?.Invoke("not paid: " + productId);
    }
}
