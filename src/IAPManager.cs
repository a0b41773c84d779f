using System;
using UnityEngine;
using UnityEngine.Purchasing;

// Deriving the class from IStoreListener enables it to receive messages from Unity Purchasing.
public class IAPManager : MonoBehaviour, IStoreListener
{
    // Product identifiers for all products capable of being purchased:
    // "Gems", or "disable_ads" (managed products) 

    // General product identifiers for the consumable and non-consumable products.
    // Use these handles in the code to reference which product to purchase. Also use these values
    // when defining the Product Identifiers on the store.

    public static string PRODUCT_100_GEMS = "100gems";
    
    public static string PRODUCT_228_GEMS = "228gems";

    public static string PRODUCT_588_GEMS = "588gems";

    public static string PRODUCT_1338_GEMS = "1338gems";

    public static string PRODUCT_2888_GEMS = "2888gems";

    public static string PRODUCT_8688_GEMS = "8688gems";

    public static string PRODUCT_DISABLE_ADS = "disable_ads";

    public GameManager gameManager;

    public OtherDialogsManager otherDialogsManager;

    public AddOnOption[] addOnOptions; 

    /// <summary>
    /// One instance is kept across scenes. A duplicate created by a later scene load destroys its
    /// own GameObject.
    /// </summary>
    private static IAPManager instance;
    /// <summary>
    /// These are static so they outlive any single instance. A duplicate's Start sees the
    /// controller already set and skips initialization.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public int attempts;

    private void Awake(){

        attempts = 0;


        if (instance == null){

            instance = this;

        } else if (instance != this){

            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

   
        // Looked up once here. ProcessPurchase grants gems and removes ads through this reference.
        gameManager = FindObjectOfType<GameManager>();
    }

    private void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();

            // Counts this first call, so together with OnInitializeFailed's retries there are at
            // most five initialize attempts from Start.
            attempts += 1;
        }
    }
 
    public void InitializePurchasing()
    {

        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier.

        builder.AddProduct(PRODUCT_100_GEMS, ProductType.Consumable);

        builder.AddProduct(PRODUCT_228_GEMS, ProductType.Consumable);

        builder.AddProduct(PRODUCT_588_GEMS, ProductType.Consumable);

        builder.AddProduct(PRODUCT_1338_GEMS, ProductType.Consumable);
        
        builder.AddProduct(PRODUCT_2888_GEMS, ProductType.Consumable);

        builder.AddProduct(PRODUCT_8688_GEMS, ProductType.Consumable);

        // Non-consumable, so the store records ownership and can restore it. The gem packs are
        // consumable and can be bought again.
        builder.AddProduct(PRODUCT_DISABLE_ADS, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both references must be set. They are only assigned together, in OnInitialized.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void Buy100gems()
    {
        BuyProductID(PRODUCT_100_GEMS);
    }

    public void Buy228gems()
    {
        BuyProductID(PRODUCT_228_GEMS);
    }

    public void Buy588gems()
    {
        BuyProductID(PRODUCT_588_GEMS);
    }

    public void Buy1338gems()
    {
        BuyProductID(PRODUCT_1338_GEMS);
    }

    public void Buy2888gems()
    {
        BuyProductID(PRODUCT_2888_GEMS);
    }

    public void Buy8688gems()
    {
        BuyProductID(PRODUCT_8688_GEMS);
    }

    public void BuyDisableAds()
    {
        BuyProductID(PRODUCT_DISABLE_ADS);
    }

    /// <summary>
    /// Does nothing when purchasing is not initialized or the id is unknown or unavailable. The
    /// caller gets no feedback in those cases.
    /// </summary>
    void BuyProductID(string productId)
    {

        if (IsInitialized())
        {

            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {

                // The result arrives later, in ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);

             }

        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
      
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Retries while attempts is below 5. With attempts starting at 1 from Start, failures at 1
    /// through 4 retry, giving five calls in total.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded.
      
        if (m_StoreController == null && attempts < 5)
        {
           
           InitializePurchasing();
           attempts += 1;
        }
    }

    /// <summary>
    /// Ids are compared ordinally, so they must match the product constants exactly. Each gem
    /// branch grants the amount that matches its product id.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased by this user.

        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_100_GEMS, StringComparison.Ordinal))
        {
            
            // Looked up by tag on each purchase because this object persists while the dialog
            // manager belongs to the loaded scene. A tagged object must exist in the current
            // scene.
            otherDialogsManager = GameObject.FindGameObjectWithTag("OtherDialogsManager").GetComponent<OtherDialogsManager>();

            // Gems are added before the dialog opens, so the indicator it refreshes shows the new
            // total.
            gameManager.AddGem(100);

            otherDialogsManager.YouGotGemsFadeIn(100);

        } else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_228_GEMS, StringComparison.Ordinal))
        {
            
            otherDialogsManager = GameObject.FindGameObjectWithTag("OtherDialogsManager").GetComponent<OtherDialogsManager>();

            gameManager.AddGem(228);

            otherDialogsManager.YouGotGemsFadeIn(228);

        } else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_588_GEMS, StringComparison.Ordinal))
        {
            
            otherDialogsManager = GameObject.FindGameObjectWithTag("OtherDialogsManager").GetComponent<OtherDialogsManager>();

            gameManager.AddGem(588);

            otherDialogsManager.YouGotGemsFadeIn(588);

        }  else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_1338_GEMS, StringComparison.Ordinal))
        {

            otherDialogsManager = GameObject.FindGameObjectWithTag("OtherDialogsManager").GetComponent<OtherDialogsManager>();

            gameManager.AddGem(1338);

            otherDialogsManager.YouGotGemsFadeIn(1338);

        } else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_2888_GEMS, StringComparison.Ordinal))
        {
           
            otherDialogsManager = GameObject.FindGameObjectWithTag("OtherDialogsManager").GetComponent<OtherDialogsManager>();

            gameManager.AddGem(2888);

            otherDialogsManager.YouGotGemsFadeIn(2888);

        }  else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_8688_GEMS, StringComparison.Ordinal))
        {
            
            otherDialogsManager = GameObject.FindGameObjectWithTag("OtherDialogsManager").GetComponent<OtherDialogsManager>();

            gameManager.AddGem(8688);

            otherDialogsManager.YouGotGemsFadeIn(8688);

        } else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_DISABLE_ADS, StringComparison.Ordinal))
        {
            
            gameManager.DisAbleAds();

            // Found again at purchase time because the options belong to the current scene. Only
            // the option with buttonNo 1 is refreshed.
            addOnOptions = FindObjectsOfType<AddOnOption>();
            
            foreach (AddOnOption addOnOption in addOnOptions)
            {
                if (addOnOption.buttonNo == 1)
                {
                    addOnOption.UpdateDisplay();
                }
            }


        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Failed or cancelled purchases grant nothing and show no message.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

    }
}
