/*
 * A user notice carrying a Facebook id and a display name from JSON.
 */
using LitJson;

public class UserOn
{
    [JsonProperty(PropertyName = "fb_user_id")]
    public string FbUserId;

    [JsonProperty(PropertyName = "name")]
    public string Name;
}
