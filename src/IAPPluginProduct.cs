/*
 * Holds one store product's listing data in public fields tagged with JSON key names, and builds a
 * fixed catalog of ten such products in code. CreateIapPluginProducts makes a fresh list and fresh
 * instances on every call. Each entry gets the same store country, currency and language values,
 * plus its own identifier, price and display text. Amount and WalletID carry the not-serializable
 * tag, unlike the other fields, and that method leaves both at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

// Fields need to be public to be serialized corretly by the JsonMapper
public class IAPPluginProduct {

    /// <summary>
    /// The field is named StoreContry but is tagged with the key storeCountry, so anything matching
    /// on the JSON text must use storeCountry, not the field name.
    /// </summary>
    [JsonProperty(PropertyName="storeCountry")]
    public string StoreContry;
    /// <summary>
    /// Being a decimal, a literal such as 1.99m holds the exact amount rather than a binary
    /// floating-point approximation. The amount is in the currency named by StoreCurrencyCode.
    /// </summary>
    [JsonProperty(PropertyName="price")]
    public decimal Price;
    [JsonProperty(PropertyName="storeCurrencySymbol")]
    public string StoreCurrencySymbol;
    [JsonProperty(PropertyName="storeCurrencyCode")]
    public string StoreCurrencyCode;
    [JsonProperty(PropertyName="storeLanguageCode")]
    public string StoreLanguageCode;
    [JsonProperty(PropertyName="localizedDescription")]
    public string LocalizedDescription;
    [JsonProperty(PropertyName="storeLanguage")]
    public string StoreLanguage;
    /// <summary>
    /// Apart from price and display text, this is what tells the catalog entries apart; each of the
    /// ten entries built below has a distinct value.
    /// </summary>
    [JsonProperty(PropertyName="productIdentifier")]
    public string ProductIdentifier;
    [JsonProperty(PropertyName="localizedTitle")]
    public string LocalizedTitle;
    /// <summary>
    /// Amount of the item to be acquired by this purchase.
    /// </summary>
    [JsonPropertyNotSerializable]
    public decimal Amount;
    /// <summary>
    /// The wallet ID of the item.
    /// </summary>
    [JsonPropertyNotSerializable]
    public int WalletID;

     /// <summary>
     ///  Creates the fixed list of products used as Product Catalog.
     /// </summary>
     /// <returns>The IAPPluginProducts to be added as Product Catalog.</returns>
	public static List<IAPPluginProduct> CreateIapPluginProducts() {
		// A new list is built on each call, so a caller that adds, removes or edits entries
		// changes only its own copy.
		List<IAPPluginProduct> playProducts = new List<IAPPluginProduct>();
		// Every entry follows the same steps: construct, set nine fields, add. StoreContry BR,
		// symbol US$, code USD, language pt and the pt_BR@currency=USD string repeat across all
		// ten entries. Only Price, LocalizedDescription, LocalizedTitle and ProductIdentifier
		// vary, and the description equals the title in each entry.
		IAPPluginProduct product10platinumProduct = new IAPPluginProduct();
		product10platinumProduct.StoreContry = "BR";
		product10platinumProduct.Price = 1.99m;
		product10platinumProduct.StoreCurrencySymbol = "US$";
		product10platinumProduct.StoreCurrencyCode = "USD";
		product10platinumProduct.StoreLanguageCode = "pt";
		product10platinumProduct.LocalizedDescription = "10 Platinum Coins";
		// This string joins the StoreLanguageCode, StoreContry and StoreCurrencyCode values, so
		// editing one of those fields leaves it out of step unless it is edited too.
		product10platinumProduct.StoreLanguage = "pt_BR@currency=USD";
		product10platinumProduct.ProductIdentifier = "10platinum";
		product10platinumProduct.LocalizedTitle = "10 Platinum Coins";
		// The order of Add calls is the order of the returned list, which is not sorted by price.
		// For example, 1680gold at 15.99 comes second, right after 10platinum at 1.99.
		playProducts.Add(product10platinumProduct);
		IAPPluginProduct product1680goldProduct = new IAPPluginProduct();
		product1680goldProduct.StoreContry = "BR";
		product1680goldProduct.Price = 15.99m;
		product1680goldProduct.StoreCurrencySymbol = "US$";
		product1680goldProduct.StoreCurrencyCode = "USD";
		product1680goldProduct.StoreLanguageCode = "pt";
		product1680goldProduct.LocalizedDescription = "1680 Gold Coins";
		product1680goldProduct.StoreLanguage = "pt_BR@currency=USD";
		product1680goldProduct.ProductIdentifier = "1680gold";
		product1680goldProduct.LocalizedTitle = "1680 Gold Coins";
		playProducts.Add(product1680goldProduct);
		// Prices pair one gold entry with one platinum entry: 1.99 for 200gold and 10platinum,
		// 3.99 for 420gold and 20platinum, 7.99 for 840gold and 40platinum, 15.99 for 1680gold and
		// 80platinum, and 39.99 for 9200gold and 200platinum.
		IAPPluginProduct product200goldProduct = new IAPPluginProduct();
		product200goldProduct.StoreContry = "BR";
		product200goldProduct.Price = 1.99m;
		product200goldProduct.StoreCurrencySymbol = "US$";
		product200goldProduct.StoreCurrencyCode = "USD";
		product200goldProduct.StoreLanguageCode = "pt";
		product200goldProduct.LocalizedDescription = "200 Gold Coins";
		product200goldProduct.StoreLanguage = "pt_BR@currency=USD";
		product200goldProduct.ProductIdentifier = "200gold";
		product200goldProduct.LocalizedTitle = "200 Gold Coins";
		playProducts.Add(product200goldProduct);
		IAPPluginProduct product200platinumProduct = new IAPPluginProduct();
		product200platinumProduct.StoreContry = "BR";
		product200platinumProduct.Price = 39.99m;
		product200platinumProduct.StoreCurrencySymbol = "US$";
		product200platinumProduct.StoreCurrencyCode = "USD";
		product200platinumProduct.StoreLanguageCode = "pt";
		product200platinumProduct.LocalizedDescription = "200 Platinum Coins";
		product200platinumProduct.StoreLanguage = "pt_BR@currency=USD";
		product200platinumProduct.ProductIdentifier = "200platinum";
		product200platinumProduct.LocalizedTitle = "200 Platinum Coins";
		playProducts.Add(product200platinumProduct);
		IAPPluginProduct product20platinumProduct = new IAPPluginProduct();
		product20platinumProduct.StoreContry = "BR";
		product20platinumProduct.Price = 3.99m;
		product20platinumProduct.StoreCurrencySymbol = "US$";
		product20platinumProduct.StoreCurrencyCode = "USD";
		product20platinumProduct.StoreLanguageCode = "pt";
		product20platinumProduct.LocalizedDescription = "20 Platinum Coins";
		product20platinumProduct.StoreLanguage = "pt_BR@currency=USD";
		product20platinumProduct.ProductIdentifier = "20platinum";
		product20platinumProduct.LocalizedTitle = "20 Platinum Coins";
		playProducts.Add(product20platinumProduct);
		IAPPluginProduct product40platinumProduct = new IAPPluginProduct();
		product40platinumProduct.StoreContry = "BR";
		product40platinumProduct.Price = 7.99m;
		product40platinumProduct.StoreCurrencySymbol = "US$";
		product40platinumProduct.StoreCurrencyCode = "USD";
		product40platinumProduct.StoreLanguageCode = "pt";
		product40platinumProduct.LocalizedDescription = "40 Platinum Coins";
		product40platinumProduct.StoreLanguage = "pt_BR@currency=USD";
		product40platinumProduct.ProductIdentifier = "40platinum";
		product40platinumProduct.LocalizedTitle = "40 Platinum Coins";
		playProducts.Add(product40platinumProduct);
		IAPPluginProduct product420goldProduct = new IAPPluginProduct();
		product420goldProduct.StoreContry = "BR";
		product420goldProduct.Price = 3.99m;
		product420goldProduct.StoreCurrencySymbol = "US$";
		product420goldProduct.StoreCurrencyCode = "USD";
		product420goldProduct.StoreLanguageCode = "pt";
		product420goldProduct.LocalizedDescription = "420 Gold Coins";
		product420goldProduct.StoreLanguage = "pt_BR@currency=USD";
		product420goldProduct.ProductIdentifier = "420gold";
		product420goldProduct.LocalizedTitle = "420 Gold Coins";
		playProducts.Add(product420goldProduct);
		IAPPluginProduct product80platinumProduct = new IAPPluginProduct();
		product80platinumProduct.StoreContry = "BR";
		product80platinumProduct.Price = 15.99m;
		product80platinumProduct.StoreCurrencySymbol = "US$";
		product80platinumProduct.StoreCurrencyCode = "USD";
		product80platinumProduct.StoreLanguageCode = "pt";
		product80platinumProduct.LocalizedDescription = "80 Platinum Coins";
		product80platinumProduct.StoreLanguage = "pt_BR@currency=USD";
		product80platinumProduct.ProductIdentifier = "80platinum";
		product80platinumProduct.LocalizedTitle = "80 Platinum Coins";
		playProducts.Add(product80platinumProduct);
		IAPPluginProduct product840goldProduct = new IAPPluginProduct();
		product840goldProduct.StoreContry = "BR";
		product840goldProduct.Price = 7.99m;
		product840goldProduct.StoreCurrencySymbol = "US$";
		product840goldProduct.StoreCurrencyCode = "USD";
		product840goldProduct.StoreLanguageCode = "pt";
		product840goldProduct.LocalizedDescription = "840 Gold Coins";
		product840goldProduct.StoreLanguage = "pt_BR@currency=USD";
		product840goldProduct.ProductIdentifier = "840gold";
		product840goldProduct.LocalizedTitle = "840 Gold Coins";
		playProducts.Add(product840goldProduct);
		IAPPluginProduct product9200goldProduct = new IAPPluginProduct();
		product9200goldProduct.StoreContry = "BR";
		product9200goldProduct.Price = 39.99m;
		product9200goldProduct.StoreCurrencySymbol = "US$";
		product9200goldProduct.StoreCurrencyCode = "USD";
		product9200goldProduct.StoreLanguageCode = "pt";
		product9200goldProduct.LocalizedDescription = "9200 Gold Coins";
		product9200goldProduct.StoreLanguage = "pt_BR@currency=USD";
		product9200goldProduct.ProductIdentifier = "9200gold";
		product9200goldProduct.LocalizedTitle = "9200 Gold Coins";
		playProducts.Add(product9200goldProduct);
		// The list returned holds ten entries, and no step sets Amount or WalletID on any of them.
		return playProducts;
	}
}
