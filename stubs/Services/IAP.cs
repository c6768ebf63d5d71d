// Stand-in for the billing service (Unity IAP): no store here, every purchase is refused (unpaid).
// State is static; verified transactions exist only when a test adds one.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace GamePurchasing;

public class IAPTransaction { public string productId; }

public class IAPManager
{
    static IAPManager _instance;
    static List<IAPTransaction> _verified;
    public static IAPManager Instance => _instance ??= new IAPManager();
    static List<IAPTransaction> Verified => _verified ??= new List<IAPTransaction>();

    public bool billingDisabled => false;

    public List<IAPTransaction> GetVerifiedIAPData() => new List<IAPTransaction>(Verified);
    public void AddVerifiedTransaction(string productId) => Verified.Add(new IAPTransaction { productId = productId });

    public void RemoveTransaction(IAPTransaction item, bool consumed)
    {
        Debug.Log($"IAP: remove transaction {item.productId} (consumed {consumed})");
        Verified.Remove(item);
    }

    public Product GetProduct(string id) => null;

    public bool PurchaseProduct(string id)
    {
        Debug.Log("IAP: purchase of " + id + " refused (no store, unpaid)");
        return false;
    }
}
