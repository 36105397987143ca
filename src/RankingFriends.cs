/*
 * A ranking request: the session id and a list of friend id strings.
 */
using System.Collections.Generic;
using LitJson;

public class RankingFriends
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "friends")]
    public List<string> Friends;
}
