// Stand-in for Unity IAP (UnityEngine.Purchasing), the store that Purchaser asks for receipts. No store is
// reached: nothing is paid unless a test's own call records it.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
  public static class Store
  {
    static readonly HashSet<string> receipts = new HashSet<string>();

    public static bool HasReceipt(string productId) => receipts.Contains(productId);

    // Only the tests see this.
    internal static void SetReceipt(string productId, bool paid)
    {
      if (paid) receipts.Add(productId);
      else receipts.Remove(productId);
    }
  }
}
