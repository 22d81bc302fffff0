/*
 * Supplies the Soomla store catalog: one lifetime "No Ads" good bought through the market, with no
 * currencies, currency packs or categories.
 */
using Soomla.Store;

public class PurchaseItems : IStoreAssets {
	/// <summary>
	/// Public and static, so other code can refer to this same good instance.
	/// </summary>
	public static VirtualGood NO_ADS_LTVG = new LifetimeVG("No Ads", "No More Ads!", "no_ads_ID",
	                                                      new PurchaseWithMarket("no_ads_prod_id", 0.99)
	                                                      );
	public int GetVersion() {
		return 0;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{};
	}
	
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{NO_ADS_LTVG};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}
}
