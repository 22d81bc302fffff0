/*
 * Wraps the Soomla store for a single no-ads item: init() attaches the store event handlers and
 * then initializes the store, and the buy, give, take, restore, check and price methods all act on
 * the "no_ads_ID" item. Store events reach the handler methods, and each one forwards to whatever
 * EventLinker was last registered through the matching setter.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;

public class PurchaseManager : SingletonBehaviour<PurchaseManager> {
    private EventLinker _StoreInitialized;
    private EventLinker _GoodBalanceChanged;
    private EventLinker _MarketPurchase;
    private EventLinker _RestoreTransactions;
    /// <summary>
    /// Set only from Initialize's return value, so a false result leaves init() free to try again
    /// on a later call.
    /// </summary>
    private bool isInit = false;

    protected override bool Awake() {
        if(base.Awake())
            return true;

        return false;
    }

    // Use this for initialization
    void Start () {
        init();
    }

    // call when scene was initialized
    public void init() {
        if (!isInit) {
            // Handlers are attached before Initialize, so events raised during initialization
            // reach them; each is first removed, so a retry attaches it only once.
            StoreEvents.OnSoomlaStoreInitialized -= _event_StoreInitialized;
            StoreEvents.OnGoodBalanceChanged -= _event_GoodBalanceChanged;
            StoreEvents.OnMarketPurchase -= _event_MarketPurchase;
            StoreEvents.OnRestoreTransactionsFinished -= _event_RestoreTransactions;
            StoreEvents.OnSoomlaStoreInitialized += _event_StoreInitialized;
            StoreEvents.OnGoodBalanceChanged += _event_GoodBalanceChanged;
            StoreEvents.OnMarketPurchase += _event_MarketPurchase;
            StoreEvents.OnRestoreTransactionsFinished += _event_RestoreTransactions;

            isInit = SoomlaStore.Initialize (new PurchaseItems ());
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Attempts to buy the no ads item
    /// </summary>
    /// <returns><c>true</c> if buying process was succesfull, <c>false</c> if there was an error</returns>
    public bool buyNoAdsVersion()
    {
        // Skips buying when the item is already owned. True means the request was issued without
        // an exception; the purchase itself is reported later through _event_MarketPurchase.
        bool res = !checkNoAdsVersion();

        if(res)
        {
            try 
			{
                StoreInventory.BuyItem ("no_ads_ID", "NoAdsBuying");
			} 
			catch (Exception e)
			{
				Debug.Log("Soomla/Unity exception"+e.Message);
                res = false;
			}
        }

        return res;
    }

    /// <summary>
    /// Grants one unit directly without a market purchase, and only when none is held yet.
    /// </summary>
    public bool giveNoAdsVersion()
    {
        bool res = !checkNoAdsVersion();
        
        if(res)
        {
            try 
			{
                StoreInventory.GiveItem ("no_ads_ID", 1);
			} 
			catch (Exception e)
			{
				Debug.Log("Soomla/Unity exception"+e.Message);
                res = false;
			}
        }
        
        return res;
    }

    public void takeNoAdsVersion()
    {
        try 
        {
            // Removes one unit only when the balance is positive, so the balance never drops below
            // zero here.
            if(checkNoAdsVersion())
                StoreInventory.TakeItem ("no_ads_ID", 1);
        } 
        catch (Exception e)
        {
            Debug.Log("Soomla/Unity exception"+e.Message);
        }
    }

    public bool restoreNoAdsVersion()
    {        
        // Restoring is skipped when the item is already owned. Success or failure arrives later
        // through _event_RestoreTransactions.
        bool res = !checkNoAdsVersion();
        
        if(res)
        {
            try 
            {
                SoomlaStore.RestoreTransactions ();
            } 
            catch (Exception e)
            {
                Debug.Log("Soomla/Unity exception"+e.Message);
                res = false;
            }
        }
        
        return res;
    }

    /// <summary>
    /// Check if no ads version item is bought
    /// </summary>
    /// <returns><c>true</c> if bought, <c>false</c> otherwise</returns>
    public bool checkNoAdsVersion()
    {
        // Any positive balance counts as owned: a balance of 1 gives true and 0 gives false.
        return (StoreInventory.GetItemBalance ("no_ads_ID") > 0);
    }

    /// <summary>
    /// Gets the price of no ads version item
    /// </summary>
    /// <returns>The no ads version price.</returns>
    public string getPriceNoAdsVersion()
    {
        // Both casts require the item to be a VirtualGood sold through the market; any other type
        // throws InvalidCastException.
        VirtualGood vg = (VirtualGood)StoreInfo.GetItemByItemId ("no_ads_ID");
        string price = ((PurchaseWithMarket)vg.PurchaseType).MarketItem.MarketPriceAndCurrency;

        // When the localized price text is empty, the numeric price is used with two decimals, so
        // 2.5 becomes "2.50".
        if (string.IsNullOrEmpty (price)) {
            price = ((PurchaseWithMarket)vg.PurchaseType).MarketItem.Price.ToString ("0.00");
        }

        return price;
    }

    public void _event_StoreInitialized()
    {
        // With no linker registered the event is dropped, and the handler arguments are never
        // passed on.
        if (_StoreInitialized != null)
            _StoreInitialized.triggerEvent();
    }

    public void _event_MarketPurchase(PurchasableVirtualItem pvi, string payload,
        Dictionary<string, string> extra)
    {
        if (_MarketPurchase != null)
            _MarketPurchase.triggerEvent();
    }

    public void _event_GoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
    {
        if (_GoodBalanceChanged != null)
            _GoodBalanceChanged.triggerEvent();
    }

    public void _event_RestoreTransactions(bool success)
    {
        // This is the only forwarder that passes a value on, namely the restore result.
        if (_RestoreTransactions != null)
            _RestoreTransactions.triggerEvent(success);
    }

    /// <summary>
    /// Each setter replaces the previous linker, so every event has at most one listener, and
    /// passing null stops forwarding.
    /// </summary>
    public void setMarketPurchaseEvent (EventLinker ev) {
        _MarketPurchase = ev;
    }

    public void setRestoreTransactionsEvent (EventLinker ev) {
        _RestoreTransactions = ev;
    }

    public void setGoodBalanceChanged (EventLinker ev) {
        _GoodBalanceChanged = ev;
    }

    public void setStoreInitialized (EventLinker ev) {
        _StoreInitialized = ev;
    }
}
