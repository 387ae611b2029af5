// Stand-in for Easy Mobile's in-app purchasing: it answers every purchase unpaid, unless a test sets paid.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace EasyMobile {
  public class IAPProduct {
    public string Id { get; set; }
    public string Name { get; set; }
    public string Price { get; set; }
    public string Description { get; set; }
  }

  public static class EM_Settings {
    public static class InAppPurchasing {
      public static IAPProduct[] Products = new IAPProduct[0];
    }
  }

  public static class MobileNativeUI {
    /// <summary>
    /// Prints the alert to the console, where Easy Mobile shows a native dialog.
    /// </summary>
    public static void Alert(string title, string message) { Console.WriteLine(title + ": " + message); }
  }

  public static class IAPManager {
    public static event Action InitializeCompleted, InitializeFailed, RestoreCompleted, RestoreFailed;
    public static event Action<IAPProduct> PurchaseCompleted, PurchaseFailed;

    private static bool initialized;
    internal static bool paid;

    public static bool IsInitialized() { return initialized; }

    public static void InitializePurchasing() {
      initialized = EM_Settings.InAppPurchasing.Products.Length > 0;
      Raise(initialized ? InitializeCompleted : InitializeFailed);
    }

    /// <summary>
    /// Answers at once from the paid flag, where Easy Mobile's purchase goes through the app store
    /// and reports later.
    /// </summary>
    public static void Purchase(IAPProduct product) {
      Action<IAPProduct> answer = paid ? PurchaseCompleted : PurchaseFailed;
      if (answer != null) answer(product);
    }

    public static void PurchaseWithId(string id) {
      IAPProduct product = EM_Settings.InAppPurchasing.Products.FirstOrDefault(p => p.Id == id);
      if (product == null) {
        Debug.Log("IAPManager: no product with id " + id);
        return;
      }
      Purchase(product);
    }

    public static void RestorePurchases() {
      Raise(initialized ? RestoreCompleted : RestoreFailed);
    }

    public static ProductMetadata GetProductLocalizedData(string name) {
      IAPProduct product = EM_Settings.InAppPurchasing.Products.FirstOrDefault(p => p.Name == name);
      if (!initialized || product == null) return null;
      return new ProductMetadata { localizedPriceString = product.Price, localizedTitle = product.Name, localizedDescription = product.Description };
    }

    private static void Raise(Action answer) {
      if (answer != null) answer();
    }
  }
}
