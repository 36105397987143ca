/*
 * The server's reply to a product purchase: a status string under the JSON key "status".
 */
using LitJson;

public class BuyProductResponse
{
    [JsonProperty(PropertyName = "status")]
    public string Status;
}
