/*
 * A greeting message with a session id, a Facebook user id and a greeting number, under the JSON
 * names given.
 */
using LitJson;

public class BuzzGreeting
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "fb_user_id")]
    public string FbUserId;

    [JsonProperty(PropertyName = "greeting_id")]
    public int GreetingId;
}
