/*
 * The server's state word, with a seconds count and a round id, both nullable.
 */
using LitJson;

public class ServerCurrentState
{
    [JsonProperty(PropertyName = "server_state")]
    public string ServerState;

    [JsonProperty(PropertyName = "seconds")]
    public int? Seconds;

    [JsonProperty(PropertyName = "round_id")]
    public int? RoundId;
}
