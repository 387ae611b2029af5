/*
 * Wraps EasyMobile's IAPManager for a scene: it forwards initialize, purchase and restore calls
 * and relays the manager's static result events into UnityEvents that can be wired in the
 * inspector. The handlers are attached in OnEnable and removed in OnDisable, so results reach
 * listeners only while this component is enabled. Each handler can show a native alert first, when
 * msgResultOnDevice is set. After initialization succeeds, CheckProducts logs the configured
 * product list. Products are looked up by their Id in EM_Settings.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using EasyMobile;

public class ShopIAP : MonoBehaviour {

    [System.Serializable]
    public class IAPEvent : UnityEvent<IAPProduct>{
    }

    // product is identified by ID but not by name or by ordering index
    // To buy product call PurchaseWithId(id) method with the given id
    // To get product info call GetFromID(id)
    public bool logProducts;

    /// <summary>
    /// When true, each result handler shows a native alert before invoking its event. Start sets it
    /// to false, so alerts appear only if it is set to true after Start.
    /// </summary>
    public bool msgResultOnDevice;

    [SerializeField]
    private UnityEvent iapInitializeCompleted = new UnityEvent();
    /// <summary>
    /// These read-only properties let code add listeners to the same events that are configured in
    /// the inspector.
    /// </summary>
    public UnityEvent IAP_InitializeCompleted {
		get { return iapInitializeCompleted; }
	}

    [SerializeField]
    private UnityEvent iapInitializeFailed = new UnityEvent();
    public UnityEvent IAP_InitializeFailed {
		get { return iapInitializeFailed; }
	}

    [SerializeField]
    private IAPEvent iapPurchaseCompleted = new IAPEvent();
    public IAPEvent IAP_PurchaseCompleted {
		get { return iapPurchaseCompleted; }
	}

    [SerializeField]
    private IAPEvent iapPurchaseFailed = new IAPEvent();
    public IAPEvent IAP_PurchaseFailed {
		get { return iapPurchaseFailed; }
	}

    [SerializeField]
    private UnityEvent iapRestoreCompleted = new UnityEvent();
	public UnityEvent IAP_RestoreCompleted {
		get { return iapRestoreCompleted; }
	}

    [SerializeField]
    private UnityEvent iapRestoreFailed = new UnityEvent();
	public UnityEvent IAP_RestoreFailed {
		get { return iapRestoreFailed; }
	}

    public bool simulateSuccessInEditor = true;

    private void Start(){

    	msgResultOnDevice = false;

		if (!IsInitialized())
			Debug.LogWarning("ShopIAP: Store not yet initialized.");
    }

    private void OnEnable()
    {
        // Subscribes to static events, so each handler here needs a matching removal in OnDisable
        // to stop a disabled or destroyed component from receiving results.
        IAPManager.InitializeCompleted += IAPManager_InitializeCompleted;
        IAPManager.InitializeFailed += IAPManager_InitializeFailed;
        IAPManager.PurchaseCompleted += IAPManager_PurchaseCompleted;
        IAPManager.PurchaseFailed += IAPManager_PurchaseFailed;
        IAPManager.RestoreCompleted += IAPManager_RestoreCompleted;
        IAPManager.RestoreFailed += IAPManager_RestoreFailed;
    }

    private void OnDisable()
    {
        IAPManager.InitializeCompleted -= IAPManager_InitializeCompleted;
        IAPManager.InitializeFailed -= IAPManager_InitializeFailed;
        IAPManager.PurchaseCompleted -= IAPManager_PurchaseCompleted;
        IAPManager.PurchaseFailed -= IAPManager_PurchaseFailed;
        IAPManager.RestoreCompleted -= IAPManager_RestoreCompleted;
        IAPManager.RestoreFailed -= IAPManager_RestoreFailed;
    }


    // IAP public methods

    public bool IsInitialized()
	{
		return IAPManager.IsInitialized ();
	}

	public void Initialize()
	{
		IAPManager.InitializePurchasing ();
	}

	/// <summary>
	/// Scans the configured products for an exact, case-sensitive Id match and returns the first
	/// one. If nothing matches, including a null id, it logs a warning and returns null.
	/// </summary>
	public IAPProduct GetFromID(string id)
	{
		IAPProduct[] products = EM_Settings.InAppPurchasing.Products;
		foreach (var p in products)
		{
			if (p.Id.Equals(id))
				return p;
		}

		Debug.LogWarning("ShopIAP: product id not found: " + id);

		return null;
	}

	public void Purchase(IAPProduct product)
	{
		IAPManager.Purchase(product);
	}

    public void PurchaseWithId(string id)
    {
		IAPManager.PurchaseWithId(id);
	}

	public void RestorePurchase()
	{
		IAPManager.RestorePurchases ();
	}


    // Result events

    private void IAPManager_InitializeCompleted()
    {
    	if (msgResultOnDevice)
    		MobileNativeUI.Alert("Initialize Completed", "The connection to the store was established successfully.");
        // Products are logged before listeners run, so the log comes ahead of anything those
        // listeners do.
        CheckProducts();

        iapInitializeCompleted.Invoke();
    }

    private void IAPManager_InitializeFailed()
    {
		if (msgResultOnDevice)
	        MobileNativeUI.Alert("Initialize Failed", "The connection to the store has failed. Check your internet connection.");

        iapInitializeFailed.Invoke();
    }

    private void IAPManager_PurchaseCompleted(IAPProduct product)
    {
		if (msgResultOnDevice)
	        MobileNativeUI.Alert("Purchased Completed", "The purchase of product " + product.Name + " (" + product.Id + ") has completed successfully.");

        // Listeners receive the purchased IAPProduct, so one event can serve every product.
        iapPurchaseCompleted.Invoke(product);
    }

    private void IAPManager_PurchaseFailed(IAPProduct product)
    {
		if (msgResultOnDevice)
			MobileNativeUI.Alert("Purchased Failed", "The purchase of product " + product.Name + " (" + product.Id + ") has failed.");

        iapPurchaseFailed.Invoke(product);
    }

    private void IAPManager_RestoreCompleted()
    {
		if (msgResultOnDevice)
			MobileNativeUI.Alert("Restore Completed", "The restoring of products has completed successfully.");

        iapRestoreCompleted.Invoke();
    }

    private void IAPManager_RestoreFailed()
    {
		if (msgResultOnDevice)
			MobileNativeUI.Alert("Restore Failed", "The restoring of products has failed.");

        iapRestoreFailed.Invoke();
    }

    // log all products
    private void CheckProducts()
    {
    	IAPProduct[] products = EM_Settings.InAppPurchasing.Products;

        // With no products configured, nothing is logged; there is at most an alert.
        if (products == null || products.Length == 0)
        {
			if (msgResultOnDevice)
            	MobileNativeUI.Alert("Alert", "You don't have any IAP product. Please go to Window > Easy Mobile > Settings and add some.");
            return;
        }

    	// Texts
        StringBuilder sb = new StringBuilder("ShopIAP: Products\n");
        foreach (IAPProduct p in EM_Settings.InAppPurchasing.Products) {

        	// With logProducts on, each line carries the id, name and localized title, price and
        	// description. With it off, only products lacking localized data are named, and the
        	// others add an empty line.
        	if (logProducts)
        		sb.Append("Product id: " +p.Id + "  name: " + p.Name);

        	// Localized store data is looked up by the product's Name, while every other lookup
        	// here uses Id.
        	ProductMetadata localizedInfo = IAPManager.GetProductLocalizedData(p.Name);
        	if (localizedInfo != null)
        	{
	        	if (logProducts)
	            	sb.Append("  localized title: " + localizedInfo.localizedTitle + "  localized price: " + localizedInfo.localizedPriceString + "  localized desc: " + localizedInfo.localizedDescription);
	        }
	        else
	        {
	        	if (!logProducts)
        			sb.Append("Product id: " +p.Id + "  ");
	        	sb.Append("Product localized data is null");
	        }
            
        	sb.Append("\n");

		}
        Debug.Log(sb.ToString());
    }

	/// <summary>
	/// Runs the normal completed or failed handler at once, as chosen by simulateSuccessInEditor,
	/// so listeners and alerts behave as for a real purchase. A null product fires nothing. The
	/// two-second wait comes after the handler has already run.
	/// </summary>
	private IEnumerator SimulatePurchase (IAPProduct product)
	{
		if (product != null) {
			if (simulateSuccessInEditor)
				IAPManager_PurchaseCompleted (product);
			else
                IAPManager_PurchaseFailed(product);
		}
		yield return new WaitForSeconds (2f);
	}

}
