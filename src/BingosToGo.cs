/*
 * A server message with the remaining bingo count, read from "to_go" as a nullable int.
 */
using LitJson;

public class BingosToGo
{
    [JsonProperty(PropertyName = "to_go")]
    public int? ToGo;
}
