using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Battle_Royale
{
    // Deploying the Purchaser class to your scene will automatically initialize Unity Purchasing.
    // Alternatively, you can directly call UnityPurchasing.Initialize with a ConfigurationBuilder populated with your product ids and stores.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        private Data data;
        private Profile profile;

        // Product identifiers for all products capable of being purchased:
        // "convenience" general identifiers for use with Purchasing, and their store-specific identifier
        // counterparts - for example, with Apple's App Store and Google Android Market.
        private string money_pack_1 = "money_pack_1";
        private string money_pack_2 = "money_pack_2";
        private string money_pack_3 = "money_pack_3";
        private string money_pack_4 = "money_pack_4";
        private string money_pack_5 = "money_pack_5";

        private string skin_1 = "skin_1";
        private string skin_2 = "skin_2";
        private string skin_3 = "skin_3";

        void Start()
        {
			data = Boot.Data;
			profile = data.Profile;

            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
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

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            //money pack
            builder.AddProduct(money_pack_1, ProductType.Consumable, new IDs(){
				{ money_pack_1, "GooglePlay" },
			});
            builder.AddProduct(money_pack_2, ProductType.Consumable, new IDs(){
				{ money_pack_2, "GooglePlay" },
			});
            builder.AddProduct(money_pack_3, ProductType.Consumable, new IDs(){
				{ money_pack_3, "GooglePlay" },
			});
            builder.AddProduct(money_pack_4, ProductType.Consumable, new IDs(){
				{ money_pack_4, "GooglePlay" },
			});
            builder.AddProduct(money_pack_5, ProductType.Consumable, new IDs(){
				{ money_pack_5, "GooglePlay" },
			});
            //skins
            builder.AddProduct(skin_1, ProductType.NonConsumable, new IDs(){
				{ skin_1, "GooglePlay" },
			});
            builder.AddProduct(skin_2, ProductType.NonConsumable, new IDs(){
				{ skin_2, "GooglePlay" },
			});
            builder.AddProduct(skin_3, ProductType.NonConsumable, new IDs(){
				{ skin_3, "GooglePlay" },
			});

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration and this class' instance.
            // Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        // --- IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, money_pack_1, StringComparison.Ordinal))
            {
                //local
                Boot.Analytics.Purchase(args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.metadata.localizedPrice.ToString());

                data.SetMoney((int)profile.money + 710);
            }
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, money_pack_2, StringComparison.Ordinal))
            {
                //local
                Boot.Analytics.Purchase(args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.metadata.localizedPrice.ToString());

                data.SetMoney((int)profile.money + 1500);
            }
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, money_pack_3, StringComparison.Ordinal))
            {
                //local
                Boot.Analytics.Purchase(args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.metadata.localizedPrice.ToString());

                data.SetMoney((int)profile.money + 2900);
            }
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, money_pack_4, StringComparison.Ordinal))
            {
                //local
                Boot.Analytics.Purchase(args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.metadata.localizedPrice.ToString());

                data.SetMoney((int)profile.money + 5000);
            }
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, money_pack_5, StringComparison.Ordinal))
            {
                //local
                Boot.Analytics.Purchase(args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.metadata.localizedPrice.ToString());

                data.SetMoney((int)profile.money + 8700);
            }
            // A non-consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, skin_1, StringComparison.Ordinal))
            {
                //local
                Boot.Analytics.Purchase(args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.metadata.localizedPrice.ToString());

				data.Profile.AddSkin ("Criminal");
				data.SetSkin ("Criminal");
				Boot.Get<UISkins> ().PurchaseCallBack ();
            }
            // A non-consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, skin_2, StringComparison.Ordinal))
            {
                //local
                Boot.Analytics.Purchase(args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.metadata.localizedPrice.ToString());

				data.Profile.AddSkin ("Dispatcher");
				data.SetSkin ("Dispatcher");
				Boot.Get<UISkins> ().PurchaseCallBack ();
            }
            // A non-consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, skin_3, StringComparison.Ordinal))
            {
                //local
                Boot.Analytics.Purchase(args.purchasedProduct.metadata.isoCurrencyCode,
                    args.purchasedProduct.metadata.localizedPrice.ToString());

				data.Profile.AddSkin ("Villain");
				data.SetSkin ("Villain");
				Boot.Get<UISkins> ().PurchaseCallBack ();
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
