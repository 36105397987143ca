/*
 * Message shapes for the JSON-RPC connection plus request and response payload records, with wire
 * names given by JsonProperty attributes. Requests and responses carry their id as "jid", which
 * the connection's text scanning searches for.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The jsonrpc getter always returns "2.0". Params is an array of one type T, so a decoded request
/// yields arguments of that single type.
/// </summary>
public class JsonRequest<T>
{
    [JsonProperty(PropertyName = "jsonrpc")]
    public string JsonRpc
    {
        get
        {
            return "2.0";
        }
    }

    [JsonProperty(PropertyName = "method")]
    public string Method { get; set; }

    [JsonProperty(PropertyName = "params")]
    public T[] Params { get; set; }

    [JsonProperty(PropertyName = "jid")]
    public object Id { get; set; }
}

/// <summary>
/// A reply carries either Result, decoded as T, or Error; Id is typed object.
/// </summary>
public class JsonResponse<T>
{
    [JsonProperty(PropertyName = "jsonrpc")]
    public string Jsonrpc { get; set; }

    [JsonProperty(PropertyName = "result")]
    public T Result { get; set; }

    [JsonProperty(PropertyName = "error")]
    public JsonRpcException Error { get; set; }

    [JsonProperty(PropertyName = "jid")]
    public object Id { get; set; }
}

/// <summary>
/// The JSON-RPC error object; MessageRPC and DataRPC map to "message" and "data" separately from
/// Exception.Message.
/// </summary>
public class JsonRpcException : ApplicationException
{
    [JsonProperty(PropertyName = "code")]
    public int Code { get; set; }

    [JsonProperty(PropertyName = "message")]
    public string MessageRPC { get; set; }

    [JsonProperty(PropertyName = "data")]
    public object DataRPC { get; set; }
}

/// <summary>
/// Deposit record with order, user, wallet and amount fields under snake_case wire names.
/// </summary>
public class AppleDeposit
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "apple_order_id")]
    public string AppleOrderId;

    [JsonProperty(PropertyName = "apple_user_id")]
    public string AppleUserId;

    [JsonProperty(PropertyName = "email")]
    public string Email;

    [JsonProperty(PropertyName = "wallet_id")]
    public int WalletId;

    [JsonProperty(PropertyName = "amount")]
    public decimal Amount;

    [JsonProperty(PropertyName = "item_code")]
    public string ItemCode;

    [JsonProperty(PropertyName = "item_name")]
    public string ItemName;

    [JsonProperty(PropertyName = "usd_amount")]
    public decimal UsdAmount;
}

/// <summary>
/// Purchase request naming a product, wallet and quantity for a session.
/// </summary>
public class BuyProduct
{
    [JsonProperty(PropertyName = "session_id")]
    public string SessionId;

    [JsonProperty(PropertyName = "product_id")]
    public int ProductId;

    [JsonProperty(PropertyName = "wallet_id")]
    public int WalletId;

    [JsonProperty(PropertyName = "quantity")]
    public int Quantity;
}

/// <summary>
/// RoundId and Seconds are nullable, so they can hold null when the reply carries no value for
/// them.
/// </summary>
public class BuyResponse
{
    [JsonProperty(PropertyName = "round_id")]
    public int? RoundId;

    [JsonProperty(PropertyName = "server_response")]
    public string ServerResponse;

    [JsonProperty(PropertyName = "steps")]
    public List<int> Steps;

    [JsonProperty(PropertyName = "cards")]
    public List<Card> Cards;

    [JsonProperty(PropertyName = "seconds")]
    public int? Seconds;
}
