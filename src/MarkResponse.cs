/*
 * The reply to a mark request: the number id and a response string.
 */
using LitJson;

public class MarkResponse
{
    [JsonProperty(PropertyName = "id")]
    public int? Id;

    [JsonProperty(PropertyName = "response")]
    public string Response;
}
