// Stand-in for Unity IAP's product type (no store here: nothing makes one).
namespace UnityEngine.Purchasing;

public class Product { public ProductMetadata metadata; }
public class ProductMetadata { public string localizedPriceString; }
