/*
 * One leaderboard row holds a user's social id, rank position, name, level and online flag.
 */
using LitJson;

public class RankingItem
{
    [JsonProperty(PropertyName = "fb_user_id")]
    public string FbUserId;

    [JsonProperty(PropertyName = "position")]
    public int? Position;

    [JsonProperty(PropertyName = "name")]
    public string Name;

    [JsonProperty(PropertyName = "level")]
	public int? Level;

    /// <summary>
    /// Online is a plain bool, so a missing value reads as false.
    /// </summary>
    [JsonProperty(PropertyName = "online")]
    public bool Online;
}
