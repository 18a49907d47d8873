/*
 * Reports a product as bought when the store holds its receipt.
 */
using UnityEngine.Purchasing;

public class Purchaser
{
  public const string ProductUnlockBasic = "unlock_basic";

  public static bool checkIfPurchased(string productId)
  {
    return Store.HasReceipt(productId);
  }
}
