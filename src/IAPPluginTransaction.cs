/*
 * Holds one store transaction's data in public fields tagged with JSON key names and has no
 * methods. TransactionDate is a DateTime and Quantity an int, while StoreContry is tagged with the
 * key storeCountry.
 */
using System;
using LitJson;

// Fields need to be public to be serialized corretly by the JsonMapper
public class IAPPluginTransaction {
    [JsonProperty(PropertyName="transactionState")]
    public string TransactionState;
    [JsonProperty(PropertyName="quantity")]
    public int Quantity;
    [JsonProperty(PropertyName="productIdentifier")]
    public string ProductIdentifier;
    [JsonProperty(PropertyName="transactionIdentifier")]
    public string TransactionIdentifier;
    [JsonProperty(PropertyName="storeCountry")]
    public string StoreContry;
    [JsonProperty(PropertyName="transactionDate")]
    public DateTime TransactionDate;
    [JsonProperty(PropertyName="applicationUsername")]
    public string ApplicationUsername;
}
