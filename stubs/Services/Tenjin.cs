// Stand-in for the Tenjin SDK: events and transactions are printed.
using UnityEngine;

public class BaseTenjin
{
    public void SendEvent(string eventName)
    {
        Debug.Log("[Tenjin] " + eventName);
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Debug.Log("[Tenjin] " + eventName + " " + eventValue);
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        // Drops transactionId, receipt and signature, which Tenjin uses to validate the purchase.
        Debug.Log("[Tenjin] transaction " + productId + " " + quantity + " x " + unitPrice + " " + currencyCode);
    }
}

public static class Tenjin
{
    static BaseTenjin instance;

    public static BaseTenjin getInstance(string apiKey)
    {
        return instance ??= new BaseTenjin();
    }
}
