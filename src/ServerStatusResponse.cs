/*
 * Wraps the server's status reply as one raw string under the status key.
 */
using LitJson;

public class ServerStatusResponse 
{
    [JsonProperty(PropertyName = "status")]
    public string Status;
}
