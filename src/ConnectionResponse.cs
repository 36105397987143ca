/*
 * The server's answer to a connection: the response word, session id, a seconds count, the
 * player's wallets and level, the daily and fidelity credits and the server state, each filled by
 * LitJson from its own JSON key.
 */
using System.Collections.Generic;
using LitJson;

public class ConnectionResponse
{
    [JsonProperty(PropertyName = "server_response")]
    public string ServerResponse;

    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "seconds")]
    public int? Seconds;

    [JsonProperty(PropertyName = "wallets")]
    public List<Wallet> Wallets;

    [JsonProperty(PropertyName = "level")]
    public Level Level;

    [JsonProperty(PropertyName = "daily_credit")]
    public DailyCredit DailyCredit;

    [JsonProperty(PropertyName = "fidelity_bonus")]
    public FidelityCredit FidelityBonus;

    [JsonProperty(PropertyName = "server_state")]
    public ServerCurrentState ServerState;
}
