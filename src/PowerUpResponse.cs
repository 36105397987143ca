/*
 * The reply to a power-up use: one status string from "status".
 */
using LitJson;

public class PowerUpResponse
{
    [JsonProperty(PropertyName = "status")]
    public string Status;
}
