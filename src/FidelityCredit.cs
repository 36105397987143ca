/*
 * The fidelity bonus amount and its to-go count, both nullable.
 */
using LitJson;

public class FidelityCredit
{
    [JsonProperty(PropertyName = "amount")]
    public decimal? Amount;

    [JsonProperty(PropertyName = "to_go")]
    public int? ToGo;
}
