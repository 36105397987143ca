/*
 * A wallet balance with a record id, a separate wallet_id, a name, and a decimal amount that is 0
 * when unset.
 */
using LitJson;

public class Wallet 
{
	[JsonProperty(PropertyName = "id")]
    public int? Id;

    [JsonProperty(PropertyName = "wallet_id")]
    public int? WalletId;

    [JsonProperty(PropertyName = "amount")]
    public decimal Amount;

    [JsonProperty(PropertyName = "name")]
    public string Name;
}
