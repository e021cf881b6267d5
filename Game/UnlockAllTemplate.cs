/*
 * Drives an unlock-all purchase entry for either cities or weapons. Start removes the entry if
 * that purchase is already recorded; otherwise it localizes the title, picks the product ID, and
 * shows a "buy" label until IAP reports a price. Buying names PackageBought as the IAP event
 * receiver. When the purchase completes, the unlock is saved, children of the matching main-menu
 * scroll list are notified by message, the entry is destroyed, and both lists are repositioned.
 */
using UnityEngine;

public class UnlockAllTemplate : MonoBehaviour {
    public enum UNLOCK_KIND {
        CITIES,
        WEAPONS
    }

    public UNLOCK_KIND unlockKind;
    public UILabel titleLabel;
    public UILabel labelPackagePrice;
    private string productID;
    public UISlicedSprite selected_frame;

    // Use this for initialization
    void Start () {
        switch(unlockKind) {
            case UNLOCK_KIND.CITIES:
                if(GameKeys.GetIAPAllCities())  {
                    // Destroy is deferred, so the return is what keeps CheckPrice from running for
                    // a package already owned.
                    Destroy(gameObject);
                    return;
                }
                titleLabel.gameObject.AddComponent<UILocalize>().key = "unlock_all_cities";
                productID = Constants.IAP_UNLOCK_ALL_CITIES;
                break;
            case UNLOCK_KIND.WEAPONS:
                if(GameKeys.GetIAPAllWeapons()) {
                    Destroy(gameObject);
                    return;
                }
                titleLabel.gameObject.AddComponent<UILocalize>().key = "unlock_all_weapons";
                productID = Constants.IAP_UNLOCK_ALL_WEAPONS;
                break;
        }
        CheckPrice();
    }

    private void CheckPrice() {
        if(unlockKind == UNLOCK_KIND.CITIES) {
            // The cities price is shown on a shared world UI label, not on this entry's own label;
            // a UILocalize is added only if none is there yet.
            if(!MainMenuEventReceiver.instance.worldUI.unlockAllCitiesPriceLabel.GetComponent<UILocalize>())
                MainMenuEventReceiver.instance.worldUI.unlockAllCitiesPriceLabel.gameObject.AddComponent<UILocalize>().key = "buy";
        }else{
            if(!labelPackagePrice.GetComponent<UILocalize>())
                labelPackagePrice.gameObject.AddComponent<UILocalize>().key = "buy";
        }
        
        if(IAP.instance) {
            // UpdatePrice ignores replies for other products and unsubscribes itself once its own
            // product arrives, so several entries can listen at once.
            IAP.instance.OnProductReceived += UpdatePrice;
            IAP.instance.RequestProduct(productID);
        }
    }

    private void UpdatePrice(IAPProduct product) {
        if(product.productID != productID) return;
        IAP.instance.OnProductReceived -= UpdatePrice;
        if(unlockKind != UNLOCK_KIND.CITIES)
            labelPackagePrice.text = product.price;
        else{
            UILocalize uiLocalize = MainMenuEventReceiver.instance.worldUI.unlockAllCitiesPriceLabel.GetComponent<UILocalize>();
            if(uiLocalize)
            {
                    // The localizer is turned off so it no longer sets the label from its key and
                    // the price stays shown.
                    uiLocalize.enabled = false;
            }
            
            MainMenuEventReceiver.instance.worldUI.unlockAllCitiesPriceLabel.text = product.price;
        }
    }

    public void BuyPackage() {
        if(IAP.instance != null) {
            // PackageBought is referred to by name here, so renaming that method breaks the
            // purchase callback.
            IAP.instance.SetEventReceiver(gameObject, "PackageBought", string.Empty);
            IAP.instance.BuyProduct(productID);
        }
    }

    public void PackageBought() {
        switch(unlockKind) {
            case UNLOCK_KIND.CITIES:
                GameKeys.SetIAPAllCities();
                // DontRequireReceiver lets children that lack the handler ignore the message.
                foreach(Transform t in MainMenuEventReceiver.instance.mapScrollList.transform) 
                    t.SendMessage("MapBought", SendMessageOptions.DontRequireReceiver);
                break;
            case UNLOCK_KIND.WEAPONS:
                GameKeys.SetIAPAllWeapons();
                foreach(Transform t in MainMenuEventReceiver.instance.weaponScrollList.transform)
                    t.SendMessage("AllWeaponsBought", SendMessageOptions.DontRequireReceiver);
                break;
        }
        // DestroyImmediate removes the entry right away, so the grids flagged below lay out
        // without it.
        DestroyImmediate(gameObject);
        MainMenuEventReceiver.instance.mapScrollList.repositionNow = true;
        MainMenuEventReceiver.instance.weaponScrollList.repositionNow = true;
    }
    
    /// <summary>
    /// Clears the other world selections before highlighting this entry and passing it to the world
    /// UI.
    /// </summary>
    public void SetUnlockAllCities()
    {
        MainMenuEventReceiver.instance.UnselectWorlds();
        
        if ( selected_frame != null ){
            selected_frame.enabled = true;
        }
        
        MainMenuEventReceiver.instance.worldUI.SetUnlockAllCities(true, this);
    }
    
    public void Unselect()
    {
        if ( selected_frame != null ){
            selected_frame.enabled = false;
        }
    }
}
