/*
 * A notice of a player's level, with the Facebook id and name; the level is nullable.
 */
using LitJson;

public class BuzzLevelUp
{
    [JsonProperty(PropertyName = "fb_user_id")]
    public string FbUserId;

    [JsonProperty(PropertyName = "name")]
    public string Name;

    [JsonProperty(PropertyName = "level")]
    public int? Level;
}
