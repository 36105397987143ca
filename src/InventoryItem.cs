/*
 * One inventory entry holds a record id, the prize it refers to, and the quantity held.
 */
using LitJson;

public class InventoryItem
{
	[JsonProperty(PropertyName = "id")]
	public int? Id;

    [JsonProperty(PropertyName = "prize_id")]
    public int? PrizeId;

	[JsonProperty(PropertyName = "quantity")]
	public int? Quantity;
}
