/*
 * A board number with its grid position in X and Y.
 */
using LitJson;

public class Number
{
    [JsonProperty(PropertyName = "id")]
    public int? Id;

	[JsonProperty(PropertyName = "number")]
	public int? DozenNumber;

    [JsonProperty(PropertyName = "x")]
    public int? X;

    [JsonProperty(PropertyName = "y")]
    public int? Y;

    /// <summary>
    /// Marked and Sorted carry the not-serializable attribute and no JSON key. They hold local
    /// state only and default to false.
    /// </summary>
    [JsonPropertyNotSerializable]
    public bool Marked;

    [JsonPropertyNotSerializable]
    public bool Sorted;
}
