/*
 * A notice naming a player by Facebook id and name, together with a nullable prize id.
 */
using LitJson;

public class BuzzPrize
{
    [JsonProperty(PropertyName = "fb_user_id")]
    public string FbUserId;

    [JsonProperty(PropertyName = "name")]
    public string Name;

    [JsonProperty(PropertyName = "prize_id")]
    public int? PrizeId;
}
