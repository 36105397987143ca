/*
 * Holds a single top value for a ranking; as a plain int, it defaults to 0 when unset.
 */
using LitJson;

public class Ranking 
{
    [JsonProperty(PropertyName = "top")]
    public int Top;
}
