/*
 * A card purchase request: the session id, the wallet to pay from and the cards, under their JSON
 * names.
 */
using System.Collections.Generic;
using LitJson;

public class BuyRequest
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "wallet_id")]
    public int WalletId;

    [JsonProperty(PropertyName = "cards")]
    public List<Card> Cards;
}
