/*
 * The reply to a prize claim: a status string under "prize_status".
 */
using LitJson;

public class PrizeResponse
{
    [JsonProperty(PropertyName = "prize_status")]
    public string PrizeStatus;
}
