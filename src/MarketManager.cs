/*
 * Connects to the in-app store in Awake. Once connected, it fills the serialized Products list in
 * the order the store returns its products, writing each id and localized price and wiring each
 * buy button. BuyAction either starts a purchase flow or, for a product already recorded as
 * purchased, grants it at once. Successful results reach Buy, which adds money or unlocks all
 * cars. On iPhone, restore buttons are shown; each click hooks the restore and transaction events
 * and then asks the store to restore purchases.
 */
using Fyber;
using SA.Common.Models;
using SA.Common.Pattern;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One store item set up in the inspector. productId is hidden there and filled at runtime from the
/// store, so the list order must match the store's product order.
/// </summary>
[Serializable]
public class Product 
{
    public Button buyButton;
    public Text priceText;
    public int moneyToAdd;
    [HideInInspector]
    public string productId;
    public MarketManager.ItemTypes itemType;
}

public class MarketManager : MonoBehaviour 
{
    /// <summary>
    /// Chooses what Buy grants: money adds moneyToAdd, and unlockCars unlocks all cars.
    /// </summary>
    public enum ItemTypes
    {
        money,
        unlockCars
    }

    public List<Product> Products;
    public Text infoText;
    public List<GameObject> BtnRestores;

    void Awake() 
    {
        // The handler is subscribed before Connect so the connection result can't be missed, and
        // it unsubscribes itself.
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
        UM_InAppPurchaseManager.Client.Connect();
    }
    void Start() 
    {
        foreach(var item in BtnRestores)
        {
            // Restore buttons are hidden on every platform except iPhone.
            item.SetActive(false);
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                item.SetActive(true);
                item.GetComponent<Button>().onClick.AddListener(() => 
                {
                    // Removing the handlers before adding them keeps a single subscription each,
                    // however often the button is clicked.
                    IOSInAppPurchaseManager.OnTransactionComplete -= OnTransactionComplete;
                    IOSInAppPurchaseManager.OnRestoreComplete -= OnRestoreComplete;
                    IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
                    IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;
                    Singleton<IOSInAppPurchaseManager>.Instance.RestorePurchases();
                });
            }
        }
	}

    public void BuyAction(string productId)
    {
        if (UM_InAppPurchaseManager.Client.IsConnected)
        {
            // A product the store already lists as purchased is granted directly, without another
            // purchase flow.
            bool purchased = UM_InAppPurchaseManager.Client.IsProductPurchased(productId);
            if(!purchased) {
            // The handler is added for each purchase and removed in OnPurchaseFlowFinishedAction,
            // so each result is handled once.
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
            UM_InAppPurchaseManager.Client.Purchase(productId);
            infoText.text = "Start purchasing " + productId + " product";
            }
            else
            {
                Buy(productId);
                infoText.text = "Products are restored";
            }
        }
        else
        {
            infoText.text = "Internet Connection Problem";
        }

    }

    private void Buy(string productId)
    {
        // Finds the product by the id that OnBillingConnectFinishedAction assigned. Both item type
        // checks run, and the coin sound plays in every case.
        Product pro = Products.FirstOrDefault(x => x.productId == productId);
        if (pro.itemType == ItemTypes.money)
        {
            Player.AddMoney(pro.moneyToAdd);
        }
        if (pro.itemType == ItemTypes.unlockCars)
        {
            Player.SetUnlockAllCars(true);
        }
        Scripts.GetAudioManager().PlaySFX("CoinSound");

    }

    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
        if (result.isSuccess) {
            Buy(result.product.id);
            return;
        }
        infoText.text = "Product " + result.product.id + " purchase Failed";
    }

    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
        if (result.isSuccess && UM_InAppPurchaseManager.Client.IsConnected)
        {
            infoText.text = "Connected";
            int i = 0;
            foreach (var product in UM_InAppPurchaseManager.InAppProducts)
            {

                Debug.Log("Id: " + product.id);
                Debug.Log("IsConsumable: " + product.IsConsumable);
                Debug.Log("Title: " + product.Title);
                Debug.Log("Description: " + product.Description);
                Debug.Log("Actual Price: " + product.ActualPrice);
                Debug.Log("Local Price: " + product.LocalizedPrice);
                Debug.Log("IOSId: " + product.IOSId);
                Debug.Log("AndroidId: " + product.AndroidId);
                Debug.Log("WP8Id: " + product.WP8Id);

                // i follows the store's enumeration, so the store's n-th product is bound to
                // Products[n].
                Products[i].productId = product.id;
                Products[i].priceText.text = product.LocalizedPrice;
                // The id is copied into a local on each iteration so that each button's lambda
                // keeps its own id.
                string Id = product.id;
                Products[i].buyButton.onClick.AddListener(() => { BuyAction(Id); });
                i++;

            }
        }
        else
        {
            infoText.text = "Failed";
        }
    }

    void OnRestoreComplete(IOSStoreKitRestoreResult res)
    {
        if (res.IsSucceeded)
        {
            IOSNativePopUpManager.showMessage("Success", "Restore Completed");
        }
        else
        {
            IOSNativePopUpManager.showMessage("Error: " + res.Error.Code, res.Error.Message);
        }

    }

    void OnTransactionComplete(IOSStoreKitResult result)
    {
        Debug.Log("OnTransactionComplete: " + result.ProductIdentifier);
        Debug.Log("OnTransactionComplete: state: " + result.State);

        // Purchased and Restored both grant the item through Buy, while Deferred does nothing
        // here.
        switch (result.State)
        {
            case InAppPurchaseState.Purchased:
            case InAppPurchaseState.Restored:
                Buy(result.ProductIdentifier);
                break;

            case InAppPurchaseState.Deferred:
                break;

            case InAppPurchaseState.Failed:
                Debug.Log("Transaction failed with error, code: " + result.Error.Code);
                Debug.Log("Transaction failed with error, description: " + result.Error.Message);
                IOSNativePopUpManager.showMessage("Failed", "Restore Failed");
                break;
        }

        // After the switch a second popup is shown: a failed state shows the error code and
        // message, and any other state shows the product id and state.
        if (result.State == InAppPurchaseState.Failed)
        {
            IOSNativePopUpManager.showMessage("Transaction Failed", "Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Message);
        }
        else
        {
            IOSNativePopUpManager.showMessage("Store Kit Response", "product " + result.ProductIdentifier + " state: " + result.State.ToString());
        }


    }

}
