/*
 * One price of a product, tied to the wallet given by WalletId.
 */
using LitJson;

public class ProductPrice
{
	[JsonProperty(PropertyName = "wallet_id")]
    public int? WalletId;

    [JsonProperty(PropertyName = "price")]
    public decimal Price;
}
