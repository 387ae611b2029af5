/*
 * Checks a ShopIAP from Program.BuildShop against a one-product catalogue through its forwarded
 * events. Dispose resets IAPManager's static state, the paid flag, the catalogue and, by
 * initializing against an empty catalogue, the initialized flag, so each test starts uninitialized
 * and unpaid.
 */
using System;
using System.Collections.Generic;
using EasyMobile;
using Xunit;

public class ShopTests : IDisposable {
  readonly List<string> events = new List<string>();
  readonly ShopIAP shop;

  public ShopTests() {
    EM_Settings.InAppPurchasing.Products = new[] { new IAPProduct { Id = "hints", Name = "Hints" } };
    shop = Program.BuildShop(events.Add);
  }

  public void Dispose() {
    UnityEngine.Object.Destroy(shop.gameObject);
    IAPManager.paid = false;
    EM_Settings.InAppPurchasing.Products = new IAPProduct[0];
    IAPManager.InitializePurchasing();
  }

  [Fact]
  public void InitializeCompletesWithCatalogueAndFailsWithoutOne() {
    shop.Initialize();
    Assert.True(shop.IsInitialized());
    EM_Settings.InAppPurchasing.Products = new IAPProduct[0];
    // The emptied catalogue makes this Initialize fail and IsInitialized turn false.
    shop.Initialize();
    Assert.False(shop.IsInitialized());
    Assert.Equal(new[] { "IAP_InitializeCompleted", "IAP_InitializeFailed" }, events);
  }

  [Fact]
  public void GetFromIDFindsCatalogueProductsOnly() {
    Assert.Equal("Hints", shop.GetFromID("hints").Name);
    Assert.Null(shop.GetFromID("coins"));
  }

  [Fact]
  public void PurchaseFailsUnpaidAndCompletesPaid() {
    shop.Initialize();
    shop.PurchaseWithId("hints");
    // The purchase by id before this fails; the same product's purchase after it completes.
    IAPManager.paid = true;
    shop.Purchase(shop.GetFromID("hints"));
    Assert.Equal(new[] { "IAP_InitializeCompleted", "IAP_PurchaseFailed hints", "IAP_PurchaseCompleted hints" }, events);
  }

  [Fact]
  public void RestoreFailsBeforeInitializeAndCompletesAfter() {
    shop.RestorePurchase();
    shop.Initialize();
    shop.RestorePurchase();
    Assert.Equal(new[] { "IAP_RestoreFailed", "IAP_InitializeCompleted", "IAP_RestoreCompleted" }, events);
  }
}
