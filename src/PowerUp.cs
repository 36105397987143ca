/*
 * Describes a power-up use within a session: the inventory entry spent, the target and reference
 * it applies to, and the amount.
 */
using LitJson;

public class PowerUp 
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    /// <summary>
    /// Maps to the JSON key id, not to an inventory key.
    /// </summary>
    [JsonProperty(PropertyName = "id")]
    public int? InventoryId;

    [JsonProperty(PropertyName = "target")]
    public int? Target;

    [JsonProperty(PropertyName = "ref_id")]
    public int? RefId;

    /// <summary>
    /// The amount is a non-nullable decimal, so it reads as 0 when never set.
    /// </summary>
    [JsonProperty(PropertyName = "amount")]
    public decimal Amount;
}
