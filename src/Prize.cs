/*
 * An awarded prize links a record id, a wallet id and a prize id with a default amount and a list
 * of numbers.
 */
using System.Collections.Generic;
using LitJson;

public class Prize 
{
	[JsonProperty(PropertyName = "id")]
    public int? Id;

    [JsonProperty(PropertyName = "wallet_id")]
    public int? WalletId;

    [JsonProperty(PropertyName = "prize_id")]
    public int? PrizeId;

    [JsonProperty(PropertyName = "default_amount")]
    public decimal DefaultAmount;

    /// <summary>
    /// Numbers has no initializer, so it stays null until assigned.
    /// </summary>
    [JsonProperty(PropertyName = "numbers")]
	public List<int> Numbers;
}
