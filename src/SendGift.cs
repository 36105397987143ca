/*
 * A gift request: the session id, a Facebook user id, and a prize id and amount; the last two are
 * nullable.
 */
using LitJson;

public class SendGift
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "fb_user_id")]
    public string FbUserId;

    [JsonProperty(PropertyName = "prize_id")]
    public int? PrizeId;

    [JsonProperty(PropertyName = "amount")]
    public int? Amount;
}
