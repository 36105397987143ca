/*
 * A request to mark a card number: the session, the number id and an amount.
 */
using LitJson;

public class MarkRequest
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "number_id")]
    public int? NumberId;

    [JsonProperty(PropertyName = "amount")]
    public int Amount;
}
