/*
 * Sells the key packs. At Start every pack's ID is registered as a consumable with Unity IAP,
 * which hands back a controller through OnInitialized. BuyProductID uses that controller, so it
 * works only after initialization has succeeded. When IAP reports a purchase, ProcessPurchase
 * finds the matching pack, adds its keys to the player and saves them, and turns ads off. It then
 * animates the top panel's key count and plays that pack's particle when ReferenceManager holds a
 * store screen.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the key packs through Unity IAP.
/// </summary>
public class Store : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The product and the number of keys of each of the store screen's packs.
    /// </summary>
    public static ProductPackage[] ProductPackages =
    {
        new ProductPackage { ID = "com.pelsanor.fanquizlol.keys50", Key = 50 },
        new ProductPackage { ID = "com.pelsanor.fanquizlol.keys150", Key = 150 },
        new ProductPackage { ID = "com.pelsanor.fanquizlol.keys400", Key = 400 },
        new ProductPackage { ID = "com.pelsanor.fanquizlol.keys1000", Key = 1000 }
    };

    /// <summary>
    /// Stays null until OnInitialized runs, including when initialization fails.
    /// </summary>
    private IStoreController _storeController;
    private ReferenceManager _referenceManager;

    private void Awake()
    {
        _referenceManager = FindObjectOfType<ReferenceManager>();
    }

    private void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (ProductPackage package in ProductPackages)
        {
            // Consumable, so each pack can be bought again and again.
            builder.AddProduct(package.ID, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public IStoreController GetStoreController()
    {
        return _storeController;
    }

    public void BuyProductID(string productId)
    {
        _storeController.InitiatePurchase(_storeController.products.WithID(productId));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        for (int i = 0; i < ProductPackages.Length; i++)
        {
            if (ProductPackages[i].ID == args.purchasedProduct.definition.id)
            {
                // Example: a player with 20 keys who buys the 150 pack ends with 170, which is
                // saved at once.
                _referenceManager.Player.Keys += ProductPackages[i].Key;
                _referenceManager.Player.Save();

                // Any pack, whatever its size, turns ads off.
                PlayerPrefs.SetInt("NoAds", 1);
                PlayerPrefs.Save();

                _referenceManager.TopPanel.UpdateUI(true);

                if (_referenceManager.ScreenStore != null)
                {
                    // i is the pack's index in ProductPackages, so the store screen's particles
                    // follow this array's order.
                    _referenceManager.ScreenStore.PlayParticleForPack(i);
                }
            }
        }

        // Complete is returned even when no pack matches the purchased ID.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
    }
}
