/*
 * The daily credit amount in a connection answer, as a nullable decimal.
 */
using LitJson;

public class DailyCredit
{
    [JsonProperty(PropertyName = "amount")]
    public decimal? Amount;
}
