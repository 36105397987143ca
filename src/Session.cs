/*
 * Holds one session id string, which the explicit empty constructor leaves null.
 */
using LitJson;

public class Session {
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    public Session() {}
}
