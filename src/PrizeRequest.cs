/*
 * A prize claim: the session, the prize and card ids, an optional amount and a list of numbers.
 * The nullable fields may be left unset.
 */
using System.Collections.Generic;
using LitJson;

public class PrizeRequest
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "prize_id")]
    public int? PrizeId;

    [JsonProperty(PropertyName = "card_id")]
    public int? CardId;

    [JsonProperty(PropertyName = "amount")]
    public decimal? Amount;

    [JsonProperty(PropertyName = "numbers")]
    public List<int?> Numbers;
}
