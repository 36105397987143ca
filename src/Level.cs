/*
 * Pairs a level id and name with the accumulated experience points of one social user id.
 */
using LitJson;

public class Level 
{
    [JsonProperty(PropertyName = "id")]
    public int? Id;

    [JsonProperty(PropertyName = "xp")]
    public int? Xp;

    [JsonProperty(PropertyName = "fb_user_id")]
    public string FbUserId;

    [JsonProperty(PropertyName = "name")]
    public string Name;
}
