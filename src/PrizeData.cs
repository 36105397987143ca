/*
 * Describes a prize in the catalogue: its id, wallet, name, default amount and the target values
 * it applies to.
 */
using System.Collections.Generic;
using LitJson;

public class PrizeData 
{
    [JsonProperty(PropertyName = "id")]
    public int? Id;

    [JsonProperty(PropertyName = "wallet_id")]
    public int? WalletId;

    [JsonProperty(PropertyName = "name")]
    public string Name;

    [JsonProperty(PropertyName = "default_amount")]
    public decimal DefaultAmount;

    /// <summary>
    /// Targets has no initializer, so it stays null until assigned.
    /// </summary>
    [JsonProperty(PropertyName = "targets")]
    public List<int> Targets;
}
