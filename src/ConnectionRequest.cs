/*
 * A connection request: the Facebook user id as a number, plus a user-agent string.
 */
using LitJson;

public class ConnectionRequest
{
    [JsonProperty(PropertyName = "fb_user_id")]
    public long FbUserId;

    [JsonProperty(PropertyName = "user_agent")]
    public string UserAgent;
}
