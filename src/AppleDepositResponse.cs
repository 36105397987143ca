/*
 * Holds the server's reply to a deposit call: one status string, mapped from the JSON key
 * "status".
 */
using LitJson;

public class AppleDepositResponse
{
    [JsonProperty(PropertyName = "status")]
    public string Status;
}
