/*
 * A purchasable product with a name and one price per wallet, held as a list of ProductPrice
 * entries.
 */
using System.Collections.Generic;
using LitJson;

public class Product 
{
    [JsonProperty(PropertyName = "id")]
    public int? Id;

    [JsonProperty(PropertyName = "name")]
    public string Name;

    [JsonProperty(PropertyName = "prices")]
	public List<ProductPrice> Prices;
}
