/*
 * Carries one greeting between two users, naming the sender and the recipient both by a display
 * value and by a social user id.
 */
using LitJson;

public class Greeting 
{
	[JsonProperty(PropertyName = "from")]
    public string from;

    [JsonProperty(PropertyName = "from_fb_user_id")]
    public string FromFbUserId;

    [JsonProperty(PropertyName = "to")]
    public string to;

	[JsonProperty(PropertyName = "to_fb_user_id")]
	public string ToFbUserId;

    [JsonProperty(PropertyName = "greeting_id")]
    public int? GreetingId;
}
